/*
 * Drives one shop button that either starts a purchase or claims a reward, depending on what the
 * server reports. Awake fills the background and labels and subscribes to PayGoodsReachEvent. Init
 * and each payment event call Refresh, which queries User.getGrowth and routes to NotBuy or
 * hasBuy. A claim posts User.getGrowthAward and greys the button locally once the dialog is
 * confirmed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Shop
{
    public class GrowthPanel : SubNormalShopPanel
    {
        /// <summary>
        /// Expected to hold children named BuyImg and GetImg; NotBuy and hasBuy each leave exactly
        /// one of them visible.
        /// </summary>
        public Button BuyBtn;

        public override void Init()
        {
            Refresh();
        }

        private void Refresh()
        {
            LanvavoSdkManager.Instance.IOSLog("Refresh");
            // The reply is handled in a callback, so the button keeps its previous look until the
            // server answers. A user_growth_money of zero means nothing is bought yet; any other
            // value passes the diamond field to hasBuy.
            HTTP.JsonAct("?act=User.getGrowth", null, delegate(GameResponse ret)
            {
                if ((int)ret.data["user_growth_money"] == 0)
                {
                    LanvavoSdkManager.Instance.IOSLog("NotBuy");
                    NotBuy();
                }
                else
                {
                    LanvavoSdkManager.Instance.IOSLog("diamond");
                    hasBuy((int)ret.data["diamond"]);
                }
            });
        }

        private void OnDestroy()
        {
            // Pairs with the RegisterEvent call in Awake so a destroyed panel is no longer called
            // back.
            EventManager.Instance.RemoveListening(EventKey.PayGoodsReachEvent, SDKPaySuccess);
        }

        private void SDKPaySuccess(object[] mess)
        {
            // Re-queries the server after a pay-goods event so the button can switch from buying
            // to claiming.
            Refresh();
        }

        private void NotBuy()
        {
            BuyBtn.transform.Find("BuyImg").gameObject.SetActive(true);
            BuyBtn.transform.Find("GetImg").gameObject.SetActive(false);
            // Refresh can run many times; without clearing first, each run would add another
            // handler and one click would create several orders.
            BuyBtn.onClick.RemoveAllListeners();
            BuyBtn.onClick.AddListener(delegate
            {
                // The type 3 recharge entry is looked up at click time, not when the button is set
                // up.
                RechargeVO buyRechargeByType = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType(3);
                Singleton<RechargeModel>.Instance.CreateOrder(buyRechargeByType);
            });
        }

        private void hasBuy(int state)
        {
            LanvavoSdkManager.Instance.IOSLog("state ==" + state);
            BuyBtn.transform.Find("BuyImg").gameObject.SetActive(false);
            BuyBtn.transform.Find("GetImg").gameObject.SetActive(true);

            // A diamond value of 0 greys and disables the button; any other value, such as 50,
            // leaves it clickable and wired to GetGrowth.
            if (state == 0)
            {
                Material material = Resources.Load<Material>("Materials/Grey Material");
                BuyBtn.GetComponent<Image>().material = material;
                BuyBtn.transform.Find("GetImg").GetComponent<MyText>().SetGrey(true);
                BuyBtn.interactable = false;
            }
            else
            {
                BuyBtn.GetComponent<Image>().material = null;
                BuyBtn.transform.Find("GetImg").GetComponent<MyText>().SetGrey(false);
                BuyBtn.interactable = true;
                BuyBtn.onClick.RemoveAllListeners();
                BuyBtn.onClick.AddListener(GetGrowth);
            }
        }

        private void GetGrowth()
        {
            HTTP.JsonAct("?act=User.getGrowthAward", null, delegate
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("GiftItem", "received"), delegate
                {
                    // Greys the button without asking the server again, and only after the dialog
                    // callback runs.
                    hasBuy(0);
                });
            });
        }

        private void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Shop/chengzhangjijin");
            transform.Find("BG").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);
            path = ResourceManager.GetPath(false, true, "Shop/158buy");
            BuyBtn.transform.Find("BuyImg").GetComponent<MyText>().text = string.Format(Singleton<LanguageSystem>.Instance.getText("button", "buy"), Singleton<StaticHttpData>.Instance.GetBuyRechargeByID(9).rmb);
            BuyBtn.transform.Find("GetImg").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "GetAward-2");
            EventManager.Instance.RegisterEvent(EventKey.PayGoodsReachEvent, SDKPaySuccess, EventManager.Priority.low);
        }
    }
}
