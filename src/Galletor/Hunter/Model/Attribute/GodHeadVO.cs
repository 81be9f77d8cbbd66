/*
 * Models a god-head character with its equipment slots and derives totals from both. The
 * constructor creates a GodHeadInfo stat block and a GodHeadEquips slot set. Power adds the
 * stat-based MilitaryPower to the Power of the clothe, shoe and weapon items.
 * GodHeadEquips.reforgeNum sums the reforge counts of those same three slots. GodHeadStar and
 * GodHeadUP are plain field records keyed by id and ini_id.
 */
using Galletor.Hunter.Model.Package;
using UnityEngine;

namespace Galletor.Hunter.Model.Attribute
{
	public class GodHeadVO
    {
        public GodHeadInfo godHood;

        public GodHeadEquips equip;

        public GodHeadVO()
		{
            godHood = new GodHeadInfo();
            equip = new GodHeadEquips();
        }

        public int Power
        {
            get
            {
                int result = godHood.MilitaryPower;
                if (equip != null)
                {
                    // Only clothe, shoe and weapon add to Power. Helmet, ring and necklace are
                    // held but not summed, and an empty slot adds nothing.
                    if (equip.clothe != null)
                        result += equip.clothe.EquipmentVO.Power;
                    if (equip.shoe != null)
                        result += equip.shoe.EquipmentVO.Power;
                    if (equip.weapon != null)
                        result += equip.weapon.EquipmentVO.Power;
                }
                return result;
            }
        }

        public class GodHeadEquips
        {
            public PackageInfoVO weapon;
            public PackageInfoVO clothe;
            public PackageInfoVO shoe;
            public PackageInfoVO helmet;
            public PackageInfoVO ring;
            public PackageInfoVO necklace;

            /// <summary>
            /// Reads the same three slots as Power. If all three are empty, the result is 0.
            /// </summary>
            public int reforgeNum
            {
                get
                {
                    int result = 0;
                    if (clothe != null)
                        result += clothe.reforge;
                    if (shoe != null)
                        result += shoe.reforge;
                    if (weapon != null)
                        result += weapon.reforge;
                    return result;
                }
            }
        }
    }

    public class GodHeadInfo
    {
        public int id;
        public int ini_id;
        public long uid;             // 女神uid		
        public int lv;             // 女神等级		
        public int star;             // 女神星数	
        public int exp;            // 女神经验		
        public int sex;            // 性别 0:女    1:男		
        public int hp;             // 生命值		
        public int mp;             // 初始蓝		
        public int attack;         // 初始攻击力		
        public int armor;          // 初始防御		
        public int hit;            // 命中		
        public int dodge;          // 闪避		
        public int crit;           // 暴击		
        public int uncrit;          // 韧性		
        public int deblockct;       // 无视格挡次数		
        public int ttl;   		  //手镯		
        public string name;         // 女神名字

        public int battle;//上阵标记


        public int MilitaryPower
        {
            get
            {
                // Weights are hp and mp 0.3, attack 3.5, armor 5, dodge and crit 8, and hit and
                // uncrit 1. Example: hp 1000, attack 100 and armor 10 give 300 + 350 + 50 = 700.
                // The cast on the next line truncates toward zero.
                double militaryPower = hp * 0.3f + mp * 0.3f + attack * 3.5f + armor * 5 + hit + dodge * 8 + crit * 8 + uncrit;
                return (int)militaryPower;
            }
        }
    }

    public class GodHeadStar
    {
        public int id;
        public int ini_id;
        public int lv;
        public int star;
        public int star_exp;
        public int item_id;
        public int num;
        public int hp;           //生命值
        public int mp;           //蓝
        public int attack;       //攻击力
        public int armor;        //防御
        public int hit;          //命中  
        public int dodge;        //闪避
        public int crit;         //暴击
        public int uncrit;       //韧性
    }

    public class GodHeadUP
    {
        public int id;
        public int ini_id;
        public int lv;                 // 女神等级
        public int next_lv;            // 女神升级
        public int star;               // 星
        public int chance;             // 升级成功机率
        public int item_id;            // 消耗道具
        public int num;                // 消耗数量
    }
}
