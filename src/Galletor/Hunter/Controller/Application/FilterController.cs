using UnityEngine;
using Galletor.Hunter.Model.Upgrade;

namespace Galletor.Hunter.Controller.Application
{
    /// <summary>
    /// Filters what reaches the game while it waits or sleeps: the input is locked while a loading
    /// view covers the screen, and once the game runs (NeedCheckVersion) coming back to the app
    /// checks the versions again.
    /// </summary>
    public class FilterController : MonoBehaviour
    {
        private static FilterController _instance;

        private bool mLoadingLock;

        public static FilterController Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject host = new GameObject(typeof(FilterController).ToString());
                    DontDestroyOnLoad(host);
                    _instance = host.AddComponent<FilterController>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// On from the end of the game's start until the next login.
        /// </summary>
        public bool NeedCheckVersion { get; set; }

        /// <summary>
        /// Before the game server login: nothing of the platform login may keep the input.
        /// </summary>
        public void Initialize()
        {
            LoadingLockClear();
        }

        public void LoadingLock()
        {
            if (mLoadingLock)
            {
                return;
            }
            mLoadingLock = true;
            M6Main.Instance.LockInput();
        }

        public void LoadingLockClear()
        {
            if (!mLoadingLock)
            {
                return;
            }
            mLoadingLock = false;
            M6Main.Instance.UnlockInput();
        }

        private void OnApplicationPause(bool paused)
        {
            if (!paused && NeedCheckVersion)
            {
                UpgradeModel.Instance.check(true);
            }
        }
    }
}
