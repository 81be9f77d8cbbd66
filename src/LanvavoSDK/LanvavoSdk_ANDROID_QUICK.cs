/*
 * Connects the game's SDK interface to the quicksdk library on Android. Init runs base setup,
 * starts QuickSDKBridge and subscribes to the SDK logout and account-switch events. InitSDK only
 * sets mInitSdk. Login, logout, exit, role reports and payment reach quicksdk only after that flag
 * is set and otherwise do nothing. Role and order data are read from the UserModel, LoginModel and
 * RechargeModel singletons at the moment of each call, and an account switch is raised again as a
 * login-success event carrying the new uid.
 */
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Model.User;
using UnityEngine;

namespace LanvavoSDK {
    // 联运单普通接口
    public class LanvavoSdk_ANDROID_QUICK : LanvavoSdkImpl {
        /// <summary>
        /// UNDEFIEND has no initializer, so it holds 0; these codes are public static but not
        /// readonly, so any code can reassign them.
        /// </summary>
        public static int UNDEFIEND;
        public static int ENTER_BBS = 101;
        public static int ENTER_PLATFORM = 102;
        public static int SHOW_TOOLBAR = 103;
        public static int HIDE_TOOLBAR = 104;
        public static int REAL_NAME_REGISTER = 105;
        public static int ANTI_ADDICTION_QUERY = 106;
        public static int SWITCH_ACCOUNT = 107;
        public static int SHARE = 108;

        public static int SPLASH = 120;

        public LanvavoSdk_ANDROID_QUICK() : base() { }

        /// <summary>
        /// base.Init runs before the bridge and the event subscriptions, so base state exists
        /// before any SDK callback can arrive.
        /// </summary>
        public override void Init(PlatformConfig.PlatFormName platForm) {
            base.Init(platForm);
            QuickSDKBridge.Instance.Init();
            EventManager.Instance.RegisterEvent(EventKey.SDKLogoutSuccessEvent, SDKLogoutSuccess, EventManager.Priority.low);//退出登录 - 切换账号
            EventManager.Instance.RegisterEvent(EventKey.SDKSwitchSuccessEvent , SDKSwitchSuccess, EventManager.Priority.low);
        }

        /// <summary>
        /// Does not call base.InitSDK and does no native work; it only sets the flag that gates the
        /// quicksdk calls in this class.
        /// </summary>
        public override void InitSDK()
        {
            mInitSdk = true;
        }
        /// <summary>
        /// Asks the player to restart and quits the game on confirm, with null passed for the
        /// second callback.
        /// </summary>
        public override void SDKInitFail(object[] mess) {
            Debug.LogError("Init失败，重新去初始化");
            string tip = "请重启游戏";
            // If the current dialog is already a ConfirmDialog showing this exact text, it returns
            // early, so repeated failure callbacks do not stack dialogs; any other text still
            // opens a new one.
            if (Galletor.Hunter.Framework.Dialog.DialogSystem.Instance.CurDialog is Galletor.Hunter.View.Dialog.ConfirmDialog) {
                var dialog = Galletor.Hunter.Framework.Dialog.DialogSystem.Instance.CurDialog as Galletor.Hunter.View.Dialog.ConfirmDialog;
                if (dialog.txt_content.text == tip) {
                    return;
                }
            }
            Galletor.Hunter.Framework.Dialog.DialogSystem.Instance.ShowConfirmDialog(tip, () => {
                Galletor.Hunter.Platform.MpassportController.Instance().QuiteGame();
            }, null);
        }
        //登陆
        public override void Login() {
            // Before InitSDK has run, the call does nothing and gives no error or callback.
            if (mInitSdk) {
                quicksdk.QuickSDK.getInstance().login();
            }
        }
        public override void Logout() {
            if (mInitSdk) {
                quicksdk.QuickSDK.getInstance().logout();
            }
        }
        public override bool ExistExitDialog() {
            if (mInitSdk) {
                // The channel is queried twice, once for the log line and once for the returned
                // value.
                Debug.Log("LanvavoSdk_Android ExistExitDialog" + quicksdk.QuickSDK.getInstance().isChannelHasExitDialog());
                return quicksdk.QuickSDK.getInstance().isChannelHasExitDialog();
            }
            else {
                return false;
            }
        }
        public override void OnExit() {
            if (mInitSdk) {
                Debug.Log("LanvavoSdk_Android OnExit");
                quicksdk.QuickSDK.getInstance().exit();
            }
        }

        public override void OnRegisterRole() {
            // In each role hook, base runs first and a fresh snapshot is then sent; registering
            // and logging in both send createRole, and only the update hook sends updateRole.
            base.OnRegisterRole();
            Debug.Log("OnRegisterRole");
            if (mInitSdk) {
                quicksdk.GameRoleInfo _roleinfo = GetGameRoleInfo();
                quicksdk.QuickSDK.getInstance().createRole(_roleinfo); // 角色创建
            }
        }
        public override void OnLoginRole() {
            base.OnLoginRole();
            Debug.Log("OnLoginRole");
            if (mInitSdk) {
                quicksdk.GameRoleInfo _roleinfo = GetGameRoleInfo();
                quicksdk.QuickSDK.getInstance().createRole(_roleinfo); // 角色创建
            }

        }
        public override void OnUpdateRole() {
            base.OnUpdateRole();
            Debug.Log("OnUpdateRole");
            if (mInitSdk) {
                quicksdk.GameRoleInfo _roleinfo = GetGameRoleInfo();
                quicksdk.QuickSDK.getInstance().updateRole(_roleinfo); //角色信息更新			
            }
        }

        /// <summary>
        /// Builds the role snapshot from current singleton state: the balance is Diamond, the role
        /// id is PlatUid and roleCreateTime is the local time when the call is made. The fields the
        /// game does not track are set to string.Empty. A null CurrentServer throws
        /// NullReferenceException here.
        /// </summary>
        private quicksdk.GameRoleInfo GetGameRoleInfo() {
            quicksdk.GameRoleInfo _roleinfo = new quicksdk.GameRoleInfo();
            _roleinfo.gameRoleBalance = UserModel.Instance.Diamond.ToString();
            _roleinfo.gameRoleID = LanvavoSdkContains.PlatUid;
            _roleinfo.gameRoleLevel = UserModel.Instance.Level.ToString();
            _roleinfo.gameRoleName = UserModel.Instance.UserName.ToString();
            _roleinfo.partyName = string.Empty;
            _roleinfo.serverID = LoginModel.Instance.CurrentServer.serverId.ToString();
            _roleinfo.serverName = LoginModel.Instance.CurrentServer.serverName;
            _roleinfo.vipLevel = UserModel.Instance.Viplv.ToString();
            _roleinfo.roleCreateTime = Galletor.Hunter.Framework.GameTime.TimeManager.NowLocal.ToString();
            _roleinfo.gameRoleGender = string.Empty;
            _roleinfo.gameRolePower = string.Empty;
            _roleinfo.partyId = string.Empty;
            _roleinfo.professionId = string.Empty;
            _roleinfo.profession = string.Empty;
            _roleinfo.partyRoleId = string.Empty; ;
            _roleinfo.partyRoleName = string.Empty; ;
            _roleinfo.friendlist = string.Empty;
            return _roleinfo;
        }
        /// <summary>
        /// Carries the same data as GetGameRoleInfo as a Hashtable, plus the two flags. Each key is
        /// added once, because Hashtable.Add throws on a duplicate key.
        /// </summary>
        private System.Collections.Hashtable GetRoleTable(bool isCreatRole, bool isLoginState) {
            System.Collections.Hashtable t = new System.Collections.Hashtable();
            t.Add("isCreatRole", isCreatRole);
            t.Add("isLoginState", isLoginState);
            t.Add("serverID", LoginModel.Instance.CurrentServer.serverId.ToString());
            t.Add("serverName", LoginModel.Instance.CurrentServer.serverName);
            t.Add("gameRoleName", UserModel.Instance.UserName.ToString());
            t.Add("gameRoleID", LanvavoSdkContains.PlatUid);
            t.Add("gameRoleBalance", UserModel.Instance.Diamond.ToString());
            t.Add("vipLevel", UserModel.Instance.Viplv.ToString());
            t.Add("gameRoleLevel", UserModel.Instance.Level.ToString());
            t.Add("partyName", string.Empty);
            t.Add("roleCreateTime", Galletor.Hunter.Framework.GameTime.TimeManager.NowLocal.ToString());
            t.Add("partyId", string.Empty);
            // Sex 1 maps to "男" and any other value maps to "女"; for example, Sex 0 or 2 both give
            // "女".
            t.Add("gameRoleGender", (UserModel.Instance.Sex == 1 ? "男" : "女"));
            t.Add("gameRolePower", "0");
            t.Add("partyRoleId", string.Empty);
            t.Add("partyRoleName", string.Empty);
            t.Add("professionId", UserModel.Instance.Career.ToString());
            var male = LanguageSystem.Instance.getText("button", "sex_male");
            var female = LanguageSystem.Instance.getText("button", "sex_female");
            var barbarian = LanguageSystem.Instance.getText("button", "sex_barbarian");
            // Career 0 gives the sex_male text and 1 gives sex_female; any other value, such as 2
            // or -1, falls through to sex_barbarian.
            t.Add("profession", (UserModel.Instance.Career == 0 ? male : (UserModel.Instance.Career == 1 ? female : barbarian)));
            t.Add("friendlist", "无");
            return t;
        }
        /// <summary>
        /// 支付
        /// </summary>
        public override void OnPayment(Galletor.Hunter.Model.VO.Common.RechargeVO info, System.Action<object> SuccessCallBack = null, System.Action<object> FailCallBack = null, GiftPackageVODetail CurrentGiftPackageVODetail = null) {
            // base.OnPayment runs even when the SDK is not initialized, so the base handling
            // happens while no pay request is sent.
            base.OnPayment(info, SuccessCallBack, FailCallBack, CurrentGiftPackageVODetail);
            if (mInitSdk) {
                quicksdk.OrderInfo info_order = new quicksdk.OrderInfo();
                quicksdk.GameRoleInfo info_role = new quicksdk.GameRoleInfo();

                info_order.goodsID = info.id.ToString();
                info_order.goodsName = info.product_name;
                // double.Parse uses the invariant culture and throws on an empty or non-numeric rmb.
                // For example, "6" becomes 6.0.
                info_order.amount = double.Parse(info.rmb, System.Globalization.CultureInfo.InvariantCulture);
                // count carries the diamond quantity, while amount carries the price in rmb.
                info_order.count = info.diamond;
                // Whatever order id RechargeModel holds at this moment is sent unchanged.
                info_order.cpOrderID = RechargeModel.Instance.OrderId;
                // Packs goods id, platform name and server id as "id#platform#serverId"; for goods
                // id 3 on server 2 this gives "3#<platform name>#2".
                string tKex = info.id + "#" + UpgradeConfig.PlatFormName + "#" + LoginModel.Instance.CurrentServer.serverId.ToString();
                info_order.extrasParams = tKex;


                // Unit price is fixed at 1 whatever amount is charged.
                info_order.price = 1;  //充值道具单价
                info_order.quantifier = string.Empty; //计价单位
                info_order.goodsDesc = string.Empty; //商品描述

                // The role data is built inline instead of through GetGameRoleInfo, so only these
                // nine fields are set and the rest keep GameRoleInfo's initial values.
                info_role.gameRoleBalance = UserModel.Instance.Diamond.ToString();
                info_role.gameRoleID = LanvavoSdkContains.PlatUid;
                info_role.gameRoleLevel = UserModel.Instance.Level.ToString();
                info_role.gameRoleName = UserModel.Instance.UserName.ToString();
                info_role.partyName = string.Empty;
                info_role.serverID = LoginModel.Instance.CurrentServer.serverId.ToString();
                info_role.serverName = LoginModel.Instance.CurrentServer.serverName;
                info_role.vipLevel = UserModel.Instance.Viplv.ToString();
                info_role.roleCreateTime = Galletor.Hunter.Framework.GameTime.TimeManager.NowLocal.ToString();


                quicksdk.QuickSDK.getInstance().pay(info_order, info_role);
            }
        }
        public override void PayGoodsReach(object[] mess) {
            base.PayGoodsReach(mess);
        }

        public override void IOSLog(string mess) {
            Debug.Log(mess);

        }


        public override bool IsNotchScreen() {
            if (mInitSdk) {
            }
            // Returns false in every case.
            return false;
        }

        /// <summary>
        /// These pass-through helpers skip the mInitSdk check and call QuickSDK directly.
        /// </summary>
        public int channelType() {
            return quicksdk.QuickSDK.getInstance().channelType();
        }

        public string userId(string key) {
            return quicksdk.QuickSDK.getInstance().userId();
        }

        public string getConfigValue(string key) {
            return quicksdk.QuickSDK.getInstance().getConfigValue(key);
        }

        public bool isFunctionSupported(quicksdk.FuncType type) {
            return quicksdk.QuickSDK.getInstance().isFunctionSupported(type);
        }

        public void callFunction(quicksdk.FuncType type) {
            quicksdk.QuickSDK.getInstance().callFunction(type);
        }

        private void SDKLogoutSuccess(object[] mess) {
            // After an SDK logout the game goes straight back into platform login through
            // LoginController.
            Galletor.Hunter.Controller.Login.LoginController.Instance.LoginPlat();
        }

        private void SDKSwitchSuccess(object[] mess) {
            // The `as` cast gives null when mess[0] is not a string, and that null uid is passed
            // on. An empty array throws IndexOutOfRangeException.
            var uid = mess[0] as string;
            // Raising the switch again as a login success lets the normal login handlers process
            // the new account.
            EventManager.Instance.TriggerEvent(EventKey.SDKLoginSuccessEvent, uid);
        }

    }
}
