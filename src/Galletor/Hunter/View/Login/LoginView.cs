/*
 * Drives the login screen. Awake subscribes to the platform-login-success event and to the model's
 * current-server changes, localizes the labels, starts the login music and picks one of three
 * input layouts from the SDK state. update() redraws the server label and panel whenever the
 * current server changes. OnShow starts the SDK once per run and resets the login state to
 * UnLogin. OnPlatLoginServiceSuccess fills in the user name and marks the state GameLogined.
 * OnDestroy removes both subscriptions made in Awake.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Login
{
    [RequirePrefab("GUI/Login/LoginView")]
    public class LoginView : SceneBase
    {
        public UnityEngine.UI.InputField nameInput;
        public UnityEngine.UI.InputField pwdInput;
        public UnityEngine.UI.Button loginBtn;
        public UnityEngine.UI.Button FreeLoginButton;
        public UnityEngine.UI.Text FreeLoginButtonText;
        public UnityEngine.UI.Button ServerListBtn;
        public UnityEngine.UI.Button logoutBtn;
        public UnityEngine.UI.Text serverText;
        public UnityEngine.UI.RawImage LogoImage;
        public UnityEngine.UI.Button QQBtn;
        public UnityEngine.UI.Button WXBtn;
        public UnityEngine.UI.Button GuestBtn;
        readonly LoginModel mModel = LoginModel.Instance;
        public GameObject TXLoginBtnRoot;
        public GameObject AllServerList;
        public GameObject SingleServerList;
        public UnityEngine.UI.Text SingleServerText;
        public UnityEngine.UI.Button LastLoginServer;
        public UnityEngine.UI.Text VersionText;
        public UnityEngine.UI.Text BuildTimeText;
        public UnityEngine.UI.Button NoticeButton;
        public GameObject SeverPanel;
        public GameObject EditionNum;

        protected override void Awake()
        {
            base.Awake();
            // The handler is registered at low priority and removed again in OnDestroy, so a
            // destroyed view leaves no handler behind.
            EventManager.Instance.RegisterEvent(EventKey.OnPlatLoginServiceSuccessEvent, OnPlatLoginServiceSuccess, EventManager.Priority.low);
            mDefaultSelectable = loginBtn;
            // The view subscribes and then calls update once, so the server label is correct
            // before any change event arrives.
            mModel.CurrentServerChanged += update;
            update();
            // The version is shown with a "V. " prefix; an AppVersion of 1.2.3 reads "V. 1.2.3".
            this.VersionText.text = string.Format("V. {0}", UpgradeConfig.AppVersion);
            AudioClip clip = ResourcesUtil.Load("Sounds/BGM/login") as AudioClip;
            AudioSystem.Instance.PlayBGM(clip);

            DG.Tweening.DOTween.Init();

            SetBtns();

            // These labels are found by child name. Renaming "Label" or "Placeholder" in the
            // prefab makes Find return null, and the GetComponent call then throws.
            nameInput.transform.Find("Label").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Login", "Id");
            pwdInput.transform.Find("Label").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Login", "Pwd");
            nameInput.transform.Find("Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Login", "changeId");


            //选服界面文字
            CachedTransform.Find("ChooseSeverPanel/TopName/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Login", "serverListTitle");
            CachedTransform.Find("ChooseSeverPanel/Left/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Login", "allServer");
            LastLoginServer.transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Login", "lastLogin");
            ServerListBtn.transform.Find("TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Login", "serverTips");
            CachedTransform.Find("Panel/LogoutButton/Image").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("button", "qiehuanzhanghao");
            FreeLoginButtonText.text = Singleton<LanguageSystem>.Instance.getText("button", "youkedenglu");
        }


        protected override void OnShow()
        {
            Debug.Log("login onshow");
            base.OnShow();
            // FirstShow is static, so InitSDK runs only on the first show in the process, even
            // when LoginView is destroyed and created again.
            if (!FirstShow)
            {
                FirstShow = true;
                M6Main.Instance.InitSDK();
            }
            AnalySDKManager.TrackEventOnceTime(AnalySdkKey.UserState, AnalySdkValue.UserState_Login);
            // Every show, not just the first, puts the controller back into the UnLogin state.
            LoginController.Instance.SetLoginState(LoginController.LoginState.UnLogin);
        }

        /// <summary>
        /// The JinQi SDK check comes before the platform-ready check. Only the path where the
        /// platform isn't ready pre-fills the saved id and password from SystemSettingModel.
        /// </summary>
        void SetBtns()
        {
            if (MpassportController.Instance().IsJinQiSDK)
            {
                SetJingQiView();
            }
            else if (!MpassportController.Instance().IsPlatReady)
            {
                nameInput.text = SystemSettingModel.Instance.lastId;
                pwdInput.text = SystemSettingModel.Instance.lastPwd;
                SetNoPlatView();
            }
            else
            {
                SetPlatView();
            }
        }


        /// <summary>
        /// With the platform ready, the account comes from the platform. The name field is
        /// read-only, the password field is hidden and the switch-account button is shown.
        /// </summary>
        public void SetPlatView()
        {
            logoutBtn.gameObject.SetActive(true);
            pwdInput.gameObject.SetActive(false);
            nameInput.interactable = false;
        }

        /// <summary>
        /// Only the name text and its placeholder are cleared. Visibility and interactability stay
        /// as they already were.
        /// </summary>
        public void SetJingQiView()
        {
            nameInput.text = string.Empty;
            nameInput.placeholder.GetComponent<Text>().text = string.Empty;
        }

        /// <summary>
        /// This is the reverse of SetPlatView: the password field is shown, the name is editable
        /// and the switch-account button is hidden.
        /// </summary>
        public void SetNoPlatView()
        {
            logoutBtn.gameObject.SetActive(false);
            pwdInput.gameObject.SetActive(true);
            nameInput.interactable = true;

        }

        void update()
        {
            // With no current server, the label shows the network error text and the panel moves
            // to x 10000 at y -309, off screen.
            if (mModel.CurrentServer == null)
            {
                serverText.text = Singleton<LanguageSystem>.Instance.getText("system", "net_io_error");
                SeverPanel.transform.localPosition = new Vector3(10000, -309, 0);
            }
            else
            {
                // When EditionNumber is set, the edition marker is shown and the panel is scaled
                // to 0.9 and raised to y -120. Otherwise the marker is hidden and the panel sits
                // at y -309.
                if (UpgradeConfig.EditionNumber == true)
                {
                    EditionNum.SetActive(true);
                    SeverPanel.transform.localScale = Vector3.one * 0.9f;
                    SeverPanel.transform.localPosition = new Vector3(0, -120, 0);
                }
                else
                {
                    EditionNum.SetActive(false);
                    SeverPanel.transform.localPosition = new Vector3(0, -309, 0);
                }
                SppServerItem info = mModel.CurrentServer;
                // The label text comes from a localized template that is filled with the server id
                // and the server name.
                serverText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("LoginController", "name", new object[] { info.serverId, info.serverName });
                CachedTransform.Find("Panel/Button/Image").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("button", "jinruyouxi");
            }
        }

        /// <summary>
        /// The event arguments are ignored. The user name is read from LoginModel.Puinfo instead.
        /// </summary>
        private void OnPlatLoginServiceSuccess(object[] mess)
        {
            nameInput.text = LoginModel.Instance.Puinfo.userName;
            LoginController.Instance.SetLoginState(LoginController.LoginState.GameLogined);
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
            mModel.CurrentServerChanged -= update;
            EventManager.Instance.RemoveListening(EventKey.OnPlatLoginServiceSuccessEvent, OnPlatLoginServiceSuccess);
        }

        protected override void OnDisable()
        {
            Debug.Log("login OnDisable");
            base.OnDisable();
        }

        static bool FirstShow;
    }
}
