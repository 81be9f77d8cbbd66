/*
 * Plain reincarnation level record: required role exp, power values, and stat bonuses including
 * holy attack and armor.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class ReincarnationVo
    {
        public int id;
        public int level;
        public long role_exp;
        public long cop_num;
        public long add_power;
        public long power;
        public int hp;
        public int mp;
        public int attack;
        public int armor;
        public int hit;
        public int dodge;
        public int crit;
        public int uncrit;
        public int holyAttack;
        public int holyArmor;
    }
}
