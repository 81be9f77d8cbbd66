using DG.Tweening;
using UnityEngine;

namespace Galletor.Hunter.Framework.Dialog
{
    public partial class DialogBase
    {
        private const float CloseEffectTime = 0.3f;

        private bool mIsCloseEffectPlaying;

        /// <summary>
        /// Shrinks the dialog away, then closes it.
        /// </summary>
        protected void closeEffect()
        {
            if (mIsCloseEffectPlaying)
                return;
            mIsCloseEffectPlaying = true;
            CachedTransform.DOScale(0f, CloseEffectTime).SetEase(Ease.InOutSine).OnComplete(close);
        }

        /// <summary>
        /// Shrinks the dialog into the world position, e.g. the button it can be opened again
        /// from, then closes it.
        /// </summary>
        protected void closeEffect(Vector3 position)
        {
            if (mIsCloseEffectPlaying)
                return;
            mIsCloseEffectPlaying = true;
            Transform parent = CachedTransform.parent;
            Vector3 target = parent != null ? parent.InverseTransformPoint(position) : position;
            CachedTransform.DOLocalMove(target, CloseEffectTime).SetEase(Ease.InOutSine);
            CachedTransform.DOScale(0f, CloseEffectTime).SetEase(Ease.InOutSine).OnComplete(close);
        }
    }
}
