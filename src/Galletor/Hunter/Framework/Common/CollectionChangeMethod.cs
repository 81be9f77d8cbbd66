/*
 * The two kinds of change to a collection: adding an item and removing one.
 */
namespace Galletor.Hunter.Combat.Events
{
    public enum CollectionChangeMethod
    {
        Add,
        Remove,
    }
}
