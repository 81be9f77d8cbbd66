using System;
using UnityEngine;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.Common;

/// <summary>
/// The Android build with no channel: the player logs in with name and password, and there is
/// no store to pay in.
/// </summary>
public class LanvavoSdk_Default : LanvavoSdkImpl
{
    /// <summary>
    /// No channel SDK is there to start.
    /// </summary>
    public override void InitSDK()
    {
        Debug.Log("PlatForm" + PlatForm.ToString() + ": no channel SDK");
        mInitSdk = true;
    }

    /// <summary>
    /// Without a store the payment answers unpaid at once.
    /// </summary>
    public override void OnPayment(RechargeVO info, Action<object> SuccessCallBack = null, Action<object> FailCallBack = null, GiftPackageVODetail CurrentGiftPackageVODetail = null)
    {
        base.OnPayment(info, SuccessCallBack, FailCallBack, CurrentGiftPackageVODetail);
        Debug.Log("LanvavoSdk_Default OnPayment id = " + info.id + ": no store, unpaid");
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
