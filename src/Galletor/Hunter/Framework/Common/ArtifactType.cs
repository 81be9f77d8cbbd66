namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// The tabs of the attribute screen, in the order of its tab bar. The artifact names are also
    /// the "type" the server's ChangeArtifact act takes.
    /// </summary>
    public enum ArtifactType
    {
        Attribute,
        likewise,
        eternal,
        mount,
        godhead,
        skill,
    }
}
