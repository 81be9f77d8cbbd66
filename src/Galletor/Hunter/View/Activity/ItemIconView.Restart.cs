using DG.Tweening;

namespace Galletor.Hunter.View.Activity
{
    public partial class ItemIconView
    {
        /// <summary>
        /// Ends the NEW marker's fade loop with the marker fully shown, so that the next
        /// ShowNewNIcon starts a loop of its own.
        /// </summary>
        private void RestartNIcon()
        {
            if (_NewIcon == null)
            {
                return;
            }
            isShow = false;
            DOTween.Complete(_NewIcon);
        }
    }
}
