namespace Galletor.Hunter.Model.Equipment
{
    /// <summary>
    /// One rolled stat of an attribute block: its value and its quality (the colour it is shown
    /// in).
    /// </summary>
    public class attributeItem
    {
        public int num;
        public int quality;
    }
}
