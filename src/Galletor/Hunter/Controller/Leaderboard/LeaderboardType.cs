namespace Galletor.Hunter.Controller.Leaderboard
{
    /// <summary>
    /// Tabs of the arena screen, in the order of its selection bar and of LeaderboardView's panels.
    /// </summary>
    public enum LeaderboardType
    {
        Challenge,
        TotalList,
        Exchage,
        Reward,
    }
}
