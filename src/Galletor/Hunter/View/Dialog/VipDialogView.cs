/*
 * Shows the player's VIP level, the diamonds still needed for the next level and a progress bar.
 * It reads the level and points from UserModel and each level's recharge threshold from
 * StaticHttpData. Awake sets the fixed labels; Init caches the level, fills the texts and slider,
 * then wires the buttons. currentShowVip is the level browsed with the left and right buttons,
 * kept between 0 and VipMaxLv, and CheckLRBtn runs after every change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Vip;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Dialog
{
	[RequirePrefab("GUI/VIP/VIPView")]
	public partial class VipDialogView : DialogBase
	{
		public Text VipLvText;
		public Text DiamondNumText;//还差几钻石
		public ImgStrView VipNextNum;
		public Slider VipSlider;
		public ImgStrView VipNum;
		public GameObject VipInfo;
		public Button LogoutBtn;
		public Button RechargeBtn;
		public Button OptionBtn;
		public Button CloseBtn;

		public GameObject MoveGO;
		public Button LeftButton;
		public Button RightButton;

		/// <summary>
		/// Read once in Init; later changes in UserModel are not picked up until Init runs again.
		/// </summary>
		private int _vipLv;
		/// <summary>
		/// Set to true on a right click and false on a left click, just before CheckLRBtn(true); it
		/// is not read in this file.
		/// </summary>
		private bool _fromLeft;
		/// <summary>
		/// Starts at the player's own level and moves by one per left or right click.
		/// </summary>
		private int currentShowVip;

		public void Init ()
		{
			_vipLv = UserModel.Instance.Viplv;

			currentShowVip = _vipLv;

			// Level 0 skips the localized template and shows plain "VIP0" in grey.
			if (_vipLv > 0) {
				VipLvText.text = LanguageSystem.Instance.getReplaceTxt ("Vip", "vip lv", _vipLv);
			} else {
				VipLvText.text = string.Format ("VIP{0}", _vipLv);
				VipLvText.color = Color.grey;
			}
			SetNextInfo ();
			SetSlider ();

			CheckLRBtn (false);

			SetButtonClick ();
		}

		///到达下一个Vil需要充值的钻石数
		private void SetNextInfo ()
		{
			VIPVo nextInfo = StaticHttpData.Instance.GetVipByVipLevel (_vipLv + 1);
			///下一级没有说明满级了，不显示
			if (nextInfo == null) {
				CachedTransform.Find ("Remaining").gameObject.SetActive (false);
				return;
			}
            
			// Example: the next level needs 500 and the player has 320 points, so 180 is shown.
			int remainDiamondNum = nextInfo.recharge - UserModel.Instance.VipPoint;
			DiamondNumText.text = remainDiamondNum.ToString ();
			VipNextNum.SetValue (_vipLv + 1, false);

		}

		///设置进度条
		private void SetSlider ()
		{
			VIPVo curLvInfo = StaticHttpData.Instance.GetVipByVipLevel (_vipLv);
			VIPVo nextInfo = StaticHttpData.Instance.GetVipByVipLevel (_vipLv + 1);
			// At the top level the bar is full and the text repeats the current level's threshold
			// on both sides, e.g. "3000/3000".
			if (nextInfo == null) {
				VipSlider.value = 1;
				//只是策划要改文字，和滑块没有关系
				VipSlider.transform.Find ("Text").GetComponent<Text> ().text = curLvInfo.recharge + "/" + curLvInfo.recharge;
				return;
			}

			// The float cast avoids integer division, which would show 0 until the threshold is
			// met. Points are measured from zero, not from the current level's threshold: 320 of
			// 500 gives 0.64 and "320/500".
			float percent = (float)UserModel.Instance.VipPoint / nextInfo.recharge;
			VipSlider.value = percent;
			VipSlider.transform.Find ("Text").GetComponent<Text> ().text = UserModel.Instance.VipPoint + "/" + nextInfo.recharge;
		}

		private void ClickLeftBtn ()
		{
			// Lower bound: browsing stops at level 0.
			if (currentShowVip<1) {
				return;
			}

			_fromLeft = false;
			currentShowVip--;

			CheckLRBtn (true);
		}

		private void ClickRightBtn ()
		{
			// Upper bound: browsing stops at the highest level StaticHttpData reports.
			if (currentShowVip >= StaticHttpData.Instance.VipMaxLv ()) {
				return;
			}
			_fromLeft = true;
			currentShowVip++;
			CheckLRBtn (true);
		}

		/// <summary>
		/// Unsubscribes TopMuiController's showPowerMsg from UserModel's userVOChanged event.
		/// </summary>
		private void LogoutGame ()
		{
			Debug.Log ("注销了吗注销了吗");
			UserModel.Instance.userVOChanged -= TopMuiController.Instance.showPowerMsg;
		}

		private void QuitGame ()
		{
                       
			SppController.Instance.LoginOut (true);
		}

		private void SetButtonClick ()
		{
			CloseBtn.onClick.AddListener (close);
            
			// The logout button runs QuitGame, which calls SppController's LoginOut with true.
			LogoutBtn.onClick.AddListener (QuitGame);
            
			// Recharge and Option each start their next screen before closing this dialog.
			RechargeBtn.onClick.AddListener (
				                         () => {
					RechargeController.Instance.Init ();
					close ();
				}
			);

			OptionBtn.onClick.AddListener (
				                      () => {
					                     DialogSystem.Instance.ShowSettingDialog ();
					close ();
				}
			);

			LeftButton.onClick.AddListener (ClickLeftBtn);
			RightButton.onClick.AddListener (ClickRightBtn);
		}

		protected override void Awake ()
		{
			base.Awake ();
			// Labels are found by child path under this dialog, and the VIP benefit names under
			// VipInfo. A renamed child makes Find return null and the call throw.
			CachedTransform.Find ("Remaining/Text1").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("Vip", "next recharge1");
			CachedTransform.Find ("Remaining/Text1/Diamond/Text2").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("Vip", "next recharge2");
			CachedTransform.Find ("BottomBtn/LogoutBtn/Image").GetComponent<MyText> ().text = LanguageSystem.Instance.getText ("button", "zhuxiao");
			CachedTransform.Find ("BottomBtn/RechargeBtn/Image").GetComponent<MyText> ().text = LanguageSystem.Instance.getText ("button", "chongzhi");
			CachedTransform.Find ("BottomBtn/OptionBtn/Image").GetComponent<MyText> ().text = LanguageSystem.Instance.getText ("button", "shezhi");
			CachedTransform.Find ("BottomBtn/CloseBtn/Image").GetComponent<MyText> ().text = LanguageSystem.Instance.getText ("button", "guanbi");
			CachedTransform.Find ("Tips/Text").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("Vip", "vip tips1");
			CachedTransform.Find ("Tips/PointText").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("Vip", "vip tips2");
			VipInfo.transform.Find ("IntervalText/Name").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("Vip", "interval");
			VipInfo.transform.Find ("FastBattleText/Name").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("Vip", "fast battle");
			VipInfo.transform.Find ("EXPText/Name").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("Vip", "exp");
			VipInfo.transform.Find ("MonthLoginText/Name").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("Vip", "month login");
			VipInfo.transform.Find ("BagOpenText/Name").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("Vip", "bag open");
			VipInfo.transform.Find ("WorldHornText/Name").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("Vip", "world horn");
			VipInfo.transform.Find ("VIPExcusiveText/Name").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("Vip", "vip excusive");
			VipInfo.transform.Find ("VIPGiftText/Name").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("Vip", "vip gift");
			VipInfo.transform.Find ("MartialText/Name").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("Vip", "martial");
		}
	}
}
