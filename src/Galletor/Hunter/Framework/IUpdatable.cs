namespace Galletor.Hunter.Framework
{
    /// <summary>
    /// A plain object that M6Main updates once a frame after RegisterUpdatable.
    /// </summary>
    public interface IUpdatable
    {
        void Update();
    }
}
