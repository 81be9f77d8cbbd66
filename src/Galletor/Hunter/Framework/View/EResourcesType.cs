namespace Galletor.Hunter
{
    /// <summary>
    /// Where a view's prefab is kept.
    /// </summary>
    public enum EResourcesType
    {
        Resources,
    }
}
