/*
 * Models a combat action as a recursive tree whose source, targets and effects are themselves
 * actions.
 */
using Newtonsoft.Json;

namespace Galletor.Hunter.Combat.Data
{
    public class ActionInfo
    {
        public int action;
        public ActionInfo[] effect;
        public ActionInfo from;
        public string id;
        public long val;
        public ActionInfo[] to;

        public override string ToString ()
        {
            // Fields left at their default, such as zero or null, are left out of the JSON.
            return JsonConvert.SerializeObject(this, Formatting.None, new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore });
        }
    }
}
