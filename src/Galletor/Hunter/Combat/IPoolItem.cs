namespace Galletor.Hunter.Combat
{
    /// <summary>
    /// A pooled object left under the map during a battle; the map hands it back when it clears.
    /// </summary>
    public interface IPoolItem
    {
        void DestroyControl();
    }
}
