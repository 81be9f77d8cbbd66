using UnityEngine;

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 神殿数据
    /// </summary>
    public class GodHeadRoomVO
    {

        public int sid;                  // 修炼等级
        public int level;
        public int gold_speed; 		     // 金币加速
        public int gold_attack;          // 金币攻击
        /// <summary>
        /// The upgrade cost is stored as a raw string and parsed elsewhere.
        /// </summary>
        public string gold_speed_spend;  // 金币加速升级消耗
        public string gold_attack_spend; // 金币攻击升级消耗
        public int gold_get;             // 金币基数(等级)

        public int exp_speed;            // 经验加速
        public int exp_attack;           // 经验攻击
        public string exp_speed_spend;   // 经验加速升级消耗
        public string exp_attack_spend;  // 经验攻击升级消耗
        public int exp_get;              // 经验基数(等级)

        public int material_speed;       // 材料加速
        public int material_attack;      // 材料攻击
        public string material_speed_spend; //材料加速升级消耗
        public string material_attack_spend;//材料攻击升级消耗
        public int material_get;           //材料基数(等级)
    }
	
}
