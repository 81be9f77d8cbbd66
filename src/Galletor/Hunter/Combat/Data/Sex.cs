namespace Galletor.Hunter.Combat.Data
{
    /// <summary>
    /// A unit's sex, with the values of UnitInfo.sex: 1 male, 2 female.
    /// </summary>
    public enum Sex
    {
        Male = 1,
        Female = 2,
    }
}
