namespace Galletor.Hunter.Platform.VO
{
    /// <summary>
    /// The platform hosting the accounts of a branch.
    /// </summary>
    public enum PlatformNameEnum
    {
        host456
    }
}
