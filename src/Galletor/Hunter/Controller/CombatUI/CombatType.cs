namespace Galletor.Hunter.Controller.CombatUI
{
    /// <summary>
    /// The kind of battle the combat screen is playing. None until the first battle sets a mode;
    /// Normal is the endless stream of auto-battles, every other value a special battle.
    /// </summary>
    public enum CombatType
    {
        None,
        Normal,
        Leaderboard,
        WorldBoss,
        SingleBoss,
        Tower,
        Endless,
        SenceCopy,
        SocietySence,
        Abattoir,
        VipSence,
        MapBoss,
    }
}
