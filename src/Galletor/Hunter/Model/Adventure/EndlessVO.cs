using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// 无边炼狱 as the server keeps it for the player. currFloor is the floor to fight next, 0
    /// before the first run and -1 once the last floor is cleared.
    /// </summary>
    public class EndlessVO
    {
        public int currFloor;
        // 剩余免费重置次数
        public int remainNum;
        // 重置花费钻石
        public int resetDiamond;
        // 今日已用扫荡次数
        public int userd_unlimited_quick_num;

        /// <summary>
        /// The current floor's row of the table; null when there is no such floor.
        /// </summary>
        public EndlessConfig Config
        {
            get { return StaticHttpData.Instance.GetEndless(currFloor); }
        }
    }
}
