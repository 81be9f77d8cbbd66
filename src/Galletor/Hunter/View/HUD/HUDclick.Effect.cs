using DG.Tweening;
using UnityEngine;

namespace Galletor.Hunter.View.HUD
{
    public partial class HUDclick
    {
        /// <summary>
        /// A pressed button swells by this much and comes back in twice SCALE_TIME.
        /// </summary>
        private const float SCALE_SIZE = 1.15f;
        private const float SCALE_TIME = 0.1f;
        /// <summary>
        /// The guide glow over a button breathes between full and GLOW_ALPHA every GLOW_TIME.
        /// </summary>
        private const float GLOW_ALPHA = 0.3f;
        private const float GLOW_TIME = 0.8f;

        /// <summary>
        /// 点击缩放.
        /// </summary>
        void Btn_Scale()
        {
            transform.localScale = Vector3.one;
            transform.DOScale(SCALE_SIZE, SCALE_TIME).OnComplete(() => transform.DOScale(1f, SCALE_TIME));
        }

        /// <summary>
        /// Keeps the guide glow breathing while it is to be shown; HideAlfaImage ends it.
        /// </summary>
        void ShowCombatImage()
        {
            if (_alfaImage == null || notShowAlfa)
                return;
            _alfaImage.DOFade(GLOW_ALPHA, GLOW_TIME).OnComplete(() =>
            {
                if (_alfaImage == null || notShowAlfa)
                    return;
                _alfaImage.DOFade(1f, GLOW_TIME).OnComplete(RefreshCombatImage);
            });
        }

        /// <summary>
        /// Takes the guide glow off the button, once the guide is done.
        /// </summary>
        public void HideAlfaImage()
        {
            notShowAlfa = true;
            if (_alfaImage != null)
            {
                _alfaImage.gameObject.SetActive(false);
            }
        }
    }
}
