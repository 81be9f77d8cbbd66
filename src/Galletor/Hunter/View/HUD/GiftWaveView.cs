/*
 * Binds the HUD gift icon's button to open the quick-gift dialog and calls WaveGift each time the
 * object is enabled. toWave is raised before that call and cleared on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Util;

using DG.Tweening;

namespace Galletor.Hunter.View.HUD
{
    public partial class GiftWaveView : MonoBehaviour
    {
        bool toWave;
        void OnEnable()
        {
            // Clears listeners first because OnEnable runs again on every re-enable.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(QuickGiftOnClick);
            toWave = true;
            DOTween.Init();
            WaveGift();
        }

        public void QuickGiftOnClick()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_GiftIconClick);

            DialogSystem.Instance.QuickGiftDialog();
        }

        void OnDisable()
        {
            toWave = false;
        }
    }
}
