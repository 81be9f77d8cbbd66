namespace Galletor.Hunter.Framework.GameTime
{
    /// <summary>
    /// Called by TimeManager every frame while registered, with the frame's time in seconds.
    /// </summary>
    public interface ITick
    {
        void Tick(float deltatime);
    }
}
