namespace Galletor.Hunter.Controller.Equipment
{
    /// <summary>
    /// The ten equipment slots of a character. Callers walk them as 0 to 9.
    /// </summary>
    public enum EquipmentPart
    {
        weapon = 0,     //武器
        helmet = 1,     //头盔
        clothe = 2,     //衣服
        pant = 3,       //裤子
        belt = 4,       //腰带
        shoe = 5,       //鞋子
        ring1 = 6,      //戒指1
        ring2 = 7,      //戒指2
        necklace = 8,   //项链
        jade = 9,       //玉佩
    }
}
