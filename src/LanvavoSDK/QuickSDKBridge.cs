using UnityEngine;

namespace LanvavoSDK {
    /// <summary>
    /// QuickSDK's listener. QuickSDK answers through a listener, not by native messages, so each
    /// answer is handed on to LanvavoSdkContains as the message it stands for.
    /// </summary>
    public class QuickSDKBridge : quicksdk.QuickSDKListener {
        private static QuickSDKBridge _instance;

        private LanvavoSdkContains mContains;

        public static QuickSDKBridge Instance {
            get {
                if (_instance == null) {
                    GameObject host = new GameObject(typeof(QuickSDKBridge).ToString());
                    DontDestroyOnLoad(host);
                    _instance = host.AddComponent<QuickSDKBridge>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Listens to QuickSDK, with a LanvavoSdkContains of its own when the scene has none.
        /// </summary>
        public void Init() {
            mContains = LanvavoSdkContains.Instance;
            if (mContains == null) {
                mContains = gameObject.AddComponent<LanvavoSdkContains>();
            }
            quicksdk.QuickSDK.getInstance().setListener(this);
        }

        public override void onLogoutSuccess() {
            mContains.LogoutCallBack(string.Empty);
        }

        public override void onExitSuccess() {
            mContains.QuitGame(string.Empty);
        }

        public override void onPayFailed(quicksdk.PayResult payResult) {
            mContains.OnPaymentFailCallBack(payResult.cpOrderId);
        }
    }
}
