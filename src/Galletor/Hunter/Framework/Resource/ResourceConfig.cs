namespace Galletor.Hunter.Framework.Resource
{
    /// <summary>
    /// Where updated assets come from and how the game takes them.
    /// </summary>
    public class ResourceConfig
    {
        /// <summary>
        /// Address the updated assets are fetched from, ending in '/'.
        /// </summary>
        public string CdnRoot = string.Empty;

        public UpdateMode UpdateMode;
    }
}
