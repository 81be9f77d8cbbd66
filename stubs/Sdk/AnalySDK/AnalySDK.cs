// Stands in for the AnalySDK Unity plugin (com.analysdk.unity3d.AnalySDK): each event is logged, nothing is sent.
using System.Collections;
using UnityEngine;

namespace com.analysdk.unity3d
{
    public static class AnalySDK
    {
        public static void userRegist(ALSDKUser user)
        {
            Debug.Log("AnalySDK userRegist " + describe(user.HashtableValue()));
        }

        public static void userLogin(ALSDKUser user)
        {
            Debug.Log("AnalySDK userLogin " + describe(user.HashtableValue()));
        }

        public static void userUpdate(ALSDKUser user)
        {
            Debug.Log("AnalySDK userUpdate " + describe(user.HashtableValue()));
        }

        public static void trackEvent(string eventName, Hashtable eventParams)
        {
            Debug.Log("AnalySDK trackEvent " + eventName + " " + describe(eventParams));
        }

        public static void trackPayEvent(ALSDKPayEvent payEvent)
        {
            Debug.Log("AnalySDK trackPayEvent " + payEvent.payType + " " + payEvent.payContent + " " + payEvent.payMoney + " " + describe(payEvent.customProperties));
        }

        private static string describe(Hashtable table)
        {
            if (table == null)
            {
                return "{}";
            }
            string s = string.Empty;
            foreach (DictionaryEntry de in table)
            {
                s += (s.Length == 0 ? string.Empty : ", ") + de.Key + "=" + (de.Value is Hashtable ? describe((Hashtable)de.Value) : de.Value);
            }
            return "{" + s + "}";
        }
    }
}
