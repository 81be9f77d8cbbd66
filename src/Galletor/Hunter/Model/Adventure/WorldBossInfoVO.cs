using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// The world boss of the day as the server keeps it: which boss config, and the health it has
    /// left.
    /// </summary>
    public class WorldBossInfoVO
    {
        public int id;
        public long hp;

        public VO.Common.WorldBossVO WorldBoss
        {
            get { return StaticHttpData.Instance.GetWorldBoss(id); }
        }

        public NpcVO Npc
        {
            get { return StaticHttpData.Instance.GetNpc(WorldBoss.npc_id); }
        }
    }
}
