// Stands in for the AnalySDK Unity plugin's payment event (com.analysdk.unity3d.ALSDKPayEvent).
using System.Collections;

namespace com.analysdk.unity3d
{
    public class ALSDKPayEvent
    {
        public string payContent;
        public int payMoney;
        public string payType;
        public Hashtable customProperties;
    }
}
