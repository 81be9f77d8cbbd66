/*
 * Offers two card purchases on one dialog. MonthBtn buys the recharge entry from rechargeId, and
 * YearBtn buys the one from rechargeId2. SetState runs on show and on every OnMonthCardUpdateEvent
 * raised while the dialog is enabled. For each button it applies one of three looks: "can get"
 * links to the bazaar month card page, "has got" greys the button out with no action, and any
 * other state restores the buy action. A purchase posts ExcShop.buy directly while ActivitySwitch
 * reports the examine state, and otherwise creates a normal recharge order.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.GiftPackage;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Controller.Bazaar;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Recharge/NewMonthCardDialog")]
    public class NewMonthCardDialog : Galletor.Hunter.Framework.Dialog.DialogBase
    {
		public RawImage bg;
		public Button MonthBtn;
		public Text MonthText;
		public Button YearBtn;
		public Text YearText;
		/// <summary>
		/// Holds the original colour of each label's first Outline, so it can be restored after the
		/// "has got" state blacks it out.
		/// </summary>
		private Color monthColor;
		private Color yearColor;

        protected override void Awake()
        {
			// GetComponent returns the first Outline, which is the same component SetState indexes
			// as [0].
			monthColor = MonthText.GetComponent<Outline>().effectColor;
			yearColor = YearText.GetComponent<Outline>().effectColor;
        }

		protected override void OnEnable()
		{
			base.OnEnable();
			// The event is registered in OnEnable and removed in OnDisable, so state updates reach
			// the dialog only while it is active.
			EventManager.Instance.RegisterEvent(EventKey.OnMonthCardUpdateEvent, OnMonthCardUpdate, EventManager.Priority.low);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			EventManager.Instance.RemoveListening(EventKey.OnMonthCardUpdateEvent, OnMonthCardUpdate);
		}

		protected override void OnShow()
		{
			base.OnShow();
			SetBackMaskAlpha(0.7f);
			// The buttons are refreshed from the model every time the dialog is shown, replacing
			// listeners bound earlier.
			SetState();
		}

		public override void InitGiftPackage(GiftPackageVODetail giftPackageVODetail)
		{
			if (giftPackageVODetail != null && giftPackageVODetail.imagePath != null)
			{
				CDNDownloadController.Instance.SetupGiftTexture(giftPackageVODetail.imagePath, bg);
			}

			mGiftPackageVODetail = giftPackageVODetail;
			// These listeners last only until SetState clears them; a label with fewer than two
			// Outlines keeps them.
			MonthBtn.onClick.AddListener(OnBtnClick);
			YearBtn.onClick.AddListener(OnBtnClick2);
		}

		private void OnMonthCardUpdate(object[] mess)
		{
			SetState();
		}

		private void SetState()
		{
			// MonthBtn follows yearState, and YearBtn follows monthState below.
			switch (GiftPackageModel.Instance.yearState)
			{
				case GiftPackageModel.MonthCardState.canget:
					MonthBtn.image.material = null;
					Outline[] yearComp = MonthText.GetComponents<Outline>();
					// The listener, text and outline changes need a second Outline on the label;
					// with fewer, only the button material changes.
					if (yearComp.Length > 1)
					{
						yearComp[0].effectColor = monthColor;
						yearComp[1].enabled = true;
					    MonthBtn.onClick.RemoveAllListeners();
						MonthBtn.onClick.AddListener(JumpView);
						MonthText.text = LanguageSystem.Instance.getText("button","zi_qulingqu");
					}

					break;
				case GiftPackageModel.MonthCardState.hasget:
					MonthBtn.image.material = Resources.Load <Material>("Materials/Grey Material");
					Outline[] yearComp2 = MonthText.GetComponents<Outline>();
					if (yearComp2.Length > 1)
					{
						// The outline turns black but keeps the cached alpha, so a cached colour
						// of (1, 0.8, 0, 0.6) becomes (0, 0, 0, 0.6).
						yearComp2[0].effectColor = new Color(0, 0, 0, monthColor.a);
						yearComp2[1].enabled = false;
						// Clearing all listeners leaves the greyed button doing nothing when
						// clicked.
						MonthBtn.onClick.RemoveAllListeners();
						MonthText.text = LanguageSystem.Instance.getText("button", "HasAward-2");
					}

					break;
				// Any state other than canget or hasget offers the purchase again.
				default:
					MonthBtn.image.material = null;
					Outline[] monthComp = MonthText.GetComponents<Outline>();
					if (monthComp.Length > 1)
					{
						monthComp[0].effectColor = monthColor;
						monthComp[1].enabled = true;
						MonthBtn.onClick.RemoveAllListeners();
						MonthBtn.onClick.AddListener(OnBtnClick);
						MonthText.text = LanguageSystem.Instance.getText("button", "zi-goumai");
					}

					break;
			}

			switch (GiftPackageModel.Instance.monthState)
			{
				case GiftPackageModel.MonthCardState.canget:
					YearBtn.image.material = null;
					Outline[] yearComp = YearText.GetComponents<Outline>();
					if (yearComp.Length > 1)
					{
						yearComp[0].effectColor = yearColor;
						yearComp[1].enabled = true;
					    YearBtn.onClick.RemoveAllListeners();
						YearBtn.onClick.AddListener(JumpView);
						YearText.text = LanguageSystem.Instance.getText("button","zi_qulingqu");
					}

					break;
				case GiftPackageModel.MonthCardState.hasget:
					YearBtn.image.material = Resources.Load <Material>("Materials/Grey Material");
					Outline[] yearComp2 = YearText.GetComponents<Outline>();
					if (yearComp2.Length > 1)
					{
						yearComp2[0].effectColor = new Color(0, 0, 0, yearColor.a);
						yearComp2[1].enabled = false;
						YearBtn.onClick.RemoveAllListeners();
						YearText.text = LanguageSystem.Instance.getText("button", "HasAward-2");
					}

					break;
				default:
					YearBtn.image.material = null;
					Outline[] monthComp = YearText.GetComponents<Outline>();
					if (monthComp.Length > 1)
					{
						monthComp[0].effectColor = yearColor;
						monthComp[1].enabled = true;
						YearBtn.onClick.RemoveAllListeners();
						YearBtn.onClick.AddListener(OnBtnClick2);
						YearText.text = LanguageSystem.Instance.getText("button", "zi-goumai");
					}

					break;
			}
		}

        public override void OnBtnClick()
        {
        	base.OnBtnClick();
	        // The entry found by rechargeId is used directly in both branches below.
	        var dd = StaticHttpData.Instance.GetBuyRechargeByID(mGiftPackageVODetail.rechargeId);
			// In examine state the purchase skips the order flow and posts the entry id with type
			// 5 to ExcShop.buy; the reply handler is empty, so nothing in the dialog changes from
			// the response.
			if (ActivitySwitch.Instance.IsExamineState())
		    {
			    WWWForm wwwForm = new WWWForm();
			    wwwForm.AddField("id", dd.id);
			    wwwForm.AddField("type", 5);
			    Debug.LogError("MONTHCARD-----------");
			    HTTP.JsonAct("?act=ExcShop.buy", wwwForm, ret =>
			    {
			    });
		    }
		    else
		    {
				RechargeModel.Instance.CreateOrder(dd);
		    }
        }

		/// <summary>
		/// Sends the player to the bazaar's month card page to collect the reward, then closes this
		/// dialog.
		/// </summary>
		private void JumpView()
		{
			BazaarViewController.Instance.Show(BazaarViewController.AllBazaarSubtype.MonthCard);
			close();
		}

		public override void OnBtnClick2()
		{
			base.OnBtnClick2();
			// Same flow as OnBtnClick, but for the second recharge entry, rechargeId2.
			var dd = StaticHttpData.Instance.GetBuyRechargeByID(mGiftPackageVODetail.rechargeId2);
		    if (ActivitySwitch.Instance.IsExamineState())
		    {
			    WWWForm wwwForm = new WWWForm();
			    wwwForm.AddField("id", dd.id);
			    wwwForm.AddField("type", 5);
			    Debug.LogError("MONTHCARD-----------");
			    HTTP.JsonAct("?act=ExcShop.buy", wwwForm, ret =>
			    {
			    });
		    }
		    else
		    {
			    RechargeModel.Instance.CreateOrder(dd);
		    }
		}

		/// <summary>
		/// Creates a single FirstPackage item icon under the top message container at unit scale
		/// and animates it toward offset (60, -400).
		/// </summary>
		private void GetItem()
		{
			GameObject itemView = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", TopMsgController.Instance.container);
			PackageInfoVO packageItem = new PackageInfoVO();
			packageItem.itemId = ItemIdEnum.FirstPackage;
			packageItem.num = 1;
			itemView.GetComponent<View.Activity.ItemIconView>().Init(packageItem, null, false, 0);
			itemView.transform.localScale = new Vector3(1f, 1f, 1f);
			TopMsgController.Instance.ShowItemMove(itemView, new Vector2(60f, -400f), 0.5f, 0.5f);
		}
    }
}
