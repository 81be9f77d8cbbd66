using System.Collections.Generic;
using Newtonsoft.Json;

namespace Galletor.Hunter.Framework.Common
{
    public class Global : Singleton<Global>
    {
        /// <summary>
        /// A config field that holds a JSON list of rows, e.g. [{"id":1001,"pair":{"Key":1,"Value":9}}];
        /// empty gives an empty list.
        /// </summary>
        public List<T> ParseVOs<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return new List<T>();
            }
            return JsonConvert.DeserializeObject<List<T>>(json);
        }
    }
}
