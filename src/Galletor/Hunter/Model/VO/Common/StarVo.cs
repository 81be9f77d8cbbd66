using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// Star upgrade cost and success chance, in percent, per level, quality and star.
    /// </summary>
    public class StarVo
    {
        public int id;                    // [ID],key
        public int level;                 // [等级]
        public int quality;               // [品质] 0.白 1.绿 2.蓝 3.紫 4.橙 5.红 6.金 7.暗金 
        public int star;                  // [星级] 0~9 共10级
        public int items;                 // [消耗的道具]
        public int num;                   // [消耗的数量]
        public int gold;                  // [消耗金币]
        public int chance;                // [星级概率]%
    }
}
