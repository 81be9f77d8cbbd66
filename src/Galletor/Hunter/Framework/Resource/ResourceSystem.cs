using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Framework.Resource
{
    /// <summary>
    /// Holds how the game's assets are updated; the upgrade check fills it in at each start.
    /// </summary>
    public class ResourceSystem : Singleton<ResourceSystem>
    {
        private readonly ResourceConfig mConfig = new ResourceConfig();

        public ResourceConfig Config
        {
            get { return mConfig; }
        }
    }
}
