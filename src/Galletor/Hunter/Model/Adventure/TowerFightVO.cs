/*
 * Tower fight reply: a combat log extended with damage, a nested fightResult log and a rank list.
 */
using Galletor.Hunter.Combat.Data;

namespace Galletor.Hunter.Model.Adventure
{
    public class TowerFightVO : CombatLog
    {
        public int damage;
        public CombatLog fightResult;
        public TowerRankVO[] list;
    }
}
