using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.Combat.Data
{
    /// <summary>
    /// One battle as the server ran it: the stage, the units that fought, the actions in the order
    /// they happened, and what the battle gave. Field names follow the server's JSON keys.
    /// </summary>
    public class CombatLog
    {
        // 关卡
        public int stageId;

        // 自己的单位, e.g. "p_42"
        public string currId;

        // 1-胜利 0-失败
        public int win;

        // 参战单位
        public UnitInfo[] playerList;

        // 战斗过程
        public ActionInfo[] actionList;

        // 战斗奖励
        public RewardInfo award;

        public PackageChangeVO packageChange;

        // 本场完成的任务, 0 为没有
        public int completeTaskId;

        public RewardInfo taskAward;

        public bool IsWin
        {
            get { return win == 1; }
        }

        public bool HasCompleteTask
        {
            get { return completeTaskId > 0; }
        }
    }
}
