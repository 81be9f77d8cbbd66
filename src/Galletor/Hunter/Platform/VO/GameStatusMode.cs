namespace Galletor.Hunter.Platform.VO
{
    /// <summary>
    /// What the player is doing, as the game tells the platform.
    /// </summary>
    public enum GameStatusMode
    {
        LoginSuccess,
        CreateRoleSuccess,
        UserLevelUp,
        LogOutSuccess,
        /// <summary>
        /// Looking at another player's attributes; RestoreLastGameStatus leaves it.
        /// </summary>
        ShowOtherUser
    }
}
