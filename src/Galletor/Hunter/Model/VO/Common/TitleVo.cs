/*
 * Holds one title record's stat bonuses and derives a combat-power value from them.
 */
using UnityEngine;

namespace Galletor.Hunter.Model.VO.Common
{
    public class TitleVo
    {
        public int id;              // 称号ID
        public string name;         // 名称
        public string title;        // 一级名称,二级名称
        public string desc;         // 描述
        public int hp;				// 生命值
        public int mp;				// 初始蓝
        public int attack;			// 初始攻击
        public int armor;			// 初始防御
        public int hit;				// 命中   
        public int dodge;			// 闪避 
        public int crit;			// 暴击 
        public int uncrit;			// 韧性
        public int precent;         // 属性加成(百分比)

        public int MilitaryPower
        {
            get
            {
                // precent is not part of the sum, and the weights match the other MilitaryPower
                // getters. Example: hp 1000 and armor 20 give 300 + 100 = 400.
                double militaryPower = hp * 0.3f + mp * 0.3f + attack * 3.5f + armor * 5 + hit + dodge * 8 + crit * 8 + uncrit;
                return (int)militaryPower;
            }
        }
    }
}
