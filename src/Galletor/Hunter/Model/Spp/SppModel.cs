/*
 * Builds form posts for the game's web service (index, login, server list, order and payment
 * calls) and funnels every one through json, which sends it to SppRootConfig.SPPURLROOT plus an
 * "?act=" route. json shows a loading view, parses the reply off the main thread into an
 * SppResponse, then calls the callback and closes the loading view back on the main thread.
 * Failures never reach the caller as exceptions; they come back as a response with a nonzero code.
 * Most calls share the game name, language, version and platform values read from UpgradeConfig,
 * and the login and stat calls add device fields through setDeviceInfo.
 */
using System;

using UnityEngine;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Util;
using LitJson;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Upgrade;

namespace Galletor.Hunter.Model.Spp
{
    class SppModel
    {
        private static readonly SppModel mInstance = new SppModel();

        public SppModel()
        {
        }

        public static SppModel Instance
        {
            get { return mInstance; }
        }

        /**获取首页*/
        public void getIndex(Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("gamename", UpgradeConfig.GameName);
            form.AddField("pvc", UpgradeConfig.AppVersion);
            form.AddField("plat", UpgradeConfig.PlatFormName);
            // Posts to the same route as getServerList, but with only game name, version and
            // platform and no device fields.
            json("?act=Index.main", form, callback);
        }

        /**登录*/
        public void login(int serverId, string username, string pwd, Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();

            form.AddField("gamename", UpgradeConfig.GameName);
            form.AddField("lang", UpgradeConfig.Lan);
            form.AddField("ServerId", serverId);
            // Device fields sit between the server id and the credentials; WWWForm keeps fields in
            // the order they are added.
            setDeviceInfo(form);
            form.AddField("pname", username);
            form.AddField("password", pwd);
            form.AddField("pvc", UpgradeConfig.AppVersion);
            json("?act=Index.login", form, callback);
        }

        public void LoginForce(string puid, Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();

            form.AddField("puid", puid);
            json("?act=Index.loginByPuid", form, callback);
        }

        /**平台登录*/
        public void loginPlat(Action<SppResponse> callback)
        {
            MLogger.Log("Step2.1: 调用SppModel.loginPlat,准备数据 向服务器验证");


            WWWForm form = new WWWForm();

            form.AddField("gamename", UpgradeConfig.GameName);
            form.AddField("lang", UpgradeConfig.Lan);
            setDeviceInfo(form);
            String platform = UpgradeConfig.PlatFormName;
            form.AddField("plat", platform);
            MLogger.Log("Step2.2: form表单数据: " + form.data);

            // The form goes to MpassportController.LoginPlat before "pvc" is added, so the Step2.2
            // log shows the form without anything that call or the version adds.
            MpassportController.Instance().LoginPlat(form);

            form.AddField("pvc", UpgradeConfig.AppVersion);
            MLogger.Log("Step2.3: form表单数据 准备发送: " + form.data);
            json("?act=Index.loginByPlatUid", form, callback);
        }

        public void LoginJinQiSdkStat(Action<SppResponse> callback)
        {
            // The log labels repeat those of loginPlat, so both paths read alike in the logs; this
            // one posts to the same loginByPlatUid route.
            MLogger.Log("Step2.1: 调用SppModel.loginPlat,准备数据 向服务器验证");

            WWWForm form = new WWWForm();

            form.AddField("gamename", UpgradeConfig.GameName);
            form.AddField("lang", UpgradeConfig.Lan);
            setDeviceInfo(form);
            String platform = UpgradeConfig.PlatFormName;
            form.AddField("plat", platform);
            MLogger.Log("Step2.2: form表单数据: " + form.data);

            form.AddField("platUid", LanvavoSdkContains.PlatUid);
            form.AddField("pvc", UpgradeConfig.AppVersion);
            form.AddField("token", LanvavoSdkContains.Token);
            form.AddField("platUserName", LanvavoSdkContains.UserName);
            // Passed by ref, so LoginStatControl may add to the form or swap it for another; the
            // logged and sent form is whatever comes back.
            LanvavoSdkManager.Instance.LoginStatControl(ref form);

            MLogger.Log("Step2.3: form表单数据 准备发送: " + form.data);
            json("?act=Index.loginByPlatUid", form, callback);
        }

        /// <summary>
        /// Adds fields to the caller's form rather than a copy, so the caller's form carries the
        /// extra fields after this call. Needs a current server in LoginModel and a user id in
        /// UserModel.
        /// </summary>
        public void SDKPaySuccess(WWWForm form, Action<SppResponse> callback)
        {
            form.AddField("plat", UpgradeConfig.PlatFormName);
            form.AddField("platUid", LanvavoSdkContains.PlatUid);
            form.AddField("uid", Framework.Common.Singleton<UserModel>.Instance.Uid);
            form.AddField("serverId", LoginModel.Instance.CurrentServer.serverId);
            Debug.Log("SDKPaySuccess"+ form.ToString());
            json("?act=Pay.ysdkRecharge", form, callback);
        }
        public void LoginAnySdkStat(Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();
            // The Puinfo fields go in first, ahead of the shared game fields.
            LoginModel.Instance.Puinfo.addToForm(form);
            form.AddField("gamename", UpgradeConfig.GameName);
            form.AddField("pvc", UpgradeConfig.AppVersion);
            form.AddField("plat", UpgradeConfig.PlatFormName);
            setDeviceInfo(form);
            json("?act=Index.stat", form, callback);
        }

        /**服务器列表*/
        public void getServerList(Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();

            form.AddField("gamename", UpgradeConfig.GameName);
            form.AddField("lang", UpgradeConfig.Lan);
            // The zero puid and ptime and the empty sign are sent as fixed values with no signing,
            // and the call goes to the same Index.main route as getIndex.
            form.AddField("puid", 0);
            form.AddField("ptime", 0);
            form.AddField("sign", string.Empty);
            
            setDeviceInfo(form);
            json("?act=Index.main", form, callback);
        }


        /******************************充值相关***************************/
        /**生成订单*/
        public void CreateOrder(RechargeVO goods, Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("uid", Framework.Common.Singleton<UserModel>.Instance.Uid);
            form.AddField("diamond", goods.diamond);
            form.AddField("id", goods.id);
            form.AddField("serverId", LoginModel.Instance.CurrentServer.serverId);
            form.AddField("plat", UpgradeConfig.PlatFormName);
            json("?act=Pay.createOrder", form, callback);

            return;
        }
        public void Payment(RechargeVO goods, Action<SppResponse> mPaymentCallBack)
        {
            // Only creates the order. The reply goes to a callback that ignores it, and
            // mPaymentCallBack is not called.
            CreateOrder(goods, (ret) =>
              {
                  return;
              });
        }

        public void GetOrder(String orderId, Action<SppResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("orderId", orderId);
            json("?act=Pay.getOrder", form, callback);
        }

        public void ApplePay(WWWForm orderForm,Action<SppResponse> callback)
        {
            //on ->IOS 充值成功返回（用户不一定支付） 请求服务器更改充值状态 on-> 安卓充值成功返回（用户不一定支付） 请求服务器更改充值状态
            json("?act=Pay.pay", orderForm, callback);
        }
        public void TenCentPayBanlance(WWWForm orderForm, Action<SppResponse> callback)
        {
            MLogger.Log("SppModel, TenCentPayBanlance");
            json("?act=Pay.payBanlance", orderForm, callback);
        }
        public void GooglePay(WWWForm orderForm, Action<SppResponse> callback)
        {
            MLogger.Log("SppModel, GooglePay");
            json("?act=Pay.HWSDK", orderForm, callback);
        }
        /**发送请求*/
        private void json(string url, WWWForm form, Action<SppResponse> call)
        {
            // Each request shows the loading view under this key, and the main-thread block below
            // closes it after the callback runs.
            LoadingViewController.Instance.Show("SppModel_Loading");
            HTTP.Instance.Request(SppRootConfig.SPPURLROOT + url, form, (string t, string e) =>
            {
                // Parsing runs through Loom.RunAsync, away from the main thread; callers get their
                // result only through the main-thread queue below.
                Loom.RunAsync(() =>
                {
                    SppResponse ret;
                    if (M6Main.Instance.mShowCombatLog)
                    {
                        Debug.Log("Get Message Back = " + t);
                    }
                    if (e == null)
                    {
                        try
                        {
                            // A body that parses to null, such as an empty body, gives code 1 with
                            // a message that tells an empty HTTP result apart from a null parse.
                            ret = LitJson.JsonMapper.ToObject<SppResponse>(t);
                            if (ret == null)
                            {
                                ret = new SppResponse();
                                ret.code = 1;

                                // HTTP返回的结果为空的时候
                                if (string.IsNullOrEmpty(t)) {

                                    ret.msg = "IsNullOrEmpty http result";
                                } else {

                                    ret.msg = "ret is null";
                                }
                                
                            }
                        }
                        catch (JsonException err)
                        {
                            ret = new SppResponse();
                            ret.code = 1;
                            ret.msg = err.Message;
                            ret.data = null;
                        }

                    }
                    else
                    {
                        // A transport error string from HTTP becomes msg with code 1, and data
                        // stays unset.
                        ret = new SppResponse();
                        ret.code = 1;
                        ret.msg = e;
                    }
                    // The callback runs before the loading view closes, and a null callback still
                    // closes it.
                    Loom.QueueOnMainThread(() =>
                    {
                        if (call != null)
                        {
                            call(ret);
                        }
                        LoadingViewController.Instance.close("SppModel_Loading");
                    });
                });
            });
        }


        public void setDeviceInfo(WWWForm form)
        {
            form.AddField("mac", Utils.getMac());
            form.AddField("imei", Utils.getImei());
            // idfa is always sent empty; only mac, imei and Udid come from Utils.
            form.AddField("idfa", string.Empty);
            form.AddField("Udid", Utils.getUUID());
        }
    }

    /// <summary>
    /// Reply envelope for every SppModel call. LitJson fills the public fields by name from the
    /// JSON keys, and data keeps the raw payload for typed reading later.
    /// </summary>
    public class SppResponse
    {
        public int code;
        public string msg;
        public JsonData data;

        public SppResponse()
        {

        }

        public bool isError()
        {
            // Any nonzero code is an error, which includes the code 1 responses json builds for
            // local failures.
            return code != 0;
        }

        public T get<T>()
        {
            return data.GetType<T>();
        }

        public override string ToString()
        {
           // A null data prints as an empty slot instead of being serialised.
           return string.Format("code: {0}, msg: {1}, data: {2}", code, msg, data != null ? data.ToJson() : null);
        }
    }

}
