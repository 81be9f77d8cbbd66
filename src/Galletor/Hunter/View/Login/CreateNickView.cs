/*
 * Runs the character-creation screen. Awake finds the scene's UI3DCamera and localizes the create
 * and sex button captions. OnStart enables the camera component of a UI3DCamera it finds and
 * records a one-time show event. OnHide removes the role and artifact through the cached camera,
 * and OnDestroy records a one-time close event. Update runs a frame countdown that now and then
 * replaces AddText with a join message for a random name. addTexts is declared but never read or
 * written here.
 */
namespace Galletor.Hunter.View.Login
{
    using Controller.Login;
    using Framework;
    using Framework.Audio;
    using Framework.Common;
    using Framework.Dialog;
    using Framework.Language;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    [RequirePrefab("GUI/Login/CreateNickView")]
    public class CreateNickView : SceneBase
    {
        public Button sex_male;
        public Button sex_female;
        public Button sex_barbarian;
        public InputField input_name;
        public Button RandomBtn;
        public Button btn_create;
        public UI3DCamera _ui3dCamera;
        public Text AddText;
        public Text SkillInfoText;

        Queue<string> addTexts = new Queue<string>();
        /// <summary>
        /// Counts frames until the next ticker message; the first message appears after 20 frames.
        /// </summary>
        int time = 20;

        protected override void OnHide()
        {
            base.OnHide();
            HideRole();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Does its own scene lookup instead of using _ui3dCamera, and enables the Camera
            // component only if an object is found.
            UI3DCamera startCamera = FindObjectOfType<UI3DCamera>();
            if (startCamera)
            {
                startCamera.GetComponent<Camera>().enabled = true;
            }
            AnalySDKManager.TrackEventOnceTime(AnalySdkKey.UserState, AnalySdkValue.UserState_CreatRoleShow);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            AnalySDKManager.TrackEventOnceTime(AnalySdkKey.UserState, AnalySdkValue.UserState_CreatRoleClose);
        }

        public void HideRole()
        {
            // Unity's overloaded bool check also treats a destroyed camera object as absent.
            if (_ui3dCamera)
            {
                _ui3dCamera.HideRole(this);
                _ui3dCamera.DestoryArtifact(this);
            }
        }

        void Update()
        {
            // Counts frames, not seconds. After each message it resets to a random 10 to 49
            // frames, since the integer Random.Range excludes its upper bound.
            time--;
            if (time <= 0)
            {
                time = UnityEngine.Random.Range(10, 50);
                // Picks 0 or 1; 0 gives a green "♂" and 1 a magenta "♀", and the same value goes
                // to GetRandomName.
                int sex = UnityEngine.Random.Range(0, 2);
                string name = CreateNickController.Instance.GetRandomName(sex, false);
                string text = string.Format(Singleton<LanguageSystem>.Instance.getText("CreateNickView", "jryx"), sex == 0 ? "#57F10B" : "#E30BFD", sex == 0 ? "♂" : "♀", name);
                AddText.text = text;
            }

        }
        protected override void Awake()
        {
            base.Awake();
            // Overwrites any value set in the inspector with the first UI3DCamera in the scene.
            _ui3dCamera = FindObjectOfType<UI3DCamera>();
            CachedTransform.Find("Bottom/Create/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-chuangjian");
            CachedTransform.Find("Bottom/Sex/female/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "sex_female");
            CachedTransform.Find("Bottom/Sex/male/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "sex_male");
            CachedTransform.Find("Bottom/Sex/barbarian/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "sex_barbarian");

        }
    }
}
