/*
 * Dialog for creating a manor team with a power requirement and a password. Awake writes localized
 * text into the create button, three description labels and both input placeholders. The static
 * Create builds the dialog through MonoView and returns its view.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.View.Adventure;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Society{
    [RequirePrefab("GUI/Society/Manor/ManorTeamCreateDialog")]
	public class ManorCreateTeamDlg : DialogBase{

        public Text[] Texts;
        public InputField Input_Power;
        public InputField Input_Pswd;
        public Button Btn_Create;
		/// <summary>
		/// Each lookup uses a fixed child path. If the prefab hierarchy changes, Find returns null
		/// and the GetComponent call on that null throws.
		/// </summary>
		protected override void Awake(){
			var trans = transform;
			//----多语言--
			trans.Find("Content/Btn_Create/Text").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button","zi-quedingchuangjian");
			trans.Find("Content/Txt_1").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem","CreatContent1");
			trans.Find("Content/Txt_2").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem","CreatContent3");
			trans.Find("Content/Txt_3").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem","CreatContent4");
			trans.Find("Content/Input_Power/Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem","powerTips");
			trans.Find("Content/Input_Pswd/Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem","pwdTips");
			//----多语言结束----
		}

		/// <summary>
		/// Builds and returns the dialog through MonoView.
		/// </summary>
		public static ManorCreateTeamDlg Create(){
			// Only request.View is kept and returned to the caller.
			var request = MonoView.Create<ManorCreateTeamDlg>();
			var view = request.View;
			return view;
		}
	}
}
