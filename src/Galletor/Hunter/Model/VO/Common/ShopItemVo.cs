using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// bought 0 means no purchase limit. refresh 1 resets daily.
    /// </summary>
    public class ShopItemVo
    {
        public int id;                // 序号
        public int item_id;           // 道具id
        public int type;              // 货币类型 1金币 2钻石 3帮贡
        public int count;             // 货币个数
        public int price;             // 价格
        public int discount;          // 限时折扣
        public int bought;            // 购买次数 0无限购买次数
        public int chance;            // 概率
        public int refresh;           // 1 每天刷新 0 全周期
        public int level;             // 等级

    }
}
