using System;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Platform.Branch;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Platform
{
    /// <summary>
    /// The platform side of the account: the account branch of this build's platform, if it has
    /// one, and the game status the platform is told about. Without a branch the player logs in
    /// with name and password, or through the channel SDK.
    /// </summary>
    public class MpassportController
    {
        private static MpassportController mInstance;

        /// <summary>
        /// Null when the platform has no account branch.
        /// </summary>
        private readonly IMpassport mPassport;

        /// <summary>
        /// The status before the player started looking at someone else.
        /// </summary>
        private GameStatusMode mLastGameStatus;

        private MpassportController()
        {
            IMpassport[] branches = { new Plat_ANDROID_456() };
            mPassport = Array.Find(branches, branch => branch.PlatFormID.ToString() == UpgradeConfig.PlatFormName);
        }

        public static MpassportController Instance()
        {
            if (mInstance == null)
            {
                mInstance = new MpassportController();
            }
            return mInstance;
        }

        /// <summary>
        /// True when the platform's own account is used: the password is not asked for.
        /// </summary>
        public bool IsPlatReady
        {
            get { return mPassport != null; }
        }

        /// <summary>
        /// True when the channel SDK signs the player in (every channel but the default ones); the
        /// game server login then follows the SDK's sign-in.
        /// </summary>
        public bool IsJinQiSDK
        {
            get
            {
                PlatformConfig.PlatFormName platform = LanvavoSdkManager.Instance.GetPlatType();
                return platform != PlatformConfig.PlatFormName.ANDROID_DEFAULT && platform != PlatformConfig.PlatFormName.IOS_DEFAULT;
            }
        }

        public GameStatusMode CurGameStatusMode { get; private set; }

        public void LoginPlat(WWWForm form)
        {
            mPassport.LoginPlat(form);
        }

        /// <summary>
        /// Records the status and reports it to the platform. Looking at another player again
        /// keeps the status to come back to.
        /// </summary>
        public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null)
        {
            if (CurGameStatusMode != GameStatusMode.ShowOtherUser)
            {
                mLastGameStatus = CurGameStatusMode;
            }
            CurGameStatusMode = gameStatus;
            if (mPassport != null)
            {
                mPassport.SetGameStatus(gameStatus, nickname, uid);
            }
        }

        /// <summary>
        /// Back from another player's attributes to the player's own status.
        /// </summary>
        public void RestoreLastGameStatus()
        {
            if (CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                CurGameStatusMode = mLastGameStatus;
            }
        }

        public void QuiteGame()
        {
            if (mPassport != null && !mPassport.useDefaultQuit)
            {
                mPassport.QuiteAction();
                return;
            }
            Application.Quit();
        }
    }
}
