using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Galletor.Hunter.Combat;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter
{
    /// <summary>
    /// The game's start, the MonoBehaviour of the first scene. It sets the game going (settings,
    /// SDK, UI root, the login flow) and then hosts what plain classes need from the engine:
    /// coroutines, delayed actions, per-frame updates and the input lock.
    /// </summary>
    public class M6Main : MonoBehaviour
    {
        #region 屏幕
        /// <summary>
        /// The size the screens are laid out for (portrait).
        /// </summary>
        private const float DESIGN_WIDTH = 640f;
        private const float DESIGN_HEIGHT = 960f;

        /// <summary>
        /// 刘海屏. Read off the screen's shape at start; the SDK sets it when it knows the device.
        /// </summary>
        public static bool IsFringeScreen;

        /// <summary>
        /// The scale that keeps a panel's content clear of the fringe on a fringe screen.
        /// </summary>
        public static Vector3 FringeLocal = new Vector3(0.95f, 0.95f, 1f);

        /// <summary>
        /// How much taller the main canvas is than the 640x960 layout: 1 on a 2:3 screen or a wider
        /// one, 1.185 on a 9:16 one.
        /// </summary>
        public float ScaleFactor { get; private set; }

        public Canvas MainCanvas { get; private set; }
        #endregion

        #region 调试开关
        /// <summary>
        /// GM mode: what would ask the player to pay is bought at once.
        /// </summary>
        public bool GM;

        /// <summary>
        /// Writes combat logs and server answers to the console.
        /// </summary>
        public bool mShowCombatLog;
        #endregion

        public static M6Main Instance { get; private set; }

        /// <summary>
        /// Plays combat logs; PlayLogServer on the same object feeds it the server's battles while it
        /// is enabled.
        /// </summary>
        public CombatLogPlayer CombatLog { get; private set; }

        public PlayLogFromServer PlayLogServer { get; private set; }

        public bool IsPrilerelTV
        {
            get { return UpgradeConfig.PlatFormName == PlatformConfig.PlatFormName.ANDROID_PRILEREL_TV.ToString(); }
        }

        private readonly List<IUpdatable> mUpdatables = new List<IUpdatable>();

        private EventSystem mEventSystem;

        private int mInputLockCount;

        /// <summary>
        /// The keys a TV remote sends, handed to TVIputController.
        /// </summary>
        private static readonly KeyCode[] TV_KEYS =
        {
            KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow,
            KeyCode.JoystickButton0, KeyCode.Escape
        };

        #region 启动
        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            // The settings file is read anew, for the platform and the servers it names.
            UpgradeConfig.Reset();
            Debug.Log("M6Main, platform " + UpgradeConfig.PlatFormName + ", server " + Framework.Config.Config.HTTPROOT);

            LanvavoSdkManager.Instance.Init();
            // A screen at least twice as tall as wide has a fringe, whatever the SDK says.
            IsFringeScreen = LanvavoSdkManager.Instance.IsNotchScreen() || Screen.height >= 2 * Screen.width;

            initUI();
            initCombatLog();

            if (IsPrilerelTV)
            {
                TVIputController.Instance.Init();
            }
        }

        private void Start()
        {
            SppController.Instance.InitStart();
            LanvavoSdkManager.Instance.HideSplash();
        }

        /// <summary>
        /// The UI camera and the main canvas, with the event system that delivers input to it. The
        /// canvas fits the 640x960 layout into the screen and takes the rest of the screen along the
        /// other side.
        /// </summary>
        private void initUI()
        {
            float canvasScale = Mathf.Min(Screen.width / DESIGN_WIDTH, Screen.height / DESIGN_HEIGHT);
            Vector2 canvasSize = new Vector2(Screen.width / canvasScale, Screen.height / canvasScale);
            ScaleFactor = canvasSize.y / DESIGN_HEIGHT;

            GameObject cameraObject = new GameObject("UICamera");
            DontDestroyOnLoad(cameraObject);
            Camera uiCamera = cameraObject.AddComponent<Camera>();

            GameObject canvasObject = new GameObject("Canvas", typeof(RectTransform));
            DontDestroyOnLoad(canvasObject);
            ((RectTransform)canvasObject.transform).sizeDelta = canvasSize;
            MainCanvas = canvasObject.AddComponent<Canvas>();
            MainCanvas.renderMode = RenderMode.ScreenSpaceCamera;
            MainCanvas.worldCamera = uiCamera;
            MainCanvas.scaleFactor = canvasScale;

            mEventSystem = EventSystem.current;
            if (mEventSystem == null)
            {
                GameObject eventObject = new GameObject("EventSystem");
                DontDestroyOnLoad(eventObject);
                mEventSystem = eventObject.AddComponent<EventSystem>();
            }

            UISystem.Instance.Init(canvasObject.transform);

            // The camera that draws the 3D models over the UI, from its prefab.
            GameObject ui3dCamera = Instantiate(Resources.Load<GameObject>("Prefabs/UI3DCamera"));
            ui3dCamera.name = "UI3DCamera";
            DontDestroyOnLoad(ui3dCamera);
            ui3dCamera.AddComponent<UI3DCamera>();
        }

        /// <summary>
        /// The object that plays combat logs. It fetches battles from the server only once the
        /// combat UI turns PlayLogServer on.
        /// </summary>
        private void initCombatLog()
        {
            GameObject logObject = new GameObject("CombatLogPlayer");
            DontDestroyOnLoad(logObject);
            logObject.SetActive(false);
            CombatLog = logObject.AddComponent<CombatLogPlayer>();
            PlayLogServer = logObject.AddComponent<PlayLogFromServer>();
            PlayLogServer.enabled = false;
            logObject.SetActive(true);
        }

        public void InitSDK()
        {
            LanvavoSdkManager.Instance.InitSDK();
        }
        #endregion

        #region 帧
        private void Update()
        {
            for (int i = 0; i < mUpdatables.Count; i++)
            {
                mUpdatables[i].Update();
            }

            if (IsPrilerelTV)
            {
                for (int i = 0; i < TV_KEYS.Length; i++)
                {
                    if (Input.GetKeyDown(TV_KEYS[i]))
                    {
                        TVIputController.Instance.GetKeyDown(TV_KEYS[i]);
                    }
                }
            }
        }

        public void RegisterUpdatable(IUpdatable updatable)
        {
            if (!mUpdatables.Contains(updatable))
            {
                mUpdatables.Add(updatable);
            }
        }

        /// <summary>
        /// Runs action after delay seconds of game time.
        /// </summary>
        public void DelayExecute(float delay, Action action)
        {
            StartCoroutine(delayExecute(delay, action));
        }

        public void ExecuteAtNextFrame(Action action)
        {
            StartCoroutine(delayExecute(0f, action));
        }

        private IEnumerator delayExecute(float delay, Action action)
        {
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }
            else
            {
                yield return null;
            }
            if (action != null)
            {
                action();
            }
        }
        #endregion

        #region 输入
        /// <summary>
        /// Locks are counted: input comes back once every LockInput has had its UnlockInput.
        /// </summary>
        public void LockInput()
        {
            mInputLockCount++;
            refreshInput();
        }

        public void UnlockInput()
        {
            if (mInputLockCount > 0)
            {
                mInputLockCount--;
            }
            refreshInput();
        }

        private void refreshInput()
        {
            if (mEventSystem != null)
            {
                mEventSystem.enabled = mInputLockCount == 0;
            }
        }
        #endregion

        /// <summary>
        /// The back key with nothing left to close: the channel's own exit dialog where it has one,
        /// else the game asks before it quits.
        /// </summary>
        public void TryQuitGame()
        {
            if (LanvavoSdkManager.Instance.ExistExitDialog())
            {
                LanvavoSdkManager.Instance.OnExit();
                return;
            }
            DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getText("dialog", "quit game"), LanguageSystem.Instance.getText("dialog", "tip title"), () =>
            {
                Application.Quit();
            });
        }
    }
}
