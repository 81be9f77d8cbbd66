using System;
using System.Collections;
using UnityEngine;
using LitJson;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Model.Spp;
using Galletor.Hunter.Model.VO.Common;

/// <summary>
/// The YYB channel (YSDK): sign-in with QQ, WeChat or as a guest, the player's platform profile,
/// and payment from the YSDK account, which the server confirms before the goods are given.
/// </summary>
public class LanvavoSdk_ANDROID_YYB : LanvavoSdkImpl
{
    /// <summary>
    /// The platform profile the SDK sends after sign-in.
    /// </summary>
    public class PersonInfo
    {
        public string nickName;
        public string pictureLarge;
    }

    /// <summary>
    /// 1 = QQ, 2 = WeChat, 3 = guest; the login buttons set it before Login.
    /// </summary>
    public int loginType;

    /// <summary>
    /// Null until the SDK has sent the profile, and again after a logout.
    /// </summary>
    public PersonInfo mPersonInfo;

    /// <summary>
    /// The recharge being paid, from OnPayment until the SDK answers.
    /// </summary>
    private RechargeVO mPayingInfo;

    public override void Init(PlatformConfig.PlatFormName platForm)
    {
        base.Init(platForm);
        EventManager.Instance.RegisterEvent(EventKey.SDKGetPersonInfoEvent, SDKGetPersonInfo);
    }

    public override void Login()
    {
        // Native calls need InitSDK to have run first; before that they are ignored.
        if (mInitSdk)
        {
            mAndroidJavaObject.Call("Login", loginType);
        }
    }

    public override void Logout()
    {
        mPersonInfo = null;
        if (mInitSdk)
        {
            mAndroidJavaObject.Call("Logout");
        }
    }

    public override void OnPayment(RechargeVO info, Action<object> SuccessCallBack = null, Action<object> FailCallBack = null, GiftPackageVODetail CurrentGiftPackageVODetail = null)
    {
        base.OnPayment(info, SuccessCallBack, FailCallBack, CurrentGiftPackageVODetail);
        if (mInitSdk)
        {
            mPayingInfo = info;
            Hashtable obj = new Hashtable();
            obj.Add("ProductCode", info.pay_code);
            obj.Add("OrderAmount", info.rmb);
            obj.Add("Subject", info.product_name);
            obj.Add("CpBillNo", RechargeModel.Instance.OrderId);
            obj.Add("ServerId", LoginModel.Instance.CurrentServer.serverId.ToString());
            obj.Add("ExtraInfo", info.id + "#" + UpgradeConfig.PlatFormName);
            mAndroidJavaObject.Call("OnPayment", MiniJSON.jsonEncode(obj));
        }
    }

    /// <summary>
    /// The SDK has taken the payment from the account: the server confirms the recharge, and only
    /// then do the goods arrive.
    /// </summary>
    public override void SDKPaySuccess(object[] mess)
    {
        base.SDKPaySuccess(mess);
        if (mPayingInfo == null)
        {
            return;
        }
        RechargeVO info = mPayingInfo;
        mPayingInfo = null;
        WWWForm form = new WWWForm();
        form.AddField("orderId", RechargeModel.Instance.OrderId);
        form.AddField("rechargeId", info.id);
        SppModel.Instance.SDKPaySuccess(form, OnServerPayAnswer(info));
    }

    public override void IOSLog(string mess)
    {
        Debug.Log(mess);
    }

    /// <summary>
    /// The first argument is the profile as JSON.
    /// </summary>
    private void SDKGetPersonInfo(object[] mess)
    {
        mPersonInfo = JsonMapper.ToObject<PersonInfo>(mess[0] as string);
    }
}
