/*
 * Maps JSON animation event data for one model: its scale and, per clip, frame-keyed event names.
 */
using Newtonsoft.Json;

namespace Galletor.Hunter.Combat.Data.AnimationEvents
{
    public class AnimationEventInfo
    {
        [JsonProperty("clips")]
        public ClipEventInfo[] ClipEvents { get; set; }

        [JsonProperty("model")]
        public string ModelId { get; set; }

        [JsonProperty("scale")]
        public float Scale { get; set; }
    }
}
