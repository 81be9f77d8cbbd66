/*
 * Describes one copy entry by sid and count.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure.SenceCopy
{
    /// <summary>
    /// 每个副本信息
    /// </summary>
    public class SenceCopyItemVO
    {
        public int sid;
        public int count;
        private SenceCopyConfig _config;
        public SenceCopyConfig Config
        {
            get
            {
                // The config is looked up by sid on first read and then cached. A null result is
                // not cached, so the lookup is repeated on the next read.
                return _config ?? (_config = Singleton<StaticHttpData>.Instance.GetSenceCopy(sid));
            }
        }
    }
}
