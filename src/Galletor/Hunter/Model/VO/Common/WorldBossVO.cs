/*
 * Plain world boss schedule record. Package id and times are kept as strings.
 */
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    public class WorldBossVO
    {
        public int id;
        public int npc_id;
        public string package_id;
        public string start_time;
        public string end_time;
    }
}
