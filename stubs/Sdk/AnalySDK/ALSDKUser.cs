// Stands in for the AnalySDK Unity plugin's user record (com.analysdk.unity3d.ALSDKUser).
using System.Collections;

namespace com.analysdk.unity3d
{
    public class ALSDKUser
    {
        public enum ActionType
        {
            Register,
            Login
        }

        public string userId;
        public string userName;
        public string phone;
        public ActionType? action;
        public string nickName;
        public string gender;
        public string loginChannel;
        public string regChannel;
        public Hashtable customProperties;

        public ALSDKUser(string userId)
        {
            this.userId = userId;
        }

        public ALSDKUser(string userId, string userName, string phone, ActionType action)
        {
            this.userId = userId;
            this.userName = userName;
            this.phone = phone;
            this.action = action;
        }

        /// <summary>
        /// The fields that are set, by name.
        /// </summary>
        public Hashtable HashtableValue()
        {
            Hashtable map = new Hashtable();
            add(map, "userId", userId);
            add(map, "userName", userName);
            add(map, "phone", phone);
            add(map, "action", action);
            add(map, "nickName", nickName);
            add(map, "gender", gender);
            add(map, "loginChannel", loginChannel);
            add(map, "regChannel", regChannel);
            add(map, "customProperties", customProperties);
            return map;
        }

        private static void add(Hashtable map, string key, object value)
        {
            if (value != null && !string.Empty.Equals(value))
            {
                map.Add(key, value);
            }
        }
    }
}
