/*
 * Named item id numbers; the const fields are fixed at compile time and usable in switch cases,
 * while the static readonly ones are read at runtime.
 */
namespace Galletor.Hunter.Config
{
    public static class ItemIdEnum
    {
        public static readonly int StrengGem = 30001;
        public static readonly int DestinyChest = 30006;
        public static readonly int BigHorn = 30000;
        public const int SocietyToken1 = 39001;
        public const int SocietyToken2 = 39002;
        public const int SocietyToken3 = 39003;
        public const int SocietyToken4 = 39004;
        public static readonly int GodHeadUnlock = 32001;
        public static readonly int GodHeadLvUP = 32002;
        public static readonly int FirstPackage = 901;
        public static readonly int SacrificeItem = 32003;

    }
}
