/*
 * Implements IMpassport for the ANDROID_456 platform around one Android456 SDK object, which every
 * Get...VO method returns. LoginSuccess must run first: it stores the SDK's login JSON in
 * loginDict, and LoginPlat and GetRechargeVO parse it again. LoginPlat copies the login fields
 * into the form. GetRechargeVO sets the payment parameters from the server order and the product.
 * The payment, status, quit and anti-addiction hooks are empty.
 */
using System.Collections.Generic;
using allSdk;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform.VO;
using LitJson;
using UnityEngine;

namespace Galletor.Hunter.Platform.Branch
{
    public class Plat_ANDROID_456 : IMpassport
    {

        #region Public Properties
        public PlatFormMode PlatFormID
        {
            get { return PlatFormMode.ANDROID_456; }
        }

        public PlatformNameEnum PlatFormName
        {
            get { return PlatformNameEnum.host456; }
        }

        public UserManagerMode UserManageStatus
        {
            get { return UserManagerMode.UserCenter; }
        }

        /// <summary>
        /// Set only by LoginSuccess. It is null before that call, so LoginPlat and GetRechargeVO
        /// would throw if called first.
        /// </summary>
        Dictionary<string, string> loginDict;

        Android456 plat = new Android456();

        #endregion

        public IPlatform GetInitSDKVO()
        {
            // Only this getter configures the shared SDK object; the other getters return it
            // unchanged.
            plat.setInitParameter(0, "APP_KEY_PLACEHOLDER");
            return plat;
        }

        public IPlatform GetLoginVO()
        {
            return plat;
        }

        public string LoginSuccess(string message)
        {
            // Each call replaces the map. Each key is a JSON field name and each value the form
            // field name, which are identical here. "message" holds the raw JSON and is skipped
            // when the form is filled.
            loginDict = new Dictionary<string, string>();
            loginDict.Add("userId", "userId");
            loginDict.Add("userName", "userName");
            loginDict.Add("loginTm", "loginTm");
            loginDict.Add("sign", "sign");
            loginDict.Add("message", message);

            JsonData data = JsonParse.decode(loginDict["message"]);

            return "456用户" + data["userName"];
        }

        public void LoginPlat(WWWForm form)
        {
            JsonData data = JsonParse.decode(loginDict["message"]);
            // For each key except "message", posts that JSON value under the mapped form name; for
            // example, JSON userId is sent as form field userId.
            foreach (string key in loginDict.Keys)
            {
                if (!key.Equals("message"))
                {
                    form.AddField(loginDict[key], data[key].GetType<string>());
                }
            }
        }
        public void PayPlat(WWWForm form, RechargeVO goods)
        {
        }

        public IPlatform GetUserCenterVO()
        {
            return plat;
        }

        public IPlatform GetLogoutVO()
        {
            return plat;
        }

        public bool needGetServerOrder
        {
            get { return true; }
        }

        public bool UseMuhePP { get { return false; } }

        public string getOrderPath
        {
            get
            {
                return null;
            }
        }

        public IPlatform GetRechargeVO(RechargeVO goods, JsonData orderData = null)
        {
            // orderData defaults to null but is indexed immediately, so callers must pass the
            // server order.
            string orderId = orderData["orderId"].GetType<string>();

            JsonData data = JsonParse.decode(loginDict["message"]);
            // Joins server id, uid, product id and game name with commas. Example: server 3, uid
            // 500 and product 12 give "3,500,12," followed by the game name.
            string passBack = LoginModel.Instance.CurrentServer.serverId + "," + UserModel.Instance.Uid + "," + goods.id + "," + UpgradeConfig.GameName;
            // rmb is sent both as text and multiplied by 100, so rmb "6" sends "6" and "600". The
            // product label is the diamond count followed by the localized diamond word.
            plat.setPayParameter(orderId, goods.diamond + LanguageSystem.Instance.getText("common", "diamond"), goods.id.ToString(), goods.rmb.ToString(), (int.Parse(goods.rmb) * 100).ToString(), passBack);

            return plat;
        }

        public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null)
        {
        }

        public string GetPayListPath
        {
            get
            {
                return string.Empty;
            }
        }


        public bool useDefaultQuit { get { return true; } }
        public void QuiteAction()
        {
        }
        public void HomeInputAction() { }
        public void freeCashAction() { }
        public bool ViewFreeCash { get { return false; } }

        public void CheckWallow() { }

        public void ShowWallowAuthentication() { }
    }
}
