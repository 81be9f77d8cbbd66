using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// monster_id and rew_item are encoded strings. vip_lv gates entry.
    /// </summary>
    public class SenceCopyConfig
    {
        public int sid;              // id
        public int type;             // 副本类型
        public string name;          // 副本名
        public string scene_id;      // 场景ID
        public int limit_level;      // 等级限制
        public int limit_time;       // 限制时间
        public string monster_id;    // 怪物ID组
        public int power;            // 体力消耗
        public int player_num;       // 可进入角色数
        public int rew_gold;         // 金币奖励
        public int rew_exp;          // 经验奖励
        public string rew_item;      // 道具奖励
        public int vip_lv;           // vip限制
    }
}
