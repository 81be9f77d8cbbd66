/*
 * Maps a JSON action config: numeric id, handler id string, and raw parameters kept as an unparsed
 * JSON object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Galletor.Hunter.Combat.Data.Configs
{
    public class ActionConfigInfo
    {
        [JsonProperty("handler")]
        public string HandlerId { get; set; }
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("param")]
        public JObject Parameter { get; set; }
    }
}
