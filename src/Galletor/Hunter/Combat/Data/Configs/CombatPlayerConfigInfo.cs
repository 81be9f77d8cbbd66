/*
 * Groups the action and buff configs read from the JSON "actions" and "buffs" arrays.
 */
using Newtonsoft.Json;

namespace Galletor.Hunter.Combat.Data.Configs
{
    public class CombatPlayerConfigInfo
    {

        [JsonProperty("actions")]
        public ActionConfigInfo[] ActionConfigs;
        [JsonProperty("buffs")]
        public BuffConfigInfo[] BuffConfigs;
    }
}
