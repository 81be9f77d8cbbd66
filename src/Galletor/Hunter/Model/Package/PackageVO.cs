using System.Collections.Generic;

namespace Galletor.Hunter.Model.Package
{
    /// <summary>
    /// The bag as Bag.main sends it: the open slots, when the next slot opens for free, and the
    /// items it holds.
    /// </summary>
    public class PackageVO
    {
        public int slot;                        //已开启的格子数
        public int nextOpenTime;                //下一个格子免费开启的服务器时间
        public List<PackageInfoVO> items;       //背包里的道具
    }
}
