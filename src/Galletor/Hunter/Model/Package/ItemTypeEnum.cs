namespace Galletor.Hunter.Model.Package
{
    /// <summary>
    /// ItemVO.type values that item icons tell apart.
    /// </summary>
    public enum ItemTypeEnum
    {
        Equip = 2,      //装备
    }
}
