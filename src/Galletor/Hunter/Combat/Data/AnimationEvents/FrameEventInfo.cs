/*
 * Maps one frame number from JSON to the event names raised there.
 */
using Newtonsoft.Json;

namespace Galletor.Hunter.Combat.Data.AnimationEvents
{
    public class FrameEventInfo
    {
        [JsonProperty("events")]
        public string[] Events { get; set; }

        [JsonProperty("frame")]
        public int Frame { get; set; }
    }
}
