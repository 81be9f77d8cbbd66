namespace Galletor.Hunter.Platform.VO
{
    /// <summary>
    /// The account branches; a branch serves the build whose settings PlatFormName is its name.
    /// </summary>
    public enum PlatFormMode
    {
        ANDROID_456
    }
}
