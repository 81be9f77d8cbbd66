/*
 * Drives one entry in a recharge list in one of three modes. Init shows a diamond pack, adding
 * first-purchase text if it has not been bought, and a click creates an order. InitWeek shows a
 * VIP weekly pack with a remaining-purchase count; a click checks the VIP level, asks for
 * confirmation, then posts ExcShop.buy and runs the caller's callback on reply. InitMonthCard
 * shows the month card, and a click opens the month card dialog with RechargeClick as its purchase
 * action. Each mode clears the button's listeners first, so a reused entry responds only to its
 * latest mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Activity;

namespace Galletor.Hunter.View.Recharge
{
    public class RechargeDetail : MonoBehaviour
    {
        public Image IconImage;
        public Text DiamondText;
        public Text InfoText;
        public GameObject Price;
        public GameObject Recommend;
        public Text RecommendText;
        private RechargeVO _rechargeInfo;
        /// <summary>
        /// Set only by InitWeek; for type 4 entries a value of 0 blocks purchase in both BuyVipWeek
        /// and RechargeClick.
        /// </summary>
        private int _remainnumber;
        private bool _hasbuy;
        void Start()
        {
            
        }
        void OnDispose()
        {
            
        }

        /// <summary>
        /// Set only by InitWeek and invoked when the ExcShop.buy reply arrives.
        /// </summary>
        private Action _callback;
        public void Init(RechargeVO info,bool hasBuy)
        {
            _rechargeInfo = info;
            _hasbuy = hasBuy;
            SetNormalInfo();
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener (RechargeClick);
        }

        public void InitWeek(RechargeVO Info, int remainNum,Action callback)
        {
            _callback = callback;
            _rechargeInfo = Info;
            _remainnumber = remainNum;
            SetNormalWeekInfo();
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(RechargeWeek);
        }

        public void InitMonthCard(RechargeVO info,bool hasBuy)
        {
	        _rechargeInfo = info;
	        IconImage.overrideSprite = ResourcesUtil.LoadSprite("icon/Recharge/" + _rechargeInfo.icon);
	        DiamondText.text = LanguageSystem.Instance.getText("recharge", "month card");
	        InfoText.text = LanguageSystem.Instance.getText("recharge", "month card info");
	        Price.transform.Find("Text").GetComponent<Text>().text = string.Format(LanguageSystem.Instance.getText("recharge", "price text"), _rechargeInfo.rmb);
	        GetComponent<Button>().onClick.RemoveAllListeners();
	        GetComponent<Button>().onClick.AddListener(GetMonthCardDialog);
        }

        private void SetNormalInfo()
        {
            IconImage.overrideSprite = ResourcesUtil.LoadSprite("icon/Recharge/" + _rechargeInfo.icon);
			// The diamond count is followed directly by the localized word, for example 60
			// followed by the diamond text.
			DiamondText.text = _rechargeInfo.diamond + LanguageSystem.Instance.getText("common", "diamond");

			// The recommend badge is hidden only for type 6 entries.
			Recommend.SetActive(_rechargeInfo.type!=6);
			RecommendText.text = LanguageSystem.Instance.getText("recharge", "recommend");
            InfoText.text = _rechargeInfo.desc;
            if(!_hasbuy)
            {
                // For a pack not yet bought, the description key is built from the id, so id 3
                // reads "info text3", followed by the first-buy text.
                InfoText.text = LanguageSystem.Instance.getText("recharge", "info text" + _rechargeInfo.id) + LanguageSystem.Instance.getText("recharge", "first buy");
            }
            Price.transform.Find("Text").GetComponent<Text>().text = string.Format(LanguageSystem.Instance.getText("recharge", "price text"), _rechargeInfo.rmb);
        }

        private void SetNormalWeekInfo()
        {
	        if (_rechargeInfo != null)
	        {
		        IconImage.overrideSprite = ResourcesUtil.LoadSprite("icon/Recharge/" + _rechargeInfo.icon);
		        DiamondText.text = _rechargeInfo.product_name;
		        InfoText.text = _rechargeInfo.desc;
		        Recommend.SetActive(_rechargeInfo.type!=6);
		        RecommendText.text = string.Format(LanguageSystem.Instance.getText("recharge", "xiangou"), _rechargeInfo.VIP_lv);
		        // For diamond-priced packs, rmb is shown raw under the DiamondBuy child as a
		        // diamond amount; otherwise it is formatted as a money price.
		        if (_rechargeInfo.diamond_buy == 1)
		        {
			        Price.transform.Find("DiamondBuy").gameObject.SetActive(true);
			        Price.transform.Find("DiamondBuy").Find("Text").GetComponent<Text>().text = _rechargeInfo.rmb;
		        }
		        else
		        {
			        Price.transform.Find("Text").GetComponent<Text>().text = string.Format(LanguageSystem.Instance.getText("recharge", "price text"), _rechargeInfo.rmb);
		        }
	        }
        }

        private void RechargeWeek()
        {
	        // Purchase needs the player's Viplv to be at least the entry's VIP_lv; with VIP_lv 5
	        // and Viplv 4 the warning shows and nothing is bought.
	        if (UserModel.Instance.Viplv < _rechargeInfo.VIP_lv)
	        {
		       //需要VIP等级达到x
		        DialogSystem.Instance.ShowConfirmDialog("VIP等级不够", null, null);
		        return;
	        }
	        // BuyVipWeek runs only if the player confirms this dialog.
	        DialogSystem.Instance.ShowAffirmDialog(String.Format(LanguageSystem.Instance.getText("common", "goumailibao"), _rechargeInfo.rmb, _rechargeInfo.product_name), LanguageSystem.Instance.getText("common", "libaotips"), BuyVipWeek, null,false);
        }

        public void BuyVipWeek()
        {
	        if (_rechargeInfo.type == 4)
	        {
		        if (_remainnumber == 0)
		        {
			        DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("recharge", "timesover"), null, null);
					return;
		        }
		        else if (_rechargeInfo.diamond_buy == 1&&UserModel.Instance.Diamond<int.Parse(_rechargeInfo.rmb))
		        {
			        DialogSystem.Instance.ShowNoDiamondDialog(LanguageSystem.Instance.getText("common", "no diamond"));
			        return;
		        }
	        }
	        // The form carries the entry id and type 5, the same request shape NewMonthCardDialog
	        // uses in examine state.
	        WWWForm wwwForm = new WWWForm();
	        wwwForm.AddField("id", _rechargeInfo.id);
	        wwwForm.AddField("type", 5);
	        Debug.LogError("VIPWEEK-----------");
	        HTTP.JsonAct("?act=ExcShop.buy", wwwForm, ret =>
	        {
		        _callback();
	        });
        }
        private void RechargeClick()
        {
	        if (_rechargeInfo.type == 4)
	        {
		        if (_remainnumber == 0)
		        {
			        DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("recharge", "timesover"), null, null);
			        return;
		        }
	        }
	        // The analytics value is the item-click label with the entry id appended.
	        AnalySDKManager.TrackEvent(AnalySdkKey.RechargeView.ToString(), AnalySdkValue.RechargeView_ItemClick.ToString() + _rechargeInfo.id);//充值界面 道具购买点击
	        RechargeModel.Instance.CreateOrder(_rechargeInfo);
        }

		private void GetMonthCardDialog()
	    {
		    // RechargeClick is handed to the dialog as its purchase action.
		    DialogSystem.Instance.ShowBuyMonthCardDialog(RechargeClick);
	    }
    }
}
