using Galletor.Hunter.Framework.Net;

namespace Galletor.Hunter.Util
{
    /// <summary>
    /// What a session keeps for its user between logins.
    /// </summary>
    public static class UserCacheUtil
    {
        /// <summary>
        /// Forgets the game server the last login moved to: requests go to the platform server
        /// again until the next login picks one.
        /// </summary>
        public static void clearUserCache()
        {
            Framework.Config.Config.HTTPROOT = SppRootConfig.SPPURLROOT;
        }
    }
}
