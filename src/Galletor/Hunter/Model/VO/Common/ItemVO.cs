using UnityEngine;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// Item config. Numeric columns such as prices are kept as strings.
    /// </summary>
    public class ItemVO
    {
        public string sid;            //	 int 	物品ID

        public string name;           //  string   名字
        public string desc;           //string  描述
        public string icon;           //string  图片
        public int type;              //int  类型
        public int sub_type;          //int 细分类别
        public int reincarnation;     //  转生
        public int level;             //	int	等级
        public int quality;           //	int	品质
        public string buy_price;          //	int	购买价
        public string sale_price;         //	int	出售价
        public string career_type;        // 能购买的职业
        public string need_broadcast;		//第一次获得需要的广播
        public string dorp;               //	string	掉落ID
        public string max_lapnum;
        public string max_usenum;
        public string trigger_id;
        public string exp_num;
        public string glod_num;
        public string skill_id;
        public string ob_road;

        /// <summary>
        /// Parses sid on every call. A non-numeric sid throws FormatException.
        /// </summary>
        public int itemId { get { return int.Parse(sid); } }
        // 是否修改图片大小为默认大小 
        //  当类型为英雄碎片大小不更改
        public bool SetNativeSize
        {
            get
            {
                // Type 7 keeps its authored size. Every other type snaps to native size.
                return type != 7;
            }
        }
    }
}
