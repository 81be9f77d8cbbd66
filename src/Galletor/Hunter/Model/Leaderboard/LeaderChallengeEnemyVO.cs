namespace Galletor.Hunter.Model.Leaderboard
{
    /// <summary>
    /// A player on the arena ranking, as an opponent to challenge or a row of the overall list.
    /// </summary>
    public class LeaderChallengeEnemyVO
    {
        public string uid;
        public string name;
        public int rank;
        public int level;
        // 转生, "N_…"
        public string reincarnation;
        // 1男 2女 3蛮族
        public int sex;
        public int outbreak;
        public int viplv;
        public long totalForce;
    }
}
