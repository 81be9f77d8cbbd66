/*
 * Holds combat rewards: experience, gold and smelting amounts, plus items each with id, level,
 * count and user item id.
 */
namespace Galletor.Hunter.Combat.Data
{
    public class RewardInfo
    {
        public long exp;
        public long gold;
        public long smelting;
        public RewardItemInfo[] items;
    }

    public class RewardItemInfo
    {
        public int itemId;
        public int level;
        public int num;
        public int userItemId;
    }
}
