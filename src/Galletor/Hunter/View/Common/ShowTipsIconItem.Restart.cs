using DG.Tweening;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Common
{
    public partial class ShowTipsIconItem
    {
        /// <summary>
        /// Starts the pulse of the NEW icon over: the fade under way is ended, which stops its
        /// loop, and a new loop starts from the icon fully shown.
        /// </summary>
        private void RestartNIcon()
        {
            if (_NewIcon == null)
            {
                return;
            }
            isShow = false;
            DOTween.Complete(_NewIcon);
            DOTween.Complete(_NewIcon.transform.GetChild(0).GetComponent<Text>());
            isShow = true;
            HideIconFunc();
        }
    }
}
