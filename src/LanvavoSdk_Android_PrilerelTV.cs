using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Model.User;

/// <summary>
/// Bridges the TV store SDK. Order and player data reach the native side as one JSON string through
/// mAndroidJavaObject.
/// </summary>
public class LanvavoSdk_Android_PrilerelTV : LanvavoSdkImpl {

    private const int cp_id = 10176;
    private const int app_id = 11228;
    public LanvavoSdk_Android_PrilerelTV()
        : base() { }
    public override void Init(PlatformConfig.PlatFormName platForm) {
        base.Init(platForm);
    }
    public override void InitSDK() {
        base.InitSDK();
    }
    public override void OnPayment(Galletor.Hunter.Model.VO.Common.RechargeVO info, System.Action<object> SuccessCallBack = null, System.Action<object> FailCallBack = null, GiftPackageVODetail CurrentGiftPackageVODetail = null) {
        base.OnPayment(info, SuccessCallBack, FailCallBack, CurrentGiftPackageVODetail);
        // Payment data is sent only after native init has set mInitSdk. Otherwise nothing reaches
        // the SDK, though base.OnPayment has already run.
        var mess = mInitSdk;
        if (mess) {
            Hashtable table = new Hashtable();
            table.Add("cp_id", cp_id.ToString());
            table.Add("app_id", app_id.ToString());
            table.Add("goods_id", info.id.ToString()); table.Add("goods_name", info.product_name);
            table.Add("cp_order_id", RechargeModel.Instance.OrderId);
            // price is passed as the rmb string unchanged, while pay_amount is fixed at 1, so a
            // single unit is bought per call.
            table.Add("price", info.rmb);
            table.Add("pay_amount", 1);
            table.Add("app_user_id", UserModel.Instance.Uid);
            table.Add("use_prilerel_user_sys", "1");
            table.Add("distribution_channels", "1");
            // Packs platform name and server id as "name#serverId" so the callback can route the
            // order, for example "ANDROID_PRILEREL_TV#2".
            table.Add("cp_private_info", UpgradeConfig.PlatFormName + "#" + LoginModel.Instance.CurrentServer.serverId.ToString());
            table.Add("notify_url", RechargeModel.Instance.CallBackUrl);
            // The signature comes precomputed from RechargeModel and is not built from this table
            // here.
            table.Add("sign", RechargeModel.Instance.Sign);
            var sendString = MiniJSON.jsonEncode(table);
            mAndroidJavaObject.Call("OnPayment", sendString);
        }
#if UNITY_EDITOR
        #region 签名测试
        Dictionary<string, string> dd = new Dictionary<string, string>();
        dd.Add("app_id", "11228");
        dd.Add("cp_id", "10176");
        dd.Add("cp_private_info", "ANDROID_PRILEREL_TV#2");
        dd.Add("finish_time", "20181012205727");
        dd.Add("goods_id", "2");
        dd.Add("goods_name", "120");
        dd.Add("prilerel_order_id", "18101220571038942735");
        dd.Add("out_trade_id", "543");
        dd.Add("pay_channel", "0");
        dd.Add("pay_result", "SUCCESS");
        dd.Add("price", "0.01");
        dd.Add("user_id", "100022");
        var signSrc = RechargeModel.Instance.Sign;
        var string2Sign = GetParamSrc(dd);
        string2Sign += "&key=YOUR_SIGN_KEY";
        var sign = CreateMD5Hash(string2Sign).ToUpper();
        Debug.LogError(sign);
        #endregion
#endif
    }
    /// <summary>
    /// Builds the "key=value&amp;key=value" source string, with keys sorted by ordinal comparison
    /// so the order matches byte order rather than culture rules. An empty map makes Substring(0,
    /// -1) throw.
    /// </summary>
    public static string GetParamSrc(Dictionary<string, string> paramsMap) {

        // ToDictionary is expected to keep the sorted order during enumeration. Duplicate keys
        // cannot occur because the input is already a dictionary.
        var vDic = paramsMap.OrderBy(objDic => objDic.Key, new ComparerString()).ToDictionary(k => k.Key, v => v.Value);

        StringBuilder str = new StringBuilder();
        foreach (KeyValuePair<string, string> item in vDic) {
            string pkey = item.Key;
            string pvalue = item.Value;
            str.Append(pkey + "=" + pvalue + "&");
        }
        // Drops the trailing '&' left by the loop.
        string signSrc = str.ToString().Substring(0, str.ToString().Length - 1);
        return signSrc;
    }
    public class ComparerString : IComparer<string> {
        public int Compare(string x, string y) {
            return string.CompareOrdinal(x, y);
        }
    }
    /// <summary>
    /// Returns the MD5 of the input as uppercase hex, 32 characters for 16 bytes. Input is encoded
    /// as ASCII, so any non-ASCII character becomes '?' before hashing.
    /// </summary>
    public string CreateMD5Hash(string input) {
        MD5 md5 = System.Security.Cryptography.MD5.Create();
        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
        byte[] hash = md5.ComputeHash(inputBytes);
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++) {
            sb.Append(hash[i].ToString("X2"));
        }
        return sb.ToString();
    }
    public override void PayGoodsReach(object[] mess) {
        base.PayGoodsReach(mess);
    }
    public override void HideSplash() {
        var mess = mInitSdk;
        if (mess) {
            mAndroidJavaObject.Call("HideSplash");
        }
        else {
            // When init has not run, the current Unity activity is fetched and stored, so later
            // calls reuse this object.
            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            mAndroidJavaObject = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            mAndroidJavaObject.Call("HideSplash");
        }
    }
    public override void IOSLog(string mess) {
        Debug.Log(mess);
    }
}
