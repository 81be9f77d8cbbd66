namespace Galletor.Hunter.Model.Equipment
{
    /// <summary>
    /// The random attributes of a piece of equipment as the server sends them (an equipment's
    /// attribute, original and newAttribute blocks). A stat the piece has not rolled is null.
    /// </summary>
    public class attribute
    {
        public attributeItem hp;
        public attributeItem attack;
        public attributeItem armor;
        public attributeItem hit;
        public attributeItem dodge;
        public attributeItem crit;
        public attributeItem uncrit;
        public attributeItem holyAttack;
        public attributeItem holyArmor;
        public attributeItem skill_level;
    }
}
