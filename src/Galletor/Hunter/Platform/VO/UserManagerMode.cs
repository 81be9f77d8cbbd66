namespace Galletor.Hunter.Platform.VO
{
    /// <summary>
    /// Where a branch's players manage their account.
    /// </summary>
    public enum UserManagerMode
    {
        UserCenter
    }
}
