using Galletor.Hunter.Framework.Resource;

namespace Galletor.Hunter.Manager
{
    /// <summary>
    /// Paths of assets kept once per language, such as pictures with words on them and text
    /// configs, and of assets fetched from the update CDN.
    /// </summary>
    public static class ResourceManager
    {
        private const string LanguageRoot = "Language/";

        /// <summary>
        /// isLanguage gives the path in the folder of the game's language, e.g.
        /// GetPath(false, true, "Login/LOGO") is "Language/ZH_CN/Login/LOGO"; isUpdate gives the
        /// path's address on the update CDN.
        /// </summary>
        public static string GetPath(bool isUpdate, bool isLanguage, string path)
        {
            if (isLanguage)
                path = LanguageRoot + UpgradeConfig.Lan + "/" + path;
            if (isUpdate)
                path = ResourceSystem.Instance.Config.CdnRoot + path;
            return path;
        }
    }
}
