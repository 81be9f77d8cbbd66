namespace Galletor.Hunter.Framework.Resource
{
    /// <summary>
    /// How the game takes asset updates at start.
    /// </summary>
    public enum UpdateMode
    {
    }
}
