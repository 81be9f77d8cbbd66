namespace Galletor.Hunter.Model.Package
{
    /// <summary>
    /// What an act changed in the bag. Every entry names its stack by userItemId; num in
    /// addItems and delItems is the amount gained or spent, updateItems carry the stack's new
    /// state (level, star, gems ...).
    /// </summary>
    public class PackageChangeVO
    {
        public PackageInfoVO[] addItems;        //获得的道具
        public PackageInfoVO[] updateItems;     //属性变化的道具
        public PackageInfoVO[] delItems;        //消耗的道具
    }
}
