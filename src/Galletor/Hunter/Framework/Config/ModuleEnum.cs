namespace Galletor.Hunter.Config
{
    /// <summary>
    /// The game's systems that unlock with the player's level: each value is the id of the
    /// system's row in the unlock_system table (UnlockSystemVO.id).
    /// </summary>
    public enum ModuleEnum
    {
        Skill = 1,
        Streng = 2,
        Mosaic = 3,
        Upstar = 4,
        Reforge = 5,
        DuanZao = 6,
        HuanJin = 7,
        Likewise = 8,
        Understand = 9,
        Mount = 10,
        GodHead = 11,
        Meridian = 12,
        Leaderboard = 13,
        Faction = 14,
        WorldChat = 15,
        DailyTask = 16,
        AccelerateFight = 17,
        WorldBoss = 18,
        SingleBoss = 19,
        Tower = 20,
        Endless = 21,
        SenceCopy = 22,
        Questions = 23,
        Abattoir = 24,
        VIPSence = 25,
    }
}
