namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 折扣配置: one discounted offer. type 1 is a personal special offer, type 2 a server-wide
    /// rush buy.
    /// </summary>
    public class DiscountsVO
    {
        public int id;                     // 序号
        public int type;                   // 类型
        public string icon;                // 礼包图标
        public string name_pic;            // 礼包名字图片
        public string item_num;            // 物品 "itemId_count"
        public int price;                  // 钻石价格
        public int service_limit;          // 全服限购
        public int personal_limit;         // 个人限购
        public string buy_time;            // 开抢时间
        public string end_time;            // 结束时间
    }
}
