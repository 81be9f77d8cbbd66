/*
 * Starts recharge purchases and follows up on order status. On the default Android channel,
 * CreateOrder hands the product straight to the SDK payment call. On other channels it first asks
 * SppModel to create a server order, stores orderId, sign and callBackUrl from the reply, and then
 * starts SDK payment. GetOrderState polls the stored orderId through one-shot alarms that
 * RegisterAlarm re-arms every three seconds while the order is pending. Polling stops once ten
 * minutes have passed since the latest CreateOrder. OnSinglePaySuccess posts a base64-encoded
 * receipt to the server, skipping a receipt identical to the last one posted.
 */
using UnityEngine;
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Spp;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Controller.TopMsg;
using LitJson;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Controller.HUD;
using Galletor.Framework.Log;
using Galletor.Framework;

namespace Galletor.Hunter.Model.Recharging
{
    public class RechargeModel : Singleton<RechargeModel>, IModel
    {
        private string orderId = string.Empty;
        private string sign = string.Empty;
        private string callBackUrl = string.Empty;
        private int time = 0;
        /// <summary>
        /// 充值回调验签结果
        /// </summary>
        private string postDataStr = string.Empty;
        private int startTime = 0;
        private Alarm alarm;

        public RechargeModel()
        {

        }

        /// <summary>
        /// 订单号
        /// </summary>
        /// <value></value>
        public string OrderId
        {
            get
            {
                return orderId;
            }
        }

        /// <summary>
        /// 签名数据
        /// </summary>
        /// <value></value>
        public string Sign
        {
            get { return sign; }
        }

        /// <summary>
        /// 接受充值回调的url
        /// </summary>
        /// <value></value>
        public string CallBackUrl
        {
            get { return callBackUrl; }
        }

        public void CreateOrder(RechargeVO info, Action<object> SuccessCallBack = null, Action<object> FailCallBack = null, GiftPackageVODetail giftVo = null)
        {
            // Resetting these per order makes the ten-minute polling window in GetOrderState count
            // from this purchase.
            time = 0;
            startTime = TimeManager.NowServer;
            Debug.Log("CreateOrder id = " + info.id);
            if (LanvavoSdkManager.Instance.IsType(PlatformConfig.PlatFormName.ANDROID_DEFAULT))	//渠道特殊处理
                LanvavoSdkManager.Instance.OnPayment(info, SuccessCallBack, FailCallBack,giftVo);
            else
            {
                SppModel.Instance.CreateOrder(info, (ret) =>
                {
                    // A non-zero code shows the server message and returns, so payment never
                    // starts and the previous order's orderId, sign and callBackUrl stay in place.
                    if (ret.code != 0)
                    {
                        TopMsgController.Instance.showMsg(ret.msg);
                        return;
                    }

                    orderId = ret.data["orderId"].GetType<string>();
                    // sign and callBackUrl may be absent from the reply and fall back to empty
                    // strings; orderId is read without such a check.
                    sign = ret.data["sign"] == null ? string.Empty : ret.data["sign"].GetType<string>();
                    callBackUrl = ret.data["callBackUrl"] == null ? string.Empty : ret.data["callBackUrl"].GetType<string>();
                    Debug.Log("CreateOrder:" + orderId);
                    LanvavoSdkManager.Instance.OnPayment(info,SuccessCallBack,FailCallBack,giftVo);
                });
            }
        }

        private void OnSinglePaySuccess(string receipt)
        {
            try
            {
                MLogger.LogError("SingeePay Callback, receipt received");
                byte[] data = System.Text.Encoding.Default.GetBytes(receipt);
                // The receipt's bytes are base64-encoded and compared with the last posted value,
                // so a repeated callback carrying the same receipt sends no second request.
                if (postDataStr != Convert.ToBase64String(data))
                {
                    postDataStr = Convert.ToBase64String(data);
                    WWWForm post = new WWWForm();
                    post.AddField("receipt", postDataStr);
                    MLogger.LogError("SingeePay Callback, request : ?act=User.payIOS");
                    // On a successful reply the player sees the recharge-success confirm dialog.
                    HTTP.JsonAct("?act=User.payIOS", post, (retjd) =>
                    {
						DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("RechargeModel", "czcg"));
                    }, true, false);
                }
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// 由于服务器的回调可能不是在app里的回调之前，
        /// 所以为了保证玩家每次充值都可以看到充值成功，就使用定时器自动请求订单状态
        /// </summary>
        private void RegisterAlarm()
        {
            //每隔3秒  访问接口， 停止
            if (alarm != null)
            {
                // Removing any pending alarm first keeps at most one status poll scheduled.
                TimeManager.Instance.UnRegisterAlarm(alarm);
            }
            // The alarm time is in milliseconds: server time 1000 s schedules the poll at (1000 +
            // 3) * 1000 = 1003000.
            alarm = new Alarm((TimeManager.NowServer + 3) * 1000L, GetOrderState);
            TimeManager.Instance.RegisterAlarm(alarm);
        }

        /// <summary>
        /// 请求订单状态
        /// </summary>
        private void GetOrderState()
        {
            time++;
            // Once more than 600 seconds have passed, e.g. startTime 1000 and now 1601, the method
            // returns without polling or re-arming, which ends the cycle.
            if (TimeManager.NowServer - startTime > (60 * 10))
                return;
            SppModel.Instance.GetOrder(orderId, (ret) =>
            {
                // Status 0 (pending) re-arms a poll three seconds out. Status 1 moves
                // FirstGiftStatue from 0 to 2, shows success and refreshes user info. Statuses 2
                // and 3 show their dialogs. Statuses other than 0 schedule no further poll.
                switch ((int)ret.data["status"])
                {
                    case 0:
                        RegisterAlarm();
                        break;
                    case 1:
                        if (HUDController.Instance.FirstGiftStatue == 0)
                            HUDController.Instance.FirstGiftStatue = 2;
						DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("RechargeModel", "czcg"));
                        Singleton<UserModel>.Instance.RequestUserInfo();
                        break;
                    case 2:
						DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("RechargeModel", "czsb"));
                        break;
                    case 3:
						DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("RechargeModel", "ddwc"));
                        break;
                }
            });
        }
    }
}
