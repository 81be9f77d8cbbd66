namespace Galletor.Hunter.View.Equipment
{
    /// <summary>
    /// What EquipmentDialog lists its pieces for.
    /// </summary>
    public enum EquipmentDialogType
    {
        Equip,      //穿戴
    }
}
