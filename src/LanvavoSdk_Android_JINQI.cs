/*
 * Android implementation for the JINGQI channel. It forwards login, logout, exit, role updates and
 * payments to methods on the Unity activity once InitSDK has fetched it. Role and payment data are
 * sent as one JSON string built from a Hashtable, using the channel uid stored by
 * LanvavoSdkContains and the current user and server models.
 */
using System;
using System.Collections;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;

/// <summary>
/// Android 渠道 SDK
/// </summary>
public class LanvavoSdk_Android_JINQI : LanvavoSdkImpl
{

    /// <summary>
    /// 初始化安卓SDK
    /// </summary>
    public override void Init(PlatformConfig.PlatFormName platForm)
    {
        base.Init(platForm);
    }


    public override void InitSDK()
    {
        base.InitSDK();
    }

    /// <summary>
    /// 账号登录
    /// </summary>
    public override void Login()
    {
        // Before InitSDK has set mInitSdk, login requests are dropped without any message.
        if (mInitSdk)
        {
            mAndroidJavaObject.Call("Login");
        }
    }

    /// <summary>
    /// 登出
    /// </summary>
    public override void Logout()
    {
        if (mInitSdk)
        {
            mAndroidJavaObject.Call("Logout");
        }
    }

    public override void OnExit()
    {
        if (mInitSdk)
        {
            mAndroidJavaObject.Call("OnExit");
        }
    }

    // 角色升级
    public override void OnUpdateRole()
    {
        base.OnUpdateRole();
        Debug.Log("OnUpdateRole:begin ");
        if (mInitSdk)
        {
            // The JSON keys are uid, gameServerId, roleLev and roleName; uid stays empty until a
            // channel login has succeeded.
            Hashtable obj = new Hashtable();
            obj.Add("uid", LanvavoSdkContains.PlatUid);
            obj.Add("gameServerId", LoginModel.Instance.CurrentServer.serverId);
            obj.Add("roleLev", Singleton<UserModel>.Instance.Level.ToString());
            obj.Add("roleName", Singleton<UserModel>.Instance.UserName.ToString());


            string json = MiniJSON.jsonEncode(obj);
            Debug.Log("OnUpdateRole:json = " + json);
            mAndroidJavaObject.Call("OnUpdateRole", json);
        }
    }

    public override void OnPayment(RechargeVO info, Action<object> SuccessCallBack = null, Action<object> FailCallBack = null, GiftPackageVODetail CurrentGiftPackageVODetail = null)
    {
        // The base call stores the callbacks even when the SDK is not initialized, and in that
        // case no native payment starts.
        base.OnPayment(info, SuccessCallBack, FailCallBack, CurrentGiftPackageVODetail);
        if (mInitSdk)
        {
            Hashtable obj = new Hashtable();
            obj.Add("ProductCode", info.pay_code);
            obj.Add("OrderAmount", info.rmb);
            obj.Add("Subject", info.product_name);
            obj.Add("RoleName", Singleton<UserModel>.Instance.UserName);
            // Reads the order id RechargeModel holds at this moment, so that order must already
            // exist before this call.
            obj.Add("CpBillNo", Singleton<RechargeModel>.Instance.OrderId);
            obj.Add("Uid", LanvavoSdkContains.PlatUid);
            obj.Add("ServerId", LoginModel.Instance.CurrentServer.serverId.ToString());

            // The recharge id and platform name are joined by "#": recharge id 101 on
            // ANDROID_JINGQI gives "101#ANDROID_JINGQI".
            string extraInfo = info.id + "#" + UpgradeConfig.PlatFormName;
            obj.Add("ExtraInfo", extraInfo);

            string json = MiniJSON.jsonEncode(obj);
            Debug.Log("CreateOrder:json = " + json);
            mAndroidJavaObject.Call("OnPayment", json);

        }
    }

    public override void PayGoodsReach(object[] mess)
    {
        base.PayGoodsReach(mess);
    }

    public override void HideSplash()
    {
        if (mInitSdk)
        {
            mAndroidJavaObject.Call("HideSplash");
        }
        else
        {
            // Without init, the activity is fetched here so the splash can still be hidden;
            // mInitSdk stays false, so the other native calls are still skipped.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            mAndroidJavaObject = jc.GetStatic<AndroidJavaObject>("currentActivity");
            mAndroidJavaObject.Call("HideSplash");
        }
    }
    public override void IOSLog(string mess)
    {
        // On this platform the iOS log hook only writes to the Unity console.
        Debug.Log(mess);
    }
}
