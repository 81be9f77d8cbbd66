using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.Model.Attribute
{
    /// <summary>
    /// The equipment a player wears, slot by slot (the "equip" block of the user info); an empty
    /// slot is null.
    /// </summary>
    public class Equips
    {
        public PackageInfoVO weapon;
        public PackageInfoVO helmet;
        public PackageInfoVO clothe;
        public PackageInfoVO pant;
        public PackageInfoVO belt;
        public PackageInfoVO shoe;
        public PackageInfoVO ring1;
        public PackageInfoVO ring2;
        public PackageInfoVO necklace;
        public PackageInfoVO jade;
        public int reforgeNum;      //洗练次数
    }
}
