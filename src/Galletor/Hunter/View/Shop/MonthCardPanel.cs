/*
 * Shows two purchasable cards whose buttons move between buy, claim and greyed views according to
 * GiftPackageModel.monthState and yearState. OnEnable subscribes to OnMonthCardUpdateEvent and
 * calls Refresh, which passes those states to Set28Panel and Set88Panel and then asks the shop
 * view to refresh its server data. OnDisable unsubscribes, so updates arrive only while the panel
 * is active. Buying goes either through RechargeModel.CreateOrder or through an ExcShop.buy
 * request that refreshes on reply. Claiming goes through GetMonthCard, which marks the card as
 * claimed locally. Awake fills sprites and labels once from recharge entries of types 7, 2 and 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.GiftPackage;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Shop
{
    public class MonthCardPanel : SubNormalShopPanel
    {
        /// <summary>
        /// Each button must hold children named BuyImg, GetImg and DiamongBuy; after any Set call
        /// exactly one of them is visible.
        /// </summary>
        public Button Buy28Btn;

        public Button Buy88Btn;

        public override void Init()
        {
        }

        private void Refresh()
        {
            Debug.Log((object)"MonthCardPanel-----------------------Refresh");
            // The enum states are cast to int: 0 selects the buy view, 1 the claim view, and any
            // other value the greyed view.
            Set28Panel((int)Singleton<GiftPackageModel>.Instance.monthState);
            Set88Panel((int)Singleton<GiftPackageModel>.Instance.yearState);
            // Called on every Refresh, including the ones that follow ExcShop.buy replies, after
            // both buttons are set.
            ShopController.Instance.View.OnRefreshOfSeverData();
        }

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable ties event delivery to the panel
            // being active; each enable also re-reads the model through Refresh.
            EventManager.Instance.RegisterEvent(EventKey.OnMonthCardUpdateEvent, OnMonthCardUpdate, EventManager.Priority.low);
            Refresh();
        }

        private void OnDisable()
        {
            EventManager.Instance.RemoveListening(EventKey.OnMonthCardUpdateEvent, OnMonthCardUpdate);
        }

        private void OnMonthCardUpdate(object[] mess)
        {
            // Ignores the event payload and redraws from the model.
            Refresh();
        }

        /// <summary>
        /// Sets Buy28Btn from a state value using recharge type 7; GetMonthCard also calls it with
        /// 2 to grey the button right after a claim.
        /// </summary>
        private void Set28Panel(int status)
        {
            if (status == 0)
            {
                RechargeVO buyRechargeByType = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType(7);
                // The DiamongBuy label replaces BuyImg only when the entry has diamond_buy 1 and
                // IsExamineState is true; in every other case BuyImg shows.
                if (buyRechargeByType.diamond_buy == 1 && ActivitySwitch.Instance.IsExamineState())
                {
                    Buy28Btn.transform.Find("DiamongBuy").gameObject.SetActive(true);
                    Buy28Btn.transform.Find("BuyImg").gameObject.SetActive(false);
                }
                else
                {
                    Buy28Btn.transform.Find("DiamongBuy").gameObject.SetActive(false);
                    Buy28Btn.transform.Find("BuyImg").gameObject.SetActive(true);
                }
                Buy28Btn.transform.Find("GetImg").gameObject.SetActive(false);
                Buy28Btn.onClick.RemoveAllListeners();
                Buy28Btn.onClick.AddListener(delegate
                {
                    // The entry is fetched again at click time, so the handler uses whatever
                    // StaticHttpData holds then rather than the value read when the view was set.
                    RechargeVO buyRechargeByType2 = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType(7);
                    // When diamond_buy is 1, rmb is read as a diamond price and must parse as an
                    // integer: rmb "300" with 250 diamonds shows the no-diamond dialog and stops.
                    // With diamond_buy 0 the short-circuit skips the parse entirely.
                    if (buyRechargeByType2.diamond_buy == 1 && Singleton<UserModel>.Instance.Diamond < int.Parse(buyRechargeByType2.rmb))
                    {
                        DialogSystem.Instance.ShowNoDiamondDialog(Singleton<LanguageSystem>.Instance.getText("common", "no diamond"));
                        return;
                    }
                    // Only diamond_buy 0 outside the examine state goes to CreateOrder; the
                    // examine state, or diamond_buy 1 with enough diamonds, posts ExcShop.buy with
                    // the entry id and type 5 instead.
                    if (!ActivitySwitch.Instance.IsExamineState() && buyRechargeByType2.diamond_buy == 0)
                    {
                        Singleton<RechargeModel>.Instance.CreateOrder(buyRechargeByType2);
                    }
                    else
                    {
                        WWWForm wWWForm3 = new WWWForm();
                        wWWForm3.AddField("id", buyRechargeByType2.id);
                        wWWForm3.AddField("type", 5);
                        Debug.LogError((object)"MONTHCARD-----------");
                        // The reply only triggers Refresh, which redraws from the states already
                        // held in GiftPackageModel.
                        HTTP.JsonAct("?act=ExcShop.buy", wWWForm3, delegate
                        {
                            Refresh();
                        });
                    }
                });
            }
            else if (status == 1)
            {
                Buy28Btn.transform.Find("BuyImg").gameObject.SetActive(false);
                Buy28Btn.transform.Find("GetImg").gameObject.SetActive(true);
                Buy28Btn.transform.Find("DiamongBuy").gameObject.SetActive(false);
                // Clearing the material and re-enabling interaction undo a greyed view left by an
                // earlier call, since the same button object is reused across states.
                Buy28Btn.GetComponent<Image>().material = null;
                Buy28Btn.transform.Find("GetImg").GetComponent<MyText>().SetGrey(false);
                Buy28Btn.interactable = true;
                Buy28Btn.onClick.RemoveAllListeners();
                // Listeners are replaced so a click claims the reward instead of buying.
                Buy28Btn.onClick.AddListener(delegate
                {
                    GetMonthCard(7);
                });
            }
            else
            {
                // Any state other than 0 or 1 ends here: the button greys and is disabled. Its old
                // listeners stay attached but cannot fire while interactable is false.
                Buy28Btn.transform.Find("BuyImg").gameObject.SetActive(false);
                Buy28Btn.transform.Find("GetImg").gameObject.SetActive(true);
                Buy28Btn.transform.Find("DiamongBuy").gameObject.SetActive(false);
                Material material = Resources.Load<Material>("Materials/Grey Material");
                Buy28Btn.GetComponent<Image>().material = material;
                Buy28Btn.transform.Find("GetImg").GetComponent<MyText>().SetGrey(true);
                Buy28Btn.interactable = false;
            }
        }

        /// <summary>
        /// Mirrors Set28Panel for Buy88Btn, using recharge type 2 and GetMonthCard(2). The two
        /// methods share no code, so a change to one branch rule reaches only one card unless it is
        /// made in both.
        /// </summary>
        private void Set88Panel(int status)
        {
            if (status == 0)
            {
                RechargeVO buyRechargeByType = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType(2);
                if (buyRechargeByType.diamond_buy == 1 && ActivitySwitch.Instance.IsExamineState())
                {
                    Buy88Btn.transform.Find("DiamongBuy").gameObject.SetActive(true);
                    Buy88Btn.transform.Find("BuyImg").gameObject.SetActive(false);
                }
                else
                {
                    Buy88Btn.transform.Find("DiamongBuy").gameObject.SetActive(false);
                    Buy88Btn.transform.Find("BuyImg").gameObject.SetActive(true);
                }
                Buy88Btn.transform.Find("GetImg").gameObject.SetActive(false);
                Buy88Btn.onClick.RemoveAllListeners();
                Buy88Btn.onClick.AddListener(delegate
                {
                    RechargeVO buyRechargeByType2 = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType(2);
                    if (buyRechargeByType2.diamond_buy == 1 && Singleton<UserModel>.Instance.Diamond < int.Parse(buyRechargeByType2.rmb))
                    {
                        DialogSystem.Instance.ShowNoDiamondDialog(Singleton<LanguageSystem>.Instance.getText("common", "no diamond"));
                        return;
                    }
                    if (!ActivitySwitch.Instance.IsExamineState() && buyRechargeByType2.diamond_buy == 0)
                    {
                        Singleton<RechargeModel>.Instance.CreateOrder(buyRechargeByType2);
                    }
                    else
                    {
                        WWWForm wWWForm3 = new WWWForm();
                        wWWForm3.AddField("id", buyRechargeByType2.id);
                        wWWForm3.AddField("type", 5);
                        Debug.LogError((object)"VIPWEEK-----------");
                        HTTP.JsonAct("?act=ExcShop.buy", wWWForm3, delegate
                        {
                            Refresh();
                        });
                    }
                });
            }
            else if (status == 1)
            {
                Buy88Btn.transform.Find("BuyImg").gameObject.SetActive(false);
                Buy88Btn.transform.Find("GetImg").gameObject.SetActive(true);
                Buy88Btn.transform.Find("DiamongBuy").gameObject.SetActive(false);
                Buy88Btn.GetComponent<Image>().material = null;
                Buy88Btn.transform.Find("GetImg").GetComponent<MyText>().SetGrey(false);
                Buy88Btn.interactable = true;
                Buy88Btn.onClick.RemoveAllListeners();
                Buy88Btn.onClick.AddListener(delegate
                {
                    GetMonthCard(2);
                });
            }
            else
            {
                Buy88Btn.transform.Find("BuyImg").gameObject.SetActive(false);
                Buy88Btn.transform.Find("GetImg").gameObject.SetActive(true);
                Buy88Btn.transform.Find("DiamongBuy").gameObject.SetActive(false);
                Material material = Resources.Load<Material>("Materials/Grey Material");
                Buy88Btn.GetComponent<Image>().material = material;
                Buy88Btn.transform.Find("GetImg").GetComponent<MyText>().SetGrey(true);
                Buy88Btn.interactable = false;
            }
        }

        /// <summary>
        /// Wires both buttons for buying regardless of model state, using recharge types 0 and 2.
        /// Unlike the Set methods, it shows DiamongBuy whenever diamond_buy is 1, without checking
        /// the examine state.
        /// </summary>
        private void SetBuyPanel()
        {
            RechargeVO buyRechargeByType = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType(0);
            if (buyRechargeByType.diamond_buy == 1)
            {
                Buy28Btn.transform.Find("DiamongBuy").gameObject.SetActive(true);
                Buy28Btn.transform.Find("BuyImg").gameObject.SetActive(false);
            }
            else
            {
                Buy28Btn.transform.Find("DiamongBuy").gameObject.SetActive(false);
                Buy28Btn.transform.Find("BuyImg").gameObject.SetActive(true);
            }
            Buy28Btn.transform.Find("GetImg").gameObject.SetActive(false);
            RechargeVO buyRechargeByType2 = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType(2);
            if (buyRechargeByType2.diamond_buy == 1)
            {
                Buy88Btn.transform.Find("DiamongBuy").gameObject.SetActive(true);
                Buy88Btn.transform.Find("BuyImg").gameObject.SetActive(false);
            }
            else
            {
                Buy88Btn.transform.Find("DiamongBuy").gameObject.SetActive(false);
                Buy88Btn.transform.Find("BuyImg").gameObject.SetActive(true);
            }
            Buy88Btn.transform.Find("GetImg").gameObject.SetActive(false);
            Buy28Btn.onClick.RemoveAllListeners();
            Buy28Btn.onClick.AddListener(delegate
            {
                RechargeVO buyRechargeByType3 = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType(0);
                if (buyRechargeByType3.diamond_buy == 1 && Singleton<UserModel>.Instance.Diamond < int.Parse(buyRechargeByType3.rmb))
                {
                    DialogSystem.Instance.ShowNoDiamondDialog(Singleton<LanguageSystem>.Instance.getText("common", "no diamond"));
                }
                else if (ActivitySwitch.Instance.IsExamineState())
                {
                    WWWForm wWWForm3 = new WWWForm();
                    wWWForm3.AddField("id", buyRechargeByType3.id);
                    wWWForm3.AddField("type", 5);
                    Debug.LogError((object)"VIPWEEK-----------");
                    HTTP.JsonAct("?act=ExcShop.buy", wWWForm3, delegate
                    {
                        Refresh();
                    });
                }
                else
                {
                    Singleton<RechargeModel>.Instance.CreateOrder(buyRechargeByType3);
                }
            });
            Buy88Btn.onClick.RemoveAllListeners();
            Buy88Btn.onClick.AddListener(delegate
            {
                RechargeVO buyRechargeByType4 = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType(2);
                if (buyRechargeByType4.diamond_buy == 1 && Singleton<UserModel>.Instance.Diamond < int.Parse(buyRechargeByType4.rmb))
                {
                    DialogSystem.Instance.ShowNoDiamondDialog(Singleton<LanguageSystem>.Instance.getText("common", "no diamond"));
                }
                else if (ActivitySwitch.Instance.IsExamineState())
                {
                    WWWForm wWWForm = new WWWForm();
                    wWWForm.AddField("id", buyRechargeByType4.id);
                    wWWForm.AddField("type", 5);
                    Debug.LogError((object)"VIPWEEK-----------");
                    HTTP.JsonAct("?act=ExcShop.buy", wWWForm, delegate
                    {
                        Refresh();
                    });
                }
                else
                {
                    Singleton<RechargeModel>.Instance.CreateOrder(buyRechargeByType4);
                }
            });
        }

        /// <summary>
        /// Posts the card type to Recharge.getRechargeMonthAward. After the server replies and the
        /// received dialog's callback runs, it greys the matching button and stores hasget in the
        /// model. Only types 7 and 2 change anything locally; any other type still posts but leaves
        /// the view untouched.
        /// </summary>
        private void GetMonthCard(int type)
        {
            WWWForm wWWForm = new WWWForm();
            // The type is the only form field, and the reply body is not read by the callback.
            wWWForm.AddField("type", type);
            HTTP.JsonAct("?act=Recharge.getRechargeMonthAward", wWWForm, delegate
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("GiftItem", "received"), delegate
                {
                    if (type == 7)
                    {
                        Set28Panel(2);
                        // Refresh redraws from these model states, so storing hasget carries the
                        // claim into later refreshes such as the next OnEnable.
                        Singleton<GiftPackageModel>.Instance.monthState = GiftPackageModel.MonthCardState.hasget;
                    }
                    if (type == 2)
                    {
                        Set88Panel(2);
                        Singleton<GiftPackageModel>.Instance.yearState = GiftPackageModel.MonthCardState.hasget;
                    }
                });
            });
        }

        private void Awake()
        {
            // Unity runs this once per instance, before the first OnEnable, so labels exist before
            // Refresh first toggles them. Buy labels format the rmb of types 7 and 2 into the
            // localised buy text. The info texts format each entry's diamond and diamond_eveyday
            // into a template from getReplaceTxt.
            string path = ResourceManager.GetPath(false, true, "monthCard/yuekapic1");
            transform.Find("LeftCard/CardImg").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);
            path = ResourceManager.GetPath(false, true, "monthCard/yuekapic2");
            transform.Find("RightCard/CardImg").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);
            transform.Find("LeftCard/TopName").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zhaocaiyueka");
            transform.Find("RightCard/TopName").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zhizunyueka");
            RechargeVO buyRechargeByType = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType(7);
            RechargeVO buyRechargeByType2 = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType(2);
            transform.Find("LeftCard/ButtonInfo/BuyBtn/BuyImg").GetComponent<MyText>().text = string.Format(Singleton<LanguageSystem>.Instance.getText("button", "buy"), buyRechargeByType.rmb);
            transform.Find("LeftCard/ButtonInfo/BuyBtn/GetImg").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-lingqu");
            transform.Find("RightCard/ButtonInfo/BuyBtn/BuyImg").GetComponent<MyText>().text = string.Format(Singleton<LanguageSystem>.Instance.getText("button", "buy"), buyRechargeByType2.rmb);
            transform.Find("RightCard/ButtonInfo/BuyBtn/GetImg").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-lingqu");
            transform.Find("LeftCard/ButtonInfo/InfoGO/Text").GetComponent<Text>().text = string.Format(Singleton<LanguageSystem>.Instance.getReplaceTxt("shop", "monthcard"), buyRechargeByType.diamond, buyRechargeByType.diamond_eveyday);
            transform.Find("RightCard/ButtonInfo/InfoGO/Text").GetComponent<Text>().text = string.Format(Singleton<LanguageSystem>.Instance.getReplaceTxt("shop", "forevercard"), buyRechargeByType2.diamond, buyRechargeByType2.diamond_eveyday);
            // The DiamongBuy labels show the raw rmb string of types 0 and 2 with no formatting.
            transform.Find("LeftCard/ButtonInfo/BuyBtn/DiamongBuy/BuyImg").GetComponent<MyText>().text = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType(0).rmb;
            transform.Find("RightCard/ButtonInfo/BuyBtn/DiamongBuy/BuyImg").GetComponent<MyText>().text = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType(2).rmb;
        }
    }
}
