// Stands in for the QuickSDK Unity plugin's entry point (quicksdk.QuickSDK): no channel SDK is here, so
// sign-in does nothing by itself and a payment always answers unpaid.
using UnityEngine;

namespace quicksdk
{
    public class QuickSDK
    {
        private static QuickSDK mInstance;

        private QuickSDKListener mListener;

        public static QuickSDK getInstance()
        {
            if (mInstance == null)
            {
                mInstance = new QuickSDK();
            }
            return mInstance;
        }

        public void setListener(QuickSDKListener listener)
        {
            mListener = listener;
        }

        /// <summary>
        /// The channel's sign-in screen is not here: nothing answers.
        /// </summary>
        public void login()
        {
            Debug.Log("quicksdk login: no channel sign-in here");
        }

        public void logout()
        {
            Debug.Log("quicksdk logout");
            if (mListener != null)
            {
                mListener.onLogoutSuccess();
            }
        }

        public bool isChannelHasExitDialog()
        {
            return false;
        }

        public void exit()
        {
            Debug.Log("quicksdk exit");
            if (mListener != null)
            {
                mListener.onExitSuccess();
            }
        }

        public void createRole(GameRoleInfo roleInfo)
        {
            Debug.Log("quicksdk createRole: " + roleInfo.gameRoleName + " on " + roleInfo.serverID);
        }

        public void updateRole(GameRoleInfo roleInfo)
        {
            Debug.Log("quicksdk updateRole: " + roleInfo.gameRoleName + " level " + roleInfo.gameRoleLevel);
        }

        /// <summary>
        /// No payment can be made here: every order answers unpaid.
        /// </summary>
        public void pay(OrderInfo orderInfo, GameRoleInfo roleInfo)
        {
            Debug.Log("quicksdk pay: " + orderInfo.goodsName + " " + orderInfo.amount + " answers unpaid");
            if (mListener != null)
            {
                PayResult result = new PayResult();
                result.cpOrderId = orderInfo.cpOrderID;
                mListener.onPayFailed(result);
            }
        }

        public int channelType()
        {
            return 0;
        }

        /// <summary>
        /// Nobody is signed in to a channel here.
        /// </summary>
        public string userId()
        {
            return string.Empty;
        }

        public string getConfigValue(string key)
        {
            return null;
        }

        public bool isFunctionSupported(FuncType type)
        {
            return false;
        }

        public void callFunction(FuncType type)
        {
            Debug.Log("quicksdk callFunction " + type + ": not supported here");
        }
    }
}
