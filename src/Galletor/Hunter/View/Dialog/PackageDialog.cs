using System; using UnityEngine; using System.Collections; using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI; using Galletor.Hunter.Framework; using Galletor.Hunter.Framework.Common; using Galletor.Hunter.Framework.Language;
namespace Galletor.Hunter.View.Dialog {
	[RequirePrefab("GUI/Dialog/PackageDialog")]
	internal class PackageDialog : DialogBase {
		private string _content;private string _num;
		private Action _okFunc;private Action _cancelFunc;public Text txt_content;public Text txt_num;
		protected override void Awake() {
			base.Awake(); 
			base.transform.Find("Background/Back/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("dialog", "packageTitle");
			base.transform.Find("Cancel/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-quxiao");
			base.transform.Find("Ok/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-queren-red");
			base.transform.Find("Ok").GetComponent<Button>().onClick.AddListener(handleOK);
			base.transform.Find("Cancel").GetComponent<Button>().onClick.AddListener(handleCancel);
		}
		/// <summary>
		/// Callbacks may be null.
		/// </summary>
		public void init(string content, string num, Action okFunc, Action cancelFunc) { 
			_content=content; _num=num;_okFunc=okFunc;_cancelFunc=cancelFunc;txt_content.text=_content;txt_num.text=_num; 
		} 
		/// <summary>
		/// Closes before running the callback, so the callback may open another dialog.
		/// </summary>
		public void handleOK() {close();if (_okFunc!=null) _okFunc(); } 
		public void handleCancel() {close();if (_cancelFunc!=null) _cancelFunc(); } 
		/// <summary>
		/// Creates and shows a ConfirmDialog rather than a PackageDialog.
		/// </summary>
		public MonoView.CreateViewRequest<ConfirmDialog> Create() {MonoView.CreateViewRequest<ConfirmDialog> A= MonoView.Create<ConfirmDialog>();A.View.Show();return A; } } }
