using UnityEngine;
using DG.Tweening;

namespace Galletor.Hunter.View.HUD
{
    public partial class GiftWaveView
    {
        private const float WAVE_SCALE = 1.15f;
        private const float WAVE_TIME = 0.25f;
        private const float WAVE_PAUSE = 2f;

        /// <summary>
        /// One wave of the gift icon, swelling and settling back, after delay seconds; the next
        /// follows after a pause, for as long as the icon is shown.
        /// </summary>
        void WaveGift(float delay = 0f)
        {
            if (!toWave)
            {
                return;
            }
            transform.DOScale(WAVE_SCALE, WAVE_TIME).SetDelay(delay).SetEase(Ease.InOutSine).OnComplete(() =>
                transform.DOScale(1f, WAVE_TIME).SetEase(Ease.InOutSine).OnComplete(() =>
                    WaveGift(WAVE_PAUSE)));
        }
    }
}
