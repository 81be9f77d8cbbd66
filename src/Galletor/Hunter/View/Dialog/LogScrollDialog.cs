/*
 * Shows a scrollable block of text under a title; Init fills both texts and hooks the close
 * button, which runs the stored callback before closing the dialog.
 */
using System; using UnityEngine; using System.Collections; 
using UnityEngine.UI; using Galletor.Hunter.Framework; using Galletor.Hunter.Framework.Common; using Galletor.Hunter.Framework.Dialog; using Galletor.Hunter.Framework.Language;
namespace Galletor.Hunter.View.Dialog { 
	[RequirePrefab("GUI/Dialog/LogScrollDialog")]
	public class LogScrollDialog : DialogBase {
		public Text InfoText; public Button CloseBtn; public Text TopText; private Action _callback;
		/// <summary>
		/// Sets the close button caption from the language table, through a path that must match
		/// the prefab hierarchy.
		/// </summary>
		protected override void Awake() { base.transform.Find("Button/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-guanbi-red"); }
		public void Init(string showInfo, string topName, Action callback) {
			 InfoText.text = showInfo; TopText.text = topName; _callback = callback;
			 CloseBtn.onClick.AddListener(CloseDialog);
		} private void CloseDialog() { if (_callback!=null) _callback(); close();
		}
	}
}
