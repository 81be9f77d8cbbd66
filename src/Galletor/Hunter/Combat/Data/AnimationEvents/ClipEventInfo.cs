/*
 * Maps one named animation clip from JSON to its list of frame events.
 */
using Newtonsoft.Json;

namespace Galletor.Hunter.Combat.Data.AnimationEvents
{
    public class ClipEventInfo
    {
        [JsonProperty("frames")]
        public FrameEventInfo[] Frames { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
