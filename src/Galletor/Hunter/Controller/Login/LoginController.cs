/*
 * Runs the login scene. It shows the login widgets that fit the platform type and login state,
 * wires the buttons, and sends credentials or tourist details through SppController. On the
 * server's reply it either opens nickname creation or stores the user and moves on to the loading
 * screen and the application. The lazily built singleton registers SDKLoginSuccess once in Init;
 * that event moves State to PlatLogined, and every state change rebuilds the visible widgets. A
 * server picker lists servers in pages of ten, and the chosen entry becomes
 * LoginModel.CurrentServer, which every login path reads for its server id.
 */
using System;
using System.Linq;
using UnityEngine;
using LitJson;
using Galletor.Hunter.Controller.Application;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Spp;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Login;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Model.Systemsetting;
using DG.Tweening;
using Galletor.Hunter.Framework.GameTime;
using UnityEngine.Events;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
namespace Galletor.Hunter.Controller.Login {
    public partial class LoginController : BasicSceneController<LoginView>{
        public LoginController() : base() {

        }

        /// <summary>
        /// Shared login model; CurrentServer and ServerIndex are read from it by the login handlers
        /// and the server picker.
        /// </summary>
        private readonly LoginModel mModel = LoginModel.Instance;
        /// <summary>
        /// Login progress as SetupState reads it: UnLogin is set again by LoginPlat before each SDK
        /// login, and PlatLogined is set once SDKLoginSuccess fires.
        /// </summary>
        public enum LoginState {
            UnLogin,
            PlatLogined,
            GameLogined
        }
        private LoginState State = LoginState.UnLogin;
        /// <summary>
        /// Every state change reruns SetupState, so the visible widgets always follow State.
        /// </summary>
        public void SetLoginState(LoginState state) {
            State = state;
            SetupState();
        }
        public bool IsUnLogin() {
            return State == LoginState.UnLogin;
        }
        /// <summary>
        /// Hides every child of SeverPanel first, then switches back on only what the platform and
        /// state need; anything a branch does not enable stays hidden.
        /// </summary>
        private void SetupState() { 
            Action ChildDealTask = ()=>
            {
                for (int i = 0; i < View.SeverPanel.transform.childCount; i++)
                {
                    View.SeverPanel.transform.GetChild(i).gameObject.SetActive(false);
                }
            };
            ChildDealTask();
            switch(LanvavoSdkManager.Instance.GetPlatType())
            {
                case PlatformConfig.PlatFormName.ANDROID_YYB:
                    // The name field is shown but not editable on this platform. Its login button
                    // and logout button appear only in GameLogined; before that, TXLoginBtnRoot
                    // holds the login choices.
                    View.nameInput.interactable = false;
                    if (State == LoginState.UnLogin || State == LoginState.PlatLogined) {
                        View.nameInput.gameObject.SetActive(true);
                        View.ServerListBtn.gameObject.SetActive(true);
                        View.TXLoginBtnRoot.gameObject.SetActive(true);
                    }
                    if (State == LoginState.GameLogined) {
                        View.nameInput.gameObject.SetActive(true);
                        View.ServerListBtn.gameObject.SetActive(true);
                        View.loginBtn.gameObject.SetActive(true);
                        View.logoutBtn.gameObject.SetActive(true);
                    }
                    break;
                case PlatformConfig.PlatFormName.ANDROID_QUICK:
                // These platforms match the branch above but never show TXLoginBtnRoot.
                case PlatformConfig.PlatFormName.IOS_QUICK:
                     View.nameInput.interactable = false;
                    if (State == LoginState.UnLogin || State == LoginState.PlatLogined) {
                        View.nameInput.gameObject.SetActive(true);
                        View.ServerListBtn.gameObject.SetActive(true);
                    }
                    if (State == LoginState.GameLogined) {
                        View.nameInput.gameObject.SetActive(true);
                        View.ServerListBtn.gameObject.SetActive(true);
                        View.loginBtn.gameObject.SetActive(true);
                        View.logoutBtn.gameObject.SetActive(true);
                    }
                    break;
                // All other platforms ignore State and always show name, password, server list and
                // login.
                default:
                  View.nameInput.gameObject.SetActive(true);
                  View.pwdInput.gameObject.SetActive(true);
                  View.ServerListBtn.gameObject.SetActive(true);
                  View.loginBtn.gameObject.SetActive(true);
                  break;
            }
        }

        /// <summary>
        /// Index of the highlighted page in AllServerList. It starts at 0, so page 0 counts as
        /// chosen, and ShowSingleServerList(0) returns at once until another page has been picked.
        /// </summary>
        private int CurrentChoose;
        private static LoginController mInstance = null;

        /// <summary>
        /// Builds the controller on first access and calls Init only then, so the SDK event handler
        /// is registered once for the singleton.
        /// </summary>
        public static LoginController Instance
        {
            get
            {
                if (mInstance == null) {
                    mInstance = new LoginController();
                    mInstance.Init();
                }
                return mInstance;
            }
        }
        public void Init() {
            EventManager.Instance.RegisterEvent(EventKey.SDKLoginSuccessEvent, SDKLoginSuccess, EventManager.Priority.low);
        }
        /// <summary>
        /// Resets to UnLogin before starting the SDK login, so the pre-login layout shows while the
        /// SDK works.
        /// </summary>
        public void LoginPlat() {
            MLogger.Log("Login Plat");
            SetLoginState(LoginState.UnLogin);
            LanvavoSdkManager.Instance.Login();
        }
        /// <summary>
        /// Hides the logout button directly; State is left as it was.
        /// </summary>
        public void LogoutPlat() {
            MLogger.Log("Loginout Plat");
            LanvavoSdkManager.Instance.Logout();
            View.logoutBtn.gameObject.SetActive(false);
        }
        public void YDlogin(string message)
        {
            loginSuccess(message);
        }

        /// <summary>
        /// Acts only when IsJinQiSDK is set; on other setups the message is ignored.
        /// </summary>
        public void loginSuccess(object mess)
        {
            if (MpassportController.Instance().IsJinQiSDK)
            {
                SppController.Instance.LoginPlatJinQiSDK();
            }
        }
        public void LoginEnd(){
            DialogSystem.Instance.ShowNoticeDialog();
		}


        protected override void OnBind(LoginView view)
        {
            base.OnBind(view);
            // Assigning onClick replaces any earlier handler, so rebinding does not stack login
            // calls.
            EventTriggerListener.Get(view.loginBtn.gameObject).onClick = OnLoginBtn;
            // RemoveAllListeners before AddListener keeps these buttons at one handler each when
            // OnBind runs again.
            view.logoutBtn.onClick.RemoveAllListeners();
            view.logoutBtn.onClick.AddListener(LogoutPlat);
            view.ServerListBtn.onClick.RemoveAllListeners();
            view.ServerListBtn.onClick.AddListener(ShowServerList);
            view.transform.Find("ChooseSeverPanel/Image").GetComponent<Button>().onClick.RemoveAllListeners();
            view.transform.Find("ChooseSeverPanel/Image").GetComponent<Button>().onClick.AddListener(CloseChooseServer);
            view.NoticeButton.onClick.AddListener(() => DialogSystem.Instance.ShowNoticeDialog());

            view.QQBtn.onClick.AddListener(LoginWithQQ);
            view.WXBtn.onClick.AddListener(LoginWithWX);
            view.GuestBtn.onClick.AddListener(LoginWithGuest);
            view.FreeLoginButton.onClick.AddListener(OnFreeLoginBtn);
        }

        /// <summary>
        /// LoginWithQQ, LoginWithWX and LoginWithGuest each store loginType 1, 2 or 3 on the
        /// ANDROID_YYB SDK entity, then start the same LoginPlat flow.
        /// </summary>
        void LoginWithWX()
        {
            UnityEngine.Debug.Log("LoginWithWX");
            LanvavoSdkManager.Instance.GetEntitas<LanvavoSdk_ANDROID_YYB>().loginType = 2;
            LoginPlat();
        }
        void LoginWithQQ()
        {
            UnityEngine.Debug.Log("LoginWithQQ");
            LanvavoSdkManager.Instance.GetEntitas<LanvavoSdk_ANDROID_YYB>().loginType = 1;
            LoginPlat();
        }
        void LoginWithGuest()
        {
            UnityEngine.Debug.Log("LoginWithGuest");
            LanvavoSdkManager.Instance.GetEntitas<LanvavoSdk_ANDROID_YYB>().loginType = 3;
            LoginPlat();
        }

        /// <summary>
        /// Stores the current server as the last one used before any request, so it is kept even if
        /// the login fails. SDK setups hand off to requestLogin; otherwise the typed name and
        /// password are saved to the settings model and sent with the current server id.
        /// </summary>
        void OnLoginBtn(GameObject go) {
            MLogger.Log("Step1: 平台登录成功,开始进入游戏");
            SystemSettingModel.Instance.lastServer = LoginModel.Instance.CurrentServer.serverId;
            if (MpassportController.Instance().IsJinQiSDK)
            {
                SppController.Instance.requestLogin();
            }
            else
            {
                SystemSettingModel.Instance.lastId = View.nameInput.text;
                SystemSettingModel.Instance.lastPwd = View.pwdInput.text;
                if (UpgradeConfig.IsDevelopment && View.pwdInput.text.Equals("8888"))
                {
                    SppController.Instance.LoginForce(View.nameInput.text);
                }
                else
                {
                    SppController.Instance.LoginPwd(mModel.CurrentServer.serverId, View.nameInput.text, View.pwdInput.text);
                }
            }
        }
        /// <summary>
        /// Reuses the stored tourist account, creating it only when no tourist id is saved yet.
        /// LoginPwd runs only from the confirm callback of the dialog.
        /// </summary>
        void OnFreeLoginBtn()
        {
            SystemSettingModel.Instance.lastServer = LoginModel.Instance.CurrentServer.serverId;
            if (string.IsNullOrEmpty(SystemSettingModel.Instance.lastTouristId))
            {
                // The id comes from the local millisecond clock, e.g. 1700000000000 gives
                // "tourist1700000000000"; the password is random.
                string tourist = "tourist" + TimeManager.NowLocalMs;
                string pwd = Guid.NewGuid().ToString("N");
                SystemSettingModel.Instance.lastTouristId = tourist;
                SystemSettingModel.Instance.lastTouristPwd = pwd;
                // Writes the new tourist credentials out at once rather than waiting for the
                // application to quit.
                PlayerPrefs.Save();
            }
            Debug.Log("游客账号 = " + SystemSettingModel.Instance.lastTouristId);
            DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getText("system", "touristtips"), Singleton<LanguageSystem>.Instance.getText("dialog", "tip title"), () => {
                SppController.Instance.LoginPwd(mModel.CurrentServer.serverId, SystemSettingModel.Instance.lastTouristId, SystemSettingModel.Instance.lastTouristPwd);
            });
        }

        //加载子服务器列表
        private void ShowSingleServerList(int ChooseServer)
        {
            // Clicking the page that is already chosen does nothing.
            if (ChooseServer == CurrentChoose)
            {
                return;
            }
            if (CurrentChoose >= 0)
            {
                View.AllServerList.transform.GetChild(CurrentChoose).Find("Choose").gameObject.SetActive(false);
            }
            CurrentChoose = ChooseServer;
            View.AllServerList.transform.GetChild(CurrentChoose).Find("Choose").gameObject.SetActive(true);
            // The label shows the page's range padded to three digits; page 2 gives "021" and
            // "030".
            View.SingleServerText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("LoginController", "server", (ChooseServer * 10 + 1).ToString("D3"), (ChooseServer * 10 + 10).ToString("D3"));
            SppIndex ServerIndex = LoginModel.Instance.ServerIndex;
            // Clears the previous page's entries before building the new ones.
            RemoveAllChild(View.SingleServerList);
            // A page covers indices CurrentChoose*10 to CurrentChoose*10+9; on the last page the
            // loop stops at the list end, so with 25 servers page 2 shows indices 20 to 24.
            for (int i = CurrentChoose * 10; i < CurrentChoose * 10 + 10; i++)
            {
                if (i >= ServerIndex.serverList.Length)
                {
                    break;
                }

                GameObject singleIcon = DisplayUtils.CreateUiToParent("GUI/Login/ServerSingel", View.SingleServerList.transform);
                var serverData = ServerIndex.serverList[i];
                // The index kept as the object name is how the click handler finds this server
                // again through int.Parse(go.name).
                singleIcon.name = i.ToString();
                singleIcon.transform.Find("NameText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("LoginController", "name", serverData.serverId, serverData.serverName);
                // Level text appears only for a positive level.
                if (serverData.lv > 0)
                {
                    singleIcon.transform.Find("LevelText").gameObject.SetActive(true);
                    singleIcon.transform.Find("LevelText").GetComponent<Text>().text = string.Format("{0}级", serverData.lv);
                }
                // Status 1, 2 and 3 set the state text and its colour; any other status leaves the
                // prefab's text as it is.
                switch (serverData.status)
                {
                    case 1:
                        singleIcon.transform.Find("StateText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("LoginController", "full");
                        singleIcon.transform.Find("StateText").GetComponent<Text>().color = Color.red;
                        break;
                    case 2:
                        singleIcon.transform.Find("StateText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("LoginController", "new_server");
                        singleIcon.transform.Find("StateText").GetComponent<Text>().color = Color.yellow;
                        break;
                    case 3:
                        singleIcon.transform.Find("StateText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("LoginController", "maintain");
                        singleIcon.transform.Find("StateText").GetComponent<Text>().color = Color.grey;
                        break;
                }

                EventTriggerListener.Get(singleIcon).onClick = (go) =>
                {
                    ChangeServer(ServerIndex.serverList[int.Parse(go.name)].serverId);

                };

            }
        }


        /// <summary>
        /// Looks the server up by id; an unknown id leaves CurrentServer and the picker unchanged.
        /// </summary>
        private void ChangeServer(int serverID)
        {

            SppIndex ServerIndex = LoginModel.Instance.ServerIndex;
            SppServerItem serverItem = ServerIndex.serverList.FirstOrDefault(vo => vo.serverId == serverID);
            if (serverItem != null)
            {
                LoginModel.Instance.CurrentServer = serverItem;
                CloseChooseServer();
            }
        }



        /// <summary>
        /// An isCreate of 1 sends the player to nickname creation; any other value stores the user
        /// before startgame runs and then reports the role login to the analytics and SDK managers.
        /// </summary>
        public void loginSucess(JsonData data) {
            int isCreate = int.Parse(data["isCreate"].ToString());
			if(isCreate == 1){
				showCreateNick();
			}else{
				UserModel.Instance.SetUserVO(data["user"].GetType<UserVO>());
				startgame();
                AnalySDKManager.UserLoginEvent();
                Debug.Log("AnalySDKManager.UserLoginEvent();");
                LanvavoSdkManager.Instance.OnLoginRole();
                Debug.Log(" LanvavoSdkManager.Instance.OnLoginRole();");
            }

            // The chat host and port are stored in both branches, whenever the reply carries
            // serverInfo.
            if (data["serverInfo"] != null)
            {
                int chatport = data["serverInfo"]["chatPort"].GetType<int>();
                string chathost = data["serverInfo"]["chatServer"].GetType<string>();
                Framework.Config.Config.CHATPORT = chatport;
                Framework.Config.Config.CHATHOST = chathost;

            }
        }
        /// <summary>
        /// Posts sex, name, device info and platform to the User.main action. An error shows the
        /// server message through the language table, placed 140 units below centre. Success stores
        /// the user, closes the nickname view through startgame(true) and reports role creation.
        /// </summary>
        public void doCreateNick(string name, int sex) {
            WWWForm dataForm = new WWWForm();
            dataForm.AddField("sex", sex);
            dataForm.AddField("name", name);
            SppModel.Instance.setDeviceInfo(dataForm);
            dataForm.AddField("plat", UpgradeConfig.PlatFormName);
            HTTP.JsonAct("?act=User.main", dataForm, ret => {
                if (ret.IsError) {
                    TopMsgController.Instance.showLangMsg("server", ret.msg, new Vector3(0, -140, 0));
                } else {
                    UserModel.Instance.SetUserVO(ret.data["user"].GetType<UserVO>());
                    startgame(true);

                    MpassportController.Instance().SetGameStatus(GameStatusMode.CreateRoleSuccess, name, ret.Data.ToString());
                    AnalySDKManager.UserRegisterEvent();
                    LanvavoSdkManager.Instance.OnRegisterRole();
                }

            });
        }
        /// <summary>
        /// Order: close the nickname view if asked, close the login scene, show the loading screen,
        /// then initialise the application.
        /// </summary>
        private void startgame(bool closeNickView = false){
			if(closeNickView){
				CreateNickController.Instance.Close();
            }
            Close();
            LoginLoadingController.Instance.Show();
            ApplicationController.Instance.init();
		}
		private void showCreateNick(){
			CreateNickController.Instance.Init();
		}

        /// <summary>
        /// Always takes child 0 and detaches it first. Destroy takes effect later in the frame, so
        /// without SetParent(null) childCount would never fall and the loop would not end.
        /// </summary>
        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                var childTransform = parentGameObject.transform.GetChild(0);
                childTransform.SetParent(null);
                GameObject.Destroy(childTransform.gameObject);
            }
        }





        /// <summary>
        /// Picks four widgets that match the layout for the removal effect: the password field when
        /// IsPlatReady is false, the logout button when it is true. The scene closes and callback
        /// runs only after the effect ends, so callback must not be null.
        /// </summary>
        public void Close(Action callback) {
          
            GameObject[] newSaveAssetData;
            if (!MpassportController.Instance().IsPlatReady)
            {
                newSaveAssetData = new GameObject[4]{
                     View.nameInput.gameObject,
                     View.pwdInput.gameObject,
                     View.ServerListBtn.gameObject,
                     View.loginBtn.gameObject
                };
            }
            else
            {
                newSaveAssetData = new GameObject[4]{
                     View.nameInput.gameObject,
                     View.ServerListBtn.gameObject,
                     View.loginBtn.gameObject,
                     View.logoutBtn.gameObject
                };
            }


            View.ShowRemoveEffect(newSaveAssetData, () =>
            {
                Close();
                callback.Invoke();
            });



        }


        /// <summary>
        /// Event arguments are ignored; a platform login switches the layout to PlatLogined and
        /// then shows the notice dialog.
        /// </summary>
        public void SDKLoginSuccess(object[] mess) {
            SetLoginState(LoginState.PlatLogined);
            LoginEnd();
        }

    }
}
