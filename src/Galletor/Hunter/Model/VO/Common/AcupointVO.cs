/*
 * Holds one acupoint record: stat bonuses, x/y/z coordinates, and a combat-power value computed
 * from the stats.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    public class AcupointVO
    {
        public int sid;
        public int next_id;
        public string name;
        public int unlock;
        public int cop_num;
        public int chance;
        public int hp;
        public int mp;
        public int attack;
        public int armor;
        public int hit;
        public int dodge;
        public int crit;
        public int uncrit;
        public int holyAttack;
        /// <summary>
        /// X轴
        /// </summary>
        public int x;
        /// <summary>
        /// Y轴
        /// </summary>
        public int y;
        /// <summary>
        /// Z轴
        /// </summary>
        public int z;

        public int MilitaryPower
        {
            get
            {
                // Uses the same weights as the other MilitaryPower getters. holyAttack and the
                // coordinates are not counted. Example: attack 100 and crit 10 give 350 + 80 =
                // 430.
                double militaryPower = hp * 0.3f + mp * 0.3f + attack * 3.5f + armor * 5 + hit + dodge * 8 + crit * 8 + uncrit;
                return (int)militaryPower;
            }
        }
    }
}
