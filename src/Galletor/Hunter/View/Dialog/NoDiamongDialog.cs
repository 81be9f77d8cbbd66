/*
 * Tells the player they lack diamonds and offers recharge or close. init shows the message and
 * rewires both buttons: recharge goes to Recharge, while close calls close directly. As a result,
 * the cancel callback runs only through handleCancel.
 */
using System; using UnityEngine; using System.Collections; using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI; using Galletor.Hunter.Framework; using Galletor.Hunter.Framework.Common; using Galletor.Hunter.Framework.Language; using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Framework.Event;
namespace Galletor.Hunter.View.Dialog {
	[RequirePrefab("GUI/Dialog/NoDiamondDialog")]
	internal class NoDiamongDialog : DialogBase {private string _content;public Button RechargrBtn;public Button CloseBtn;
		private Action _okFunc;private Action _cancelFunc;public Text txt_content;
		protected override void Awake() {
			CachedTransform.Find("Btns/recharge_btn/Image").GetComponent<MyText>().text =Singleton<LanguageSystem>.Instance.getText("button", "zi-chongzhi");
			CachedTransform.Find("Btns/close_btn/Image").GetComponent<MyText>().text =Singleton<LanguageSystem>.Instance.getText("button", "zi-guanbi-red");
			CachedTransform.Find("Button/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-queren-red");
		}
		public void init(string content, Action okFunc, Action cancelFunc=null) { 
			
			_content=content;_okFunc=okFunc;_cancelFunc=cancelFunc;txt_content.text=_content;
			RechargrBtn.onClick.RemoveAllListeners();RechargrBtn.onClick.AddListener(Recharge);CloseBtn.onClick.RemoveAllListeners();CloseBtn.onClick.AddListener(close);
		} 
		/// <summary>
		/// The recharge controller is initialized and the OK callback runs before close, while the
		/// dialog is still open.
		/// </summary>
		public void Recharge() {
			RechargeController.Instance.Init();
			if (_okFunc!=null) _okFunc();close(); 
		} 
		/// <summary>
		/// Unlike Recharge, this closes first and then runs its callback.
		/// </summary>
		public void handleCancel() {close();if (_cancelFunc!=null) _cancelFunc();} } }
