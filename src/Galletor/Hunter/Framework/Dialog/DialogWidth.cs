/*
 * Width choices for a dialog; Mid is the only one.
 */
namespace Galletor.Hunter.Framework.Dialog
{
    public enum DialogWidth
    {
        Mid,
    }
}
