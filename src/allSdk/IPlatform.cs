namespace allSdk
{
    /// <summary>
    /// The parameters an account branch hands to its platform SDK for one call (init, login,
    /// payment ...).
    /// </summary>
    public interface IPlatform
    {
    }
}
