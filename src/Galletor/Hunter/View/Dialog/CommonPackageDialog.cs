/*
 * Shows a gift-package offer and sells it. InitGiftPackage stores the package detail, loads its
 * background from the CDN, binds the buy button and raises SetupLuckBtnStateEvent with the package
 * name. A buy click looks up the recharge entry by rechargeId and creates an order; on success it
 * logs an analytics event and shows a confirmation whose OK closes the dialog. A mask click either
 * points the HUD luck button at the next gift package and closes toward it, or closes plainly when
 * GetNextGiftPackage returns null.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Bazaar;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Model.GiftPackage;
using Galletor.Hunter.Model.Recharging;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Recharge/CommonPackageDialog")]
    public class CommonPackageDialog : Galletor.Hunter.Framework.Dialog.DialogBase
    {
        public RawImage bg;
        public Button GetPackageBtn;
        public Text ButtonTxt;

        public CommonPackageDialog()
            : base()
        {
            
        }

        protected override void Awake()
        {
        }
		protected override void OnShow()
		{
			base.OnShow();
			// Dims the backdrop to 70% opacity once the base show logic has run.
			SetBackMaskAlpha(0.7f);
		}

		public override void OnMaskClick(BaseEventData arg0)
		{
			GiftPackageVODetail giftPackageVODetail = GiftPackageModel.Instance.GetNextGiftPackage();
			if (giftPackageVODetail != null)
			{
				// The HUD luck button is made visible and relabelled before the close effect reads
				// its position.
				HUDController.Instance.View.LuckBtnTxt.text = mGiftPackageVODetail.iconTxt;
				HUDController.Instance.CheckToLuckButtonBtn(true);

			    // The close effect is queued for the next frame, so the luck button's position is
			    // read after the HUD calls above have run.
			    M6Main.Instance.ExecuteAtNextFrame(() =>
			    {
			        closeEffect(HUDController.Instance.View.LuckBtn.transform.position);

			    });

			}
			else
			{
				closeEffect();
			}
		}

        /// <summary>
        /// The detail is stored whether or not it has an image path; its buttonTxt and name are
        /// read below, so the caller must pass a non-null detail.
        /// </summary>
        public override void InitGiftPackage(GiftPackageVODetail giftPackageVODetail)
        {
			mGiftPackageVODetail = giftPackageVODetail;
			if (giftPackageVODetail != null && giftPackageVODetail.imagePath != null)
			{
				CDNDownloadController.Instance.SetupGiftTexture(giftPackageVODetail.imagePath, bg);
			}

			GetPackageBtn.onClick.AddListener(OnBtnClick);
			ButtonTxt.text = giftPackageVODetail.buttonTxt;
			EventManager.Instance.TriggerEvent(EventKey.SetupLuckBtnStateEvent, new KeyValuePair<bool, string>(true, giftPackageVODetail.name));
        }

		public override void OnBtnClick()
		{
			// When no recharge entry matches rechargeId, the click does nothing.
			RechargeVO info = StaticHttpData.Instance.GetBuyRechargeByID(mGiftPackageVODetail.rechargeId);
			if (info != null)
			{
				// The package detail is passed as the last argument along with the order, and the
				// second callback is left null.
				RechargeModel.Instance.CreateOrder(info, (object mess) =>
				{
					AnalySDKManager.TrackEvent(AnalySdkKey.RechargeView, AnalySdkValue.RechargeView_ItemBuySuccess);//充值界面 购买道具成功次数
					//充值成功回调
					DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("recharge", "success"), () =>
					{
						close();
					}, null);
				}, null, mGiftPackageVODetail);
			}
		}
    }
}
