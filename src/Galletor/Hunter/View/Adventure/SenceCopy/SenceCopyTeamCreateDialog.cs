/*
 * Dialog for creating a scene-copy team, with power and password input fields. Create builds the
 * dialog through the DialogBase request and stores the scene-copy sid on the view. OnStart later
 * uses that sid to look up the scene-copy name and fills the labels and input placeholders with
 * localized text. _sid must therefore be set before OnStart runs.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
    [RequirePrefab("GUI/Adventure/SenceCopy/SenceCopyTeamCreateDialog")]
    public class SenceCopyTeamCreateDialog : DialogBase
    {
        public Text[] Texts;
        public InputField Input_Power;
        public InputField Input_Pswd;
        public Button Btn_Create;

        private int _sid;

        /// <summary>
        /// Only this factory assigns _sid; a dialog opened another way would look up sid 0 in
        /// OnStart.
        /// </summary>
        public static SenceCopyTeamCreateDialog Create(int sid)
        {
            var request = Create<SenceCopyTeamCreateDialog>();
            SenceCopyTeamCreateDialog view = request.View;
            view._sid = sid;
            return view;
        }

        protected override void Awake()
        {
            transform.Find("Content/Btn_Create/Text").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-quedingchuangjian");
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Texts[4] shows the scene-copy name from static data, looked up by the stored sid.
            Texts[4].text = StaticHttpData.Instance.GetSenceCopy(_sid).name;
            transform.Find("Content/Txt_1").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent1");
            transform.Find("Content/Txt_2").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent2");
            transform.Find("Content/Txt_3").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent3");
            transform.Find("Content/Txt_4").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent4");
            transform.Find("Content/Txt_6").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent5");

            // Placeholders show localized hints for the power and password fields while they are
            // empty.
            transform.Find("Content/Input_Power/Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "powerTips");
            transform.Find("Content/Input_Pswd/Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "pwdTips");
        }
    }
}
