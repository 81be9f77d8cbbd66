/*
 * Plain data holder for a society's summary as sent by the server: ids, leader details, notice,
 * member count, fight value, level, apply flags, deacon and elite lists, contribution totals and
 * four numbered counters. It has no behavior.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Society
{
    public class SocietyVO
    {
        public long sociatyId;
        public string name;
        public long leader;
        public string leaderName;
        public int leaderVip;
        public long vice_leader;
        public string notice;
        public int memberNum;
        public long fightVal;
        public int level;
        public int isApply;
        public int needApply;
        public long[] deacon;
        public int[] elite;
        public long contribution;
        public long contribution_gold;
        public int num_39001;
        public int num_39002;
        public int num_39003;
        public int num_39004;
    }
}
