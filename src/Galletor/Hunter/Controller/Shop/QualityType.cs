namespace Galletor.Hunter.Controller.Shop
{
    /// <summary>
    /// Tabs of the smelting shop: equipment of quality 1 to 5, and the materials.
    /// </summary>
    public enum QualityType
    {
        Quality1 = 1,
        Quality2 = 2,
        Quality3 = 3,
        Quality4 = 4,
        Quality5 = 5,
        Material = 6,
    }
}
