/*
 * Overlay shown while a network request is pending. Show starts with a nearly transparent
 * background and restarts a three-second timer; if the view is still up when it fires, the spinner
 * appears and the background darkens. While active, Update turns the spinner and, after eight
 * seconds of real time, clears the loading controller and the filter's loading lock. When
 * M6Main.Instance.IsPrilerelTV is true, enabling and disabling also set TVIputController's
 * network-waiting flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Application;


namespace Galletor.Hunter.View.Common
{
    /// <summary>
    /// 用于播放过渡动画, 比如 loading circle
    /// 通常用于网络加载过程中的渲染.           
    /// </summary>
    [RequirePrefab("GUI/Common/LoadingView")]
    public class LoadingView : Galletor.Hunter.Framework.MonoView 
    {
        public Image mBackGround;
        public Image mTipsImage;

        private float mCloseTime;
        private float mWaitTime = 3f;

        protected override void Awake()
        {
            base.Awake();

            mTipsImage.gameObject.SetActive(false);
        }

        public override void Show()
        {
            base.Show();

            mBackGround.color = Color.black * 0.01f;
            mTipsImage.gameObject.SetActive(false);

            if (IsInvoking("ShowWaitTips"))
            {
                CancelInvoke("ShowWaitTips");
            }
            // Cancelling first means only the latest Show's timer runs, so every Show delays the
            // tips by a full three seconds again.
            Invoke("ShowWaitTips", mWaitTime);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            mCloseTime = Time.realtimeSinceStartup;

            if (M6Main.Instance.IsPrilerelTV)
            {
                TVIputController.Instance.SetNetworkWaiting(true);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (M6Main.Instance.IsPrilerelTV)
            {
                TVIputController.Instance.SetNetworkWaiting(false);
            }
        }

        public void ShowWaitTips()
        {
            mTipsImage.gameObject.SetActive(true);
            mBackGround.color = Color.black * 0.3f;
        }

        public void Update()
        {
            if (Time.frameCount % 5 == 0)
            {
                mTipsImage.transform.Rotate(0, 0, 38);
            }

            // realtimeSinceStartup ignores time scale. Resetting the mark lets this timeout fire
            // again every eight seconds for as long as the view stays enabled.
            if (Time.realtimeSinceStartup - mCloseTime > 8f)
            {
                mCloseTime = Time.realtimeSinceStartup;

                LoadingViewController.Instance.clear();
                FilterController.Instance.LoadingLockClear();
            }
        }
    }
}
