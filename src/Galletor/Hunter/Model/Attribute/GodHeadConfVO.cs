namespace Galletor.Hunter.Model.Attribute
{//战神配置
    /// <summary>
    /// Static config for one deity form. ini_id links it to its base deity.
    /// </summary>
    public class GodHeadConfVO
    {
        public int id;                // id
        public int ini_id;              // 基础女神id
        public string model;           // 模型
        public string name;            // 名字
        public int order;              // 排序值
        public int hp;                 // 生命值
        public int attack;             // 攻击力
        public int armor;              // 防御
        public int hit;                // 命中  
        public int dodge;              // 闪避
        public int crit;               // 暴击
        public int uncrit;             // 韧性
        public int quality;            // 品质
        public string icon;            // 头像图标
        public int angle;              // 角度加成
        /// <summary>
        /// A model scale factor, kept as double.
        /// </summary>
        public double scale;            // 缩放  
    }
}
