namespace Galletor.Hunter.Model.Leaderboard
{
    /// <summary>
    /// Arena.main: the player's arena state and the opponents to challenge.
    /// </summary>
    public class LeaderChallengeVO
    {
        public long totalForce;
        public int rank;
        public int score;
        public int remainBattleTimes;
        public int maxBattleTimes;
        // 爆发次数, and the diamonds the first outbreak costs
        public int outBreak;
        public int outBreakCash;
        // 清除冷却的钻石
        public int clearCdCash;
        // 冷却剩余秒数
        public int cdtime;
        public LeaderChallengeEnemyVO[] list;

        /// <summary>
        /// Server seconds when the cooldown ends, worked out from cdtime when the data arrives; 0
        /// for none.
        /// </summary>
        public int CdEndTime;
    }
}
