/*
 * Dialog for creating an Abattoir team. Awake fills the button, labels and input placeholders with
 * localized text. The power and password inputs and the create button are public fields, left for
 * the code that opens the dialog to read and wire.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/Abattoir/AbattoirTeamCreateDialog")]
    public class AbattoirCreateTeamDlg : DialogBase
    {
        public Text[] Texts;
        public InputField Input_Power;
        public InputField Input_Pswd;
        public Button Btn_Create;

        protected override void Awake()
        {
            var transform = base.transform;
            transform.Find("Content/Btn_Create/Text").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-quedingchuangjian");
            transform.Find("Content/Txt_1").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent1");
            transform.Find("Content/Txt_2").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent3");
            transform.Find("Content/Txt_3").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "CreatContent4");

            transform.Find("Content/Input_Power/Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "powerTips");
            transform.Find("Content/Input_Pswd/Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "pwdTips");
        }



        /// <summary>
        /// Builds the dialog through MonoView.Create and returns the View from that request, which
        /// is the component callers use to wire Btn_Create and read the inputs.
        /// </summary>
        public static AbattoirCreateTeamDlg Create()
        {
            var request = MonoView.Create<AbattoirCreateTeamDlg>();
            var dialog = request.View;
		return dialog;        }

    }
}
