/*
 * Holds one recharge product record with per-channel store product codes, and resolves a localized
 * category name.
 */
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.Model.VO.Common
{
    public class RechargeVO
    {
        public int id;            //序号
        public string icon;        // ICON
        public int type;          // 活动类别
        public int VIP_lv;        // 只增加VIP经验
        public string productid;  // AppStore商品一一对应
        public string productid_ios;       // ios AppStore商品一一对应
        public string cc_productid;        // cc商品一一对应
        public string yyh_productid;       // yyh商品一一对应
        /// <summary>
        /// Kept as a string. The 456 platform runs int.Parse on it, so it must hold a whole number
        /// there.
        /// </summary>
        public string rmb;        // 历史遗留 
        public int diamond;       //获得钻石
        public int double_reward; //双倍奖励个数默认一个
        public string pay_code;   //移动Mm的短代码
        public string lenovo_id;  //联想ID
        public string product_name;//商品名称
        public string desc;       //商品描述

        public string pyw_productid; // 安智VO


        // 华为支付编码
        public string hw4;          // 4元代码      
        public string hw5;          // 5元代码
        public string hwsdk;        // sdk代码

        public int times;           // 活动购买次数
        public string item_num;      // 物品数量
        public int diamond_buy;      // 购买钻石
        public int diamond_eveyday;  // 返利钻石


        /// <summary>
        /// Cache for CategoryName. It starts empty so the first read fills it.
        /// </summary>
        private string _categoryNameName = string.Empty;
        public string CategoryName
        {
            get
            {
                // Looks up key "type" + type in the "recharge" section; for example, type 3 reads
                // "type3". An empty result is not cached, so it is looked up again on each read.
                if (string.IsNullOrEmpty(_categoryNameName))
                {
                    _categoryNameName = LanguageSystem.Instance.getText("recharge", "type" + this.type);
                }
                return _categoryNameName;
            }
        }

        public string GetProductId
        {
            get
            {
                // Returns productid only. productid_ios and the other channel codes are not used
                // here.
                return productid;
            }
        }
    }
}
