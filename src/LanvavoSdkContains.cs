/*
 * Receives string messages from the native channel SDK on the GameObject that LanvavoSdkManager
 * creates, and turns most of them into EventManager events for LanvavoSdkImpl and other listeners.
 * Login and account-switch messages first decode their JSON and keep the channel uid, token and
 * user name in static fields, which LanvavoSdk_Android_JINQI later reads when it builds role and
 * payment JSON. Payment results also show a top message. A few callbacks call controllers
 * directly: a failed login calls LoginController.LoginPlat again, and a switched account calls
 * SppController.InitStart before its event fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Controller.TopMsg;

public class LanvavoSdkContains : MonoBehaviour
{
    /// <summary>
    /// Static, so they outlive this component and can be read through PlatUid and Token without an
    /// instance; they stay empty strings until a login or account switch succeeds.
    /// </summary>
    static string platUid = string.Empty;
    static string token = string.Empty;
    static string userName = string.Empty;

    /// <summary>
    /// 支付说明
    /// </summary>
    public class MPaymentInfo
    {
        /// <summary>游戏内的商品ID</summary>
        public string ProductCode;

        /// <summary>购买数量</summary>
        public string OrderAmount;

        /// <summary>产品描述</summary>
        public string Subject;

        /// <summary>角色名称（角色划分不同区服）</summary>
        public string RoleName;

        /// <summary>CP订单号必须唯一。最大50字符</summary>
        public string CpBillNo;

        /// <summary>
        /// The field names match the keys of the hashtable LanvavoSdk_Android_JINQI sends with its
        /// payment call.
        /// </summary>
        public string Uid;

        /// <summary>最大50字符</summary>
        public string ServerId;

        /// <summary> 最大100字符</summary>
        public string ExtraInfo;
    }
    /// <summary>
    /// Set in Awake, so it stays null until the component has been added, which
    /// LanvavoSdkManager.Init does; a later instance replaces an earlier one.
    /// </summary>
    static LanvavoSdkContains _instance;
    public static LanvavoSdkContains Instance { get { return _instance; } }


    /// <summary>
    /// Each ShowProductList message is appended as a raw string; nothing here parses or clears the
    /// list.
    /// </summary>
    public List<String> productInfo = new List<string>();

    void Awake()
    {
        _instance = this;
    }


    public static string PlatUid
    {
        get { return platUid; }
    }

    public static string Token { get { return token; } }
    /// <summary>
    /// The setter lets other code supply a name, which is then kept when login JSON has no
    /// "userName".
    /// </summary>
    public static string UserName { get { return userName; } set { userName = value; } }

    /// <summary>
    /// LanvavoAndroid SDK 初始化成功
    /// </summary>
    public void InitSuccessCallBack(string mess)
    {
        Debug.LogError("Sdk InitSuccessCallBack : mess = " + mess);
        // LanvavoSdkImpl.SDKInitSuccess is registered for this event and starts
        // LoginController.LoginPlat.
        EventManager.Instance.TriggerEvent(EventKey.SDKInitSuccessEvent, new object[] { mess });
    }

    /// <summary>
    /// LanvavoAndroid SDK 初始化失败
    /// </summary>
    public void InitFailCallBack(string mess)
    {
        EventManager.Instance.TriggerEvent(EventKey.SDKInitFailEvent, new object[] { mess });
        Debug.LogError("Sdk InitFailCallBack : mess = " + mess);
    }

    /// <summary>
    /// LanvavoAndroid SDK 登录成功
    /// </summary>
    public void LoginSuccessCallBack(string json)
    {
        Debug.LogError("LoginSuccessCallBack");
        // The JSON must decode to a Hashtable. "uid" and "token" are replaced even when missing,
        // becoming null, while userName keeps its earlier value through ??.
        Hashtable ht = MiniJSON.jsonDecode(json) as Hashtable;
        platUid = ht["uid"] as string;
        token = ht["token"] as string;
        userName = ht["userName"] as string ?? userName;
        // LanvavoSdkImpl.SDKLoginSuccess listens for this event and continues with
        // SppController.LoginPlatJinQiSDK, after the credentials above are already stored.
        EventManager.Instance.TriggerEvent(EventKey.SDKLoginSuccessEvent, new object[] {json});
        Debug.LogError("Sdk LoginSuccessCallBack : uid = " + platUid);
    }

    /// <summary>
    /// LanvavoAndroid SDK 登录失败
    /// </summary>
    public void LoginFailCallBack(string failMsg)
    {
        Debug.LogError("Sdk LoginFailCallBack : failMsg = " + failMsg);
        // A failed channel login calls the platform login flow again and fires no event.
        LoginController.Instance.LoginPlat();
    }

    /// <summary>
    /// 切换账号的成功回调
    /// </summary>
    public void SwitchAccountSuccess(string json)
    {
        Debug.LogError("LoginSuccessCallBack");
        Hashtable ht = MiniJSON.jsonDecode(json) as Hashtable;
        platUid = ht["uid"] as string;
        token = ht["token"] as string;
        userName = ht["userName"] as string ?? userName;
        // Called before the event, so listeners of SDKSwitchSuccessEvent run after the restart has
        // been requested with the new uid and token.
        SppController.Instance.InitStart(false, false);
        EventManager.Instance.TriggerEvent(EventKey.SDKSwitchSuccessEvent, new object[] { json });
        Debug.LogError("Sdk SwitchAccountSuccess : uid = " + platUid);        
    }

    /// <summary>
    /// 切换账号取消
    /// </summary>
    public void SwitchAccountCancel(string json)
    {
        Debug.LogError("Sdk SwitchAccountCancel");
    }

    /// <summary>
    /// 切换账号失败
    /// </summary>
    public void SwitchAccountFailed(string json)
    {
        Debug.LogError("Sdk SwitchAccountFailed");
    }

    /// <summary>
    ///登出成功
    /// </summary>
    /// <param name="json"></param>
    public void LogoutSuccess(string json)
    {
        Debug.LogError("Sdk LogoutSuccess");
        EventManager.Instance.TriggerEvent(EventKey.SDKLogoutSuccessEvent, new object[] { string.Empty });
    }

    /// <summary>
    /// 判断是否有刘海屏
    /// </summary>
    public void SetNotchScreen(string mess)
    {
        // bool.Parse accepts "True" or "false" in any letter case and throws on anything else. The
        // flag is stored on M6Main before GetNotchScreen listeners are told.
        bool a = bool.Parse(mess);
        M6Main.IsFringeScreen = a;
        EventManager.Instance.TriggerEvent(EventKey.GetNotchScreen, new object[] { string.Empty });
    }

    /// <summary>
    /// LanvavoIOS SDK 支付成功(回调此函数时，则可供给用户相应的购买物品)
    /// </summary>
    public void ProvideContent(string mess)
    {
        LanvavoSdkManager.Instance.IOSLog("--------------ProvideContent = " + mess);
        // Listeners of AppStorePaySuccessEvent receive the raw message unchanged.
        EventManager.Instance.TriggerEvent(EventKey.AppStorePaySuccessEvent, new object[] { mess });
    }

    /// <summary>
    /// 游戏关闭
    /// </summary>
    public void QuitGame(string mess)
    {
        // Handled directly by MpassportController, with no event.
        Galletor.Hunter.Platform.MpassportController.Instance().QuiteGame();
    }

    public void IOSPayFail(string mess)
    {
        LanvavoSdkManager.Instance.IOSLog("--------------IOSPayFail = " + mess);
        EventManager.Instance.TriggerEvent(EventKey.AppStorePayFailEvent, new object[] { mess });
    }

    public void ShowProductList(string s)
    {
        LanvavoSdkManager.Instance.IOSLog("----------------ShowProductList = " + s);
        productInfo.Add(s);
    }

    /// <summary>
    /// LanvavoIOS/LanvavoAndroid SDK 支付成功
    /// </summary>
    public void OnPaymentSuccessCallBack(string mess)
    {
        // Shows the success text before listeners run. The message travels with
        // SDKPaySuccessEvent, whose base handler in LanvavoSdkImpl only logs it.
        TopMsgController.Instance.showMsg("购买成功！");
        EventManager.Instance.TriggerEvent(EventKey.SDKPaySuccessEvent, new object[] {mess});
    }

    /// <summary>
    /// LanvavoIOS/LanvavoAndroid SDK 支付失败
    /// </summary>
    public void OnPaymentFailCallBack(string mess)
    {
        // Failure only shows the failure text and logs. No event fires, so the callbacks stored by
        // LanvavoSdkImpl.OnPayment are not called from here.
        TopMsgController.Instance.showMsg("购买失败！");
        Debug.LogError("Sdk OnPaymentFailCallBack : mess = " + mess);
    }

    /// <summary>
    /// LanvavoIOS/LanvavoAndroid SDK 支付取消
    /// </summary>
    public void OnPaymenCancelCallBack(string mess)
    {
        // A cancel shows the same failure text as a failed payment.
        TopMsgController.Instance.showMsg("购买失败！");
        Debug.LogError("Sdk OnPaymenCancelCallBack : mess = " + mess);
    }

    /// <summary>
    /// LanvavoAndroid SDK 退出登录回调登录账号回调
    /// </summary>
    public void LogoutCallBack(string json)
    {
        Debug.LogError("Sdk LogoutCallBack");
        // Uses the same event as LogoutSuccess, but passes the native JSON instead of an empty
        // string.
        EventManager.Instance.TriggerEvent(EventKey.SDKLogoutSuccessEvent, new object[] {json});
    }

    /// <summary>
    /// LanvavoAndroid SDK 退出界面回调
    /// </summary>
    public void OnExitCallBack(string mess)
    {
        Debug.LogError("Sdk OnExitCallBack");
        EventManager.Instance.TriggerEvent(EventKey.SDKQuitEvent, new object[] {mess});
    }

    public void GetUserInfo(string mess)
    {
        Debug.LogError("Sdk GetUserInfo" + mess);
        EventManager.Instance.TriggerEvent(EventKey.SDKGetPersonInfoEvent, new object[] { mess });
    }
}
