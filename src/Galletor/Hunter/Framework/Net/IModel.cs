namespace Galletor.Hunter.Framework.Net
{
    /// <summary>
    /// Marks a model that keeps data the game server sends (through HTTP) for its controllers and
    /// views.
    /// </summary>
    public interface IModel
    {
    }
}
