/*
 * Runs the entry-to-game update check and, once data is updated, hands control on to application
 * setup or game entry. check sets a reentry guard, points the resource CDN at the HTTP root and
 * sets the update mode, then starts the data load through DataUpdateUtil. dataUpdateSuccess then
 * goes to ApplicationController.initConfig. closeUpgrade closes the login loading view, shows the
 * HUD, clears the guard and starts the user, bag and controller setup. It also holds the
 * review-version and update-version values.
 */
using UnityEngine.SceneManagement;
using Galletor.Hunter.Controller.Application;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Spp;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Upgrade.VO;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Upgrade.Utils;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Framework.Audio;

namespace Galletor.Hunter.Model.Upgrade
{
    class UpgradeModel
    {
        private static readonly UpgradeModel mInstance = new UpgradeModel();
        //更新：每次启动都走一遍升级流程   
        private bool isChecking = false;
        private bool _isGuiding=false;
        private bool _isProgress = false;

        private LocalVersionVO _localVersionVO;
        private string _currentVersion;

        public UpgradeModel()
        {

        }

        public void clean()
        {
            isChecking = false;
        }

        public void dataUpdateSuccess()
        {
            endUpdate(true);
        }

        private void endUpdate(bool needUpdate)
        {
            // Because dataUpdateSuccess always passes true, that path always reaches initConfig;
            // only endUpdate(false) with _isProgress set reaches closeUpgrade.
            if (needUpdate ||!_isProgress)
            {
                Singleton<ApplicationController>.Instance.initConfig();
            }
            else
            {
                closeUpgrade();
            }
        }

        public void closeUpgrade()
        {
            LoginLoadingController.Instance.Close(() =>
            {
                HUDController.Instance.Show();
                // The guard is cleared only after the loading view has closed, so a check made
                // before then returns at once.
                isChecking = false;
                Singleton<UserModel>.Instance.RequestUserInfo();
                Singleton<PackageModel>.Instance.GetBag();
                Singleton<GiftPackage.GiftPackageModel>.Instance.Init();
                // The combat screen's buttons and the badge checks are set on each entry to the game.
                Controller.Leaderboard.LeaderboardController.Instance.Init();
                Controller.Adventure.AdventureController.Instance.Init();
                Controller.Package.PackageController.Instance.Init();
                Controller.Attribute.AttributeController.Instance.Init();
                View.Task.TaskController.Instance.Init();
                ShowIconTipsController.Instance.Init();
                Controller.CombatUI.CombatUIController.Instance.Init();
            });
        }

        /// <summary>
        /// 每次进入游戏都会执行一次
        /// </summary>
        public void check(bool isProgress)
        {
            // A second call while a check is running is ignored, along with its isProgress value.
            if (isChecking)
            {
                return;
            }

            isChecking = true;
            _isProgress = isProgress;
            ResourceSystem.Instance.Config.CdnRoot = Framework.Config.Config.HTTPROOT + "public/";
            ResourceSystem.Instance.Config.UpdateMode = UpgradeConfig.Mode;
            // Both branches run the same check. When isProgress is true and _isGuiding is set,
            // nothing starts and isChecking stays true until clean or closeUpgrade.
            if (!_isProgress)
            {
                checkSourceVersion();
            }

            else if (!_isGuiding)
            {
                checkSourceVersion();
            }
        }

        private void ShowUpdateTips()
        {
            string strContent = Singleton<LanguageSystem>.Instance.getText("system", "forceUpdate");
            if (DialogSystem.Instance.CurDialog is ConfirmDialog)
            {
                ConfirmDialog dialogCon = (ConfirmDialog)DialogSystem.Instance.CurDialog;
                // Avoids stacking a second copy: if the current confirm dialog already shows the
                // force-update text, nothing happens.
                if (dialogCon.txt_content.text == strContent)
                    return;
            }
            DialogSystem.Instance.ShowConfirmDialog(
                strContent,
                () =>
                {
                    // On confirm, the game status is set to logged out before the start flow runs
                    // again.
                    MpassportController.Instance().SetGameStatus(GameStatusMode.LogOutSuccess);
                    SppController.Instance.InitStart();
                }
            );
        }

        private void checkSourceVersion()
        {
            // Each step in this chain only calls the next, so check ends in startUpdate.
            parseLocalVersion();
        }

        private void parseLocalVersion()
        {
            getUserInfo();
        }

        private void getUserInfo()
        {
            onUserInfoInited();
        }

        private void onUserInfoInited()
        {
            startUpdate();
        }

        private void startUpdate()
        {


            // Resets DataUpdateUtil's state before asking it to load the server JSON data.
            DataUpdateUtil.Instance.InitState();
            DataUpdateUtil.Instance.loadServerJsonData();
        }


        public LocalVersionVO localVersionVO
        {
            get { return _localVersionVO; }
        }

        public string lastVersion
        {
            // Write-only; the value goes to _currentVersion.
            set { _currentVersion = value; }
        }

        public string examineVersion { get; set; }

        public bool IsExamineVersion
        {
            get
            {
                // On IOS_DEFAULT with no review version set, the build counts as the review
                // version. Elsewhere it does so only when examineVersion equals AppVersion, and an
                // empty value on other platforms matches only an empty AppVersion.
                if (UpgradeConfig.PlatFormName == PlatformConfig.PlatFormName.IOS_DEFAULT.ToString() && string.IsNullOrEmpty(examineVersion))
                {
                    return true;
                }
                return examineVersion == UpgradeConfig.AppVersion;
            }
        }

        public string updateVersion { get; set; }

        public static UpgradeModel Instance
        {
            get { return mInstance; }
        }
    }
}
