namespace Galletor.Hunter.Model.Package
{
    /// <summary>
    /// Item qualities by ItemVO.quality, each with its frame colour: green, blue, purple,
    /// yellow, red.
    /// </summary>
    public enum EquipQualityType
    {
        Normal = 1,
        Uncommon = 2,
        Rare = 3,
        Epic = 4,
        Legendary = 5,
    }
}
