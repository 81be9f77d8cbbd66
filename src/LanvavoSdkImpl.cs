/*
 * Base class for each channel SDK; it holds the chosen platform, the Android activity handle and
 * the callbacks of the purchase in progress. Init registers its handlers on EventManager, so
 * events fired by LanvavoSdkContains drive the flow: init success starts the platform login, login
 * success continues in SppController, and PayGoodsReachEvent records analytics. Subclasses
 * override the empty login, role, exit and payment hooks. OnPayment stores the caller's callbacks,
 * and the closure from OnServerPayAnswer later calls one of them and, on success, fires
 * PayGoodsReachEvent.
 */
using System.Collections;
using UnityEngine;
using System;
using com.analysdk.unity3d;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Model.GiftPackage;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Spp;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

public abstract class LanvavoSdkImpl
{
    public PlatformConfig.PlatFormName PlatForm;

    /// <summary>
    /// Set by OnPayment and read only when a server answer arrives, so only the latest purchase's
    /// callbacks are held.
    /// </summary>
    protected Action<object> SuccessCallBack;
    protected Action<object> FailCallBack;
    /// <summary>
    /// Gift package of the purchase in progress; PayGoodsReach uses it for analytics and then
    /// clears it.
    /// </summary>
    protected GiftPackageVODetail CurrentGiftPackageVODetail;
    /// <summary>
    /// Set to true by InitSDK when it fetches the Android activity; subclasses skip their native
    /// calls while it is false.
    /// </summary>
    protected bool mInitSdk = false;
    protected AndroidJavaObject mAndroidJavaObject;   //安卓类
    protected bool mHasHideSplash = false;
    public virtual void Init(PlatformConfig.PlatFormName platForm)
    {
        PlatForm = platForm;
        // Handlers are registered per instance; LanvavoSdkManager.Init creates one instance and
        // calls this once.
        EventManager.Instance.RegisterEvent(EventKey.SDKInitSuccessEvent, SDKInitSuccess);
        EventManager.Instance.RegisterEvent(EventKey.SDKInitFailEvent, SDKInitFail);
        EventManager.Instance.RegisterEvent(EventKey.PayGoodsReachEvent, PayGoodsReach);
        EventManager.Instance.RegisterEvent(EventKey.SDKLoginSuccessEvent, SDKLoginSuccess);
        EventManager.Instance.RegisterEvent(EventKey.SDKPaySuccessEvent, SDKPaySuccess);
    }

    #region 初始化，登录，登出，设置角色信息
    public virtual void InitSDK()
    {
        Debug.Log("PlatForm" + PlatForm.ToString());
        // Once mInitSdk is set, later calls return before reaching the native Init.
        if (mInitSdk)
        {
            return;
        }

        if (mAndroidJavaObject == null)
        {

            mInitSdk = true;
            // UnityPlayer.currentActivity is the running Android activity; Call invokes the named
            // Java method, such as "Init" or "Login", on it.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            mAndroidJavaObject = jc.GetStatic<AndroidJavaObject>("currentActivity");
            if (mAndroidJavaObject == null)
            {
                UnityEngine.Debug.LogError("mAndroidJavaObject == null");
            }
            UnityEngine.Debug.LogError("LanvavoSdk_Android.Init");
        }
        mAndroidJavaObject.Call("Init");
    }

    /// <summary>
    /// 登录
    /// </summary>
    public virtual void Login()
    {
    }

    /// <summary>
    /// 登出
    /// </summary>
    public virtual void Logout()
    {
    }

    /// <summary>
    /// 是否有退出游戏的弹窗
    /// </summary>
    public virtual bool ExistExitDialog()
    {
        return false;
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    public virtual void OnExit()
    {
    }

    /// <summary>
    /// 创建角色
    /// </summary>
    public virtual void OnRegisterRole()
    {
    }

    /// <summary>
    /// 角色登录
    /// </summary>
    public virtual void OnLoginRole()
    {
    }

    /// <summary>
    /// 角色升级
    /// </summary>
    public virtual void OnUpdateRole()
    {
    }

    #endregion

    #region 支付

    #region 支付_部分由 SDK Android, IOS 自己支付

    /// <summary>
    /// Only records the callbacks and gift package; subclasses call this first and then start the
    /// native purchase.
    /// </summary>
    public virtual void OnPayment(RechargeVO info, Action<object> SuccessCallBack = null, Action<object> FailCallBack = null, GiftPackageVODetail CurrentGiftPackageVODetail = null)
    {
        this.SuccessCallBack = SuccessCallBack;
        this.FailCallBack = FailCallBack;
        this.CurrentGiftPackageVODetail = CurrentGiftPackageVODetail;
    }

    /// <summary>
    /// The game server's answer to a payment the channel reported: an error goes to FailCallBack,
    /// else the goods arrive.
    /// </summary>
    protected Action<SppResponse> OnServerPayAnswer(RechargeVO info)
    {
        // The closure reads SuccessCallBack and FailCallBack when the answer arrives, not when it
        // is created, so a later OnPayment call changes which callbacks an earlier pending answer
        // uses.
        return (SppResponse ret) =>
        {
            if (ret.isError())
            {
                TopMsgController.Instance.showMsg(ret.msg);
                if (FailCallBack != null)
                {
                    FailCallBack(info);
                }
                return;
            }
            if (SuccessCallBack != null)
            {
                SuccessCallBack(info);
            }
            // Fires only on success, after SuccessCallBack. This instance's own PayGoodsReach is
            // registered for it and receives info.id as its first argument.
            EventManager.Instance.TriggerEvent(EventKey.PayGoodsReachEvent, new object[] { info.id });
        };
    }

    #endregion

    /// <summary>
    /// IOS需要的Log功能
    /// 内部测试中可以显示到文本控件上
    /// </summary>
    public virtual void IOSLog(string mess)
    {
    }

    #endregion

    #region 通用
    public virtual void HideSplash()
    {
    }
    #endregion

    #region 监听(监听看情况调用，一般情况下实现以下两个监听).
    //后方将实现相应的监听回调.
    //UI 界面调用UserModel .
    //开始充值，当订单生成完毕调用IOS,Android Native.
    public virtual void LoginStatControl(ref WWWForm from)
    {
    }

    /// <summary>
    ///支付成功，
    //后方将发送SDK监听完成相应的处理(发送RechargeModel模块 .
    //UI 界面调用RechargeModel Give you something） 
    /// </summary>
    /// <param name="mess"></param>
    public virtual void PayGoodsReach(object[] mess)
    {

        // Gift analytics run only when the purchase came with a gift package, and a Common package
        // also hides its HUD button. Clearing the field keeps the next purchase from being counted
        // as the same gift.
        if(CurrentGiftPackageVODetail != null)
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.GiftPackage, AnalySdkValue.GiftPackage_BuySuccess);
            AnalySDKManager.TrackEvent(AnalySdkKey.GiftPackage.ToString(), AnalySdkValue.GiftPackage_BuySuccessByID.ToString() + CurrentGiftPackageVODetail.id.ToString());
            if(CurrentGiftPackageVODetail.type == GiftPackageVODetail.GiftPackageEnum.Common)
            {
                Singleton<GiftPackageModel>.Instance.mShowCommonGiftPackageButton = false;
                HUDController.Instance.CheckToLuckButtonBtn(false);
            }

            CurrentGiftPackageVODetail = null;
        }
        // A first-gift state of 0 moves to 2 on any completed purchase; other values are left as
        // they are.
        if(HUDController.Instance.FirstGiftStatue == 0)
        { 
            HUDController.Instance.FirstGiftStatue = 2;
        }
        //刷新
        int r_id = (int)mess[0];//商品id
        // The (int) cast of mess[0] throws unless it holds a boxed int, so senders must pass the
        // id as an int.
        LanvavoSdkManager.Instance.IOSLog("OnPaymentSuccessCallBackEvent id = " + r_id);
        ALSDKPayEvent _PayEvent = new ALSDKPayEvent();
        RechargeVO rechargeVO = Singleton<StaticHttpData>.Instance.GetBuyRechargeByID(r_id);
        // An id with no matching recharge entry skips the pay analytics, but the gift and
        // first-gift updates above have already happened.
        if (rechargeVO != null)
        {
            _PayEvent.payContent = rechargeVO.product_name;
            // The price string is parsed as yuan and reported in cents: "6.5" becomes 650.
            // float.Parse throws on a non-number.
            _PayEvent.payMoney = Utils.GetInt(float.Parse(rechargeVO.rmb, System.Globalization.CultureInfo.InvariantCulture) * 100);
            _PayEvent.payType = UpgradeConfig.PlatFormName;
            Hashtable _customProperties = new Hashtable();
            _customProperties.Add("id", rechargeVO.id.ToString());
            _PayEvent.customProperties = _customProperties;
            AnalySDKManager.trackPayEvent(_PayEvent);
        }
    }

    public virtual void SDKPaySuccess(object[] mess)
    {
        Debug.LogError("LanvavoSdkImpl | SDKPaySuccess" + mess);
    }

    public virtual void SDKLoginSuccess(object[] mess)
    {
        Debug.LogError("LanvavoSdkImpl | SDKLoginSuccess" + mess);
        // Runs after LanvavoSdkContains has stored uid, token and userName, since it stores them
        // before firing the event.
        SppController.Instance.LoginPlatJinQiSDK();
    }

    public virtual void SDKInitSuccess(object[] mess)
    {
        Debug.LogError("LanvavoSdkImpl | SDKInitSuccess" + mess);
        // Init success leads straight into the platform login; a failed init only logs.
        LoginController.Instance.LoginPlat();
    }

    public virtual void SDKInitFail(object[] mess)
    {
        Debug.LogError("LanvavoSdkImpl | SDKInitFail" + mess);
    }

    /// <summary>
    /// SDK  是否有刘海屏
    /// </summary>
    /// <returns></returns>
    public virtual bool IsNotchScreen()
    {
        // Subclasses report notch screens by overriding this; the base answer is false.
        return false;
    }
    #endregion
}
