namespace Galletor.Hunter.Controller.Equipment
{
    /// <summary>
    /// The slots of a god head's equipment as the server numbers them, the sub_type of a god head
    /// item.
    /// </summary>
    public enum ServerEquipmentPart
    {
        weapon = 1,
        ring = 2,
        necklace = 3,
        helmet = 4,
        clothe = 5,
        shoe = 6,
    }
}
