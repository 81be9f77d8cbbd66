namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// display picks which rows are shown together.
    /// </summary>
    public class TurnTableVo
    {
        public int sid;               // 序号
        public int type;              // 1.免费 2.钻石轮盘 3.混合轮盘
        public int type2;            // 0不狂欢  1狂欢
        public int display;           // 采用序号的筛选
        public string item_id;        // 道具
        public string desc;           // 描述
        public string icon;           // 图标
    }
}
