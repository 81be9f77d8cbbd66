/*
 * Maps a JSON buff config to its numeric id and raw parameter object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Galletor.Hunter.Combat.Data.Configs
{
    public class BuffConfigInfo
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("param")]
        public JObject Parameter { get; set; }
    }
}
