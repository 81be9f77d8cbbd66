// Stands in for the QuickSDK Unity plugin's listener (quicksdk.QuickSDKListener): the answers the stand-in gives.
using UnityEngine;

namespace quicksdk
{
    public abstract class QuickSDKListener : MonoBehaviour
    {
        public abstract void onLogoutSuccess();

        public abstract void onExitSuccess();

        public abstract void onPayFailed(PayResult payResult);
    }
}
