using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.Framework.Net
{
    /// <summary>
    /// The platform's own server (index, account login, payment, notices), which SppModel talks to.
    /// </summary>
    public static class SppRootConfig
    {
        /// <summary>
        /// The server the settings file names, ending in "/": the one Config.HTTPROOT points at until
        /// the login moves it to the chosen game server.
        /// </summary>
        public static readonly string SPPURLROOT = Singleton<LanguageSystem>.Instance.InitUpgradeConfig()["HTTPROOT"];
    }
}
