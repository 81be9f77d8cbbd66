using System.Collections.Generic;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.Framework.Config
{
    /// <summary>
    /// Where the game's servers are. The first values come from the settings file that ships with
    /// the game (see LanguageSystem.InitUpgradeConfig); the login then points HTTPROOT at the chosen
    /// game server and the chat address at the one that server names.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// The game server's root url, ending in "/"; acts are appended to it ("?act=...").
        /// </summary>
        public static string HTTPROOT;

        public static string CHATHOST;

        public static int CHATPORT;

        static Config()
        {
            Dictionary<string, string> settings = Singleton<LanguageSystem>.Instance.InitUpgradeConfig();
            HTTPROOT = settings["HTTPROOT"];
            CHATHOST = settings["CHATHOST"];
            CHATPORT = int.Parse(settings["CHATPORT"]);
        }
    }
}
