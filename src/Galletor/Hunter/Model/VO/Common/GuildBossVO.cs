/*
 * Plain guild boss record: guild level, monster id, and gold, exp and item rewards. item_id stays
 * an unparsed string.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    public class GuildBossVO
    {
        public int sid;                      // 序号
        public int guild_lv;                 // 军团等级
        public int monster_id;               // 怪物配置id
        public int gold;                     // 金币奖励
        public int exp;                      // 经验奖励
        public string item_id;               // 奖励物品
    }
}
