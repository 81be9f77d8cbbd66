namespace Galletor.Hunter.Model.Package
{
    /// <summary>
    /// Item kinds by ItemVO.type.
    /// </summary>
    public enum ItemType
    {
        Equipment = 2,
        Gem = 4,
        GodHead = 5,
    }
}
