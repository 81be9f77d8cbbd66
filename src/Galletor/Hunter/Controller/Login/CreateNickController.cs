/*
 * Runs the character creation screen. Init loads the random-name table from Resources, picks one
 * of three roles at random, marks it selected and shows the view. SetSex greys out the previously
 * selected role button, highlights the new one and updates the skill text and the 3D role preview.
 * GetRandomName joins a random surname and a given name from random table rows, retrying on empty
 * entries and sensitive words. CreateRole validates the typed name and passes it, with the 1-based
 * role, to LoginController.
 */
using LitJson;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Login;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Event;

namespace Galletor.Hunter.Controller.Login
{
    public class CreateNickController : BasicSceneController<CreateNickView>
    {
        private static readonly CreateNickController mInstance = new CreateNickController();
        /// <summary>
        /// Role index 0 to 2, matching the child order under Bottom/Sex. It is sent 1-based to the
        /// 3D camera and the login request.
        /// </summary>
        int _mSex = 0;
        /// <summary>
        /// Rows of the RandomName config. Each row is read for its "name", "boy" and "girl" fields.
        /// </summary>
        List<JsonData> _nameDateList = null;
        public CreateNickController()
        {
        }

        public void Init()
        {
            string path = ResourceManager.GetPath(false, true, "Configs/RandomName");
            TextAsset textAsset = Resources.Load<TextAsset>(path);
            JsonData jd = JsonMapper.ToObject(textAsset.text);
            _nameDateList = jd.asList();
            Resources.UnloadAsset(textAsset);

            // The upper bound is exclusive, giving 0, 1 or 2. isFirstShow is passed because _mSex
            // already equals the pick, and the early return would otherwise skip setup.
            _mSex = Random.Range(0, 3);
            SetSex(_mSex, true);
            Show();
        }

        private void SetSex(int sex, bool isFirstShow = false)
        {
            // Reselecting the current role does nothing.
            if (_mSex == sex && !isFirstShow)
            {
                return;
            }
            // On this platform, every role change refills the name field with the SDK nickname, or
            // with empty text when no person info exists.
            if (LanvavoSdkManager.Instance.IsType(PlatformConfig.PlatFormName.ANDROID_YYB))
            {
                LanvavoSdk_ANDROID_YYB _instance = LanvavoSdkManager.Instance.GetEntitas<LanvavoSdk_ANDROID_YYB>();
                string name = _instance.mPersonInfo == null ? string.Empty : _instance.mPersonInfo.nickName;
                View.input_name.text = name;
                View.input_name.transform.Find("Text").GetComponent<Text>().text = name;
            }
            Material _grayMat = Resources.Load<Material>("Materials/Grey Material");
            GameObject SexGo = View.transform.Find("Bottom/Sex").gameObject;
            // On first show every other button is greyed. Later only the previous one is greyed,
            // since the rest are already grey.
            if (isFirstShow)
            {
                int childCount = SexGo.transform.childCount;
                for (int i = 0; i < childCount; i++)
                {
                    if (i == _mSex)
                    {
                        continue;
                    }
                    SexGo.transform.GetChild(i).GetComponent<Button>().interactable = true;
                    SexGo.transform.GetChild(i).GetComponent<Image>().material = _grayMat;
                    SexGo.transform.GetChild(i).Find("Image").GetComponent<MyText>().SetGrey(true);
                }
            }
            else
            {
                SexGo.transform.GetChild(_mSex).GetComponent<Button>().interactable = true;
                SexGo.transform.GetChild(_mSex).GetComponent<Image>().material = _grayMat;
                SexGo.transform.GetChild(_mSex).Find("Image").GetComponent<MyText>().SetGrey(true);
            }

            _mSex = sex;

            View.SkillInfoText.text = LanguageSystem.Instance.getText("createNickView", "NickSkill" + sex);

            // The selected button is made non-clickable and shown in full colour.
            SexGo.transform.GetChild(_mSex).GetComponent<Button>().interactable = false;
            SexGo.transform.GetChild(_mSex).GetComponent<Image>().material = null;
            SexGo.transform.GetChild(_mSex).Find("Image").GetComponent<MyText>().SetGrey(false);

            View._ui3dCamera.ShowRole(_mSex + 1, View, -1, -1, 0);
        }

        private void RandomNameBtn()
        {
            string name = GetRandomName(_mSex, true);
            View.input_name.text = name;
            View.input_name.transform.Find("Text").GetComponent<Text>().text = name;
        }

        public string GetRandomName(int sex, bool needSensitive = false)
        {
            string lastName = string.Empty;
            string firstName = string.Empty;
            if (_nameDateList.Count == 0)
            {
                return string.Empty;
            }
            while (string.IsNullOrEmpty(lastName))
            {
                int random = Random.Range(0, _nameDateList.Count);
                lastName = _nameDateList[random]["name"].GetType<string>();
            }
            while (string.IsNullOrEmpty(firstName))
            {
                // Any sex other than 0, including 2, uses the "girl" column.
                string sexStr = (sex == 0) ? "boy" : "girl";
                int random = Random.Range(0, _nameDateList.Count);
                firstName = _nameDateList[random][sexStr].GetType<string>();
            }
            if (needSensitive)
            {
                // A non-empty result means a sensitive word matched. The retry passes
                // needSensitive as false, so the second name is returned without that check.
                string ret = LanguageSystem.Instance.GetSensitiveString(lastName + firstName);
                if (!string.IsNullOrEmpty(ret))
                {
                    Debug.Log("出现屏蔽词：" + lastName + firstName);
                    return GetRandomName(sex);
                }
            }
            return lastName + firstName;
        }

        private void CreateRole()
        {
            //判断名字是否为空
            string name = View.input_name.text.Trim();
            // The name is trimmed first, so whitespace-only input counts as empty, and the trimmed
            // name is what gets sent.
            if (string.IsNullOrEmpty(name))
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("server", "empty name"));
                return;
            }

            //判断名字是屏蔽词
            string str = LanguageSystem.Instance.GetSensitiveString(name);
            if (!string.IsNullOrEmpty(str))
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText(nameof(CreateNickController), "ffzf") + str);
                return;
            }

            LoginController.Instance.doCreateNick(name, _mSex + 1);
        }

        #region event
        private void OnSexBtnClick(GameObject go)
        {
            // An unrecognised object name falls back to role 0.
            int sex = 0;
            switch (go.name)
            {
                case "male":
                    sex = 0;
                    break;
                case "female":
                    sex = 1;
                    break;
                case "barbarian":
                    sex = 2;
                    break;
            }
            SetSex(sex);
            AudioManager.Instance.PlayClick();
        }
        #endregion

        protected override void OnBind(CreateNickView view)
        {
            base.OnBind(view);
            view.sex_male.onClick.RemoveAllListeners();
            view.sex_female.onClick.RemoveAllListeners();
            view.btn_create.onClick.AddListener(this.CreateRole);
            view.RandomBtn.onClick.AddListener(this.RandomNameBtn);

            // The chained assignment sets the same handler on all three role buttons through
            // EventTriggerListener, separate from the Button onClick events.
            EventTriggerListener.Get(view.sex_female.gameObject).onClick = EventTriggerListener.Get(view.sex_male.gameObject).onClick = EventTriggerListener.Get(view.sex_barbarian.gameObject).onClick = OnSexBtnClick;
        }

        protected override void OnUnbind(CreateNickView view)
        {
            base.OnUnbind(view);
            view.sex_male.onClick.RemoveAllListeners();
            view.sex_female.onClick.RemoveAllListeners();
            view.btn_create.onClick.RemoveAllListeners();
            view.RandomBtn.onClick.RemoveAllListeners();
            EventTriggerListener.Get(view.sex_female.gameObject).onClick = EventTriggerListener.Get(view.sex_male.gameObject).onClick = null;
        }

        public static CreateNickController Instance
        {
            get
            {
                return mInstance;
            }
        }

        public override void Close()
        {
            base.Close();

            // Only empties the list. Init assigns a fresh list, so reopening through Init reloads
            // the table.
            if (_nameDateList != null)
            {
                _nameDateList.Clear();
            }
        }
    }
}
