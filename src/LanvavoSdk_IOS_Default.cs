using System;
using UnityEngine;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Model.Spp;
using Galletor.Hunter.Model.VO.Common;

/// <summary>
/// The App Store build: the player logs in with name and password and pays in the App Store. The
/// store answers through LanvavoSdkContains (ProvideContent, IOSPayFail), and a paid receipt is
/// checked by the server before the goods are given.
/// </summary>
public class LanvavoSdk_IOS_Default : LanvavoSdkImpl
{
    /// <summary>
    /// The recharge being paid, from OnPayment until the store answers.
    /// </summary>
    private RechargeVO mPayingInfo;

    public override void Init(PlatformConfig.PlatFormName platForm)
    {
        base.Init(platForm);
        EventManager.Instance.RegisterEvent(EventKey.AppStorePaySuccessEvent, AppStorePaySuccess);
        EventManager.Instance.RegisterEvent(EventKey.AppStorePayFailEvent, AppStorePayFail);
    }

    /// <summary>
    /// The store needs no start.
    /// </summary>
    public override void InitSDK()
    {
        IOSLog("PlatForm" + PlatForm.ToString() + ": App Store");
        mInitSdk = true;
    }

    public override void OnPayment(RechargeVO info, Action<object> SuccessCallBack = null, Action<object> FailCallBack = null, GiftPackageVODetail CurrentGiftPackageVODetail = null)
    {
        base.OnPayment(info, SuccessCallBack, FailCallBack, CurrentGiftPackageVODetail);
        mPayingInfo = info;
        IOSLog("OnPayment productid_ios = " + info.productid_ios + " orderId = " + Singleton<RechargeModel>.Instance.OrderId);
        IAPInterface.BuyProduct(info.productid_ios);
    }

    /// <summary>
    /// The first argument is the store's receipt.
    /// </summary>
    private void AppStorePaySuccess(object[] mess)
    {
        if (mPayingInfo == null)
        {
            return;
        }
        RechargeVO info = mPayingInfo;
        mPayingInfo = null;
        WWWForm form = new WWWForm();
        form.AddField("orderId", Singleton<RechargeModel>.Instance.OrderId);
        form.AddField("receipt", mess[0] as string);
        SppModel.Instance.ApplePay(form, OnServerPayAnswer(info));
    }

    private void AppStorePayFail(object[] mess)
    {
        if (mPayingInfo == null)
        {
            return;
        }
        RechargeVO info = mPayingInfo;
        mPayingInfo = null;
        TopMsgController.Instance.showMsg(Singleton<LanguageSystem>.Instance.getText("RechargeModel", "czsb"));
        if (FailCallBack != null)
        {
            FailCallBack(info);
        }
    }

    public override void IOSLog(string mess)
    {
        Debug.Log(mess);
    }
}
