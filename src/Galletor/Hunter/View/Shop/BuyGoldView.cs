/*
 * Shop panel for buying gold with diamonds, where the price and the gold amount depend on how many
 * purchases were already made. RefreshView asks the server for that count, looks up the
 * configuration row for the next purchase and shows its price and payout. ClickBuyGold makes a
 * purchase, shows the award and calls RefreshView again. Init runs the first refresh only once.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Controller.Bazaar;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Shop
{
    public class BuyGoldView : SubNormalShopPanel
    {

        public Text DiamondPriceText;
        public Text InfoText;
        public Button BuyGoldBtn;
        public Text Times;
        private int number;
        private bool _inited;
        private int firstPrice = 10;
        private int eachTimePrice = 5;
        private bool IsDouble;

        /// <summary>
        /// Proxies ShopController.BuyGoldTime, so the value lives in the controller, not in this
        /// panel.
        /// </summary>
        int _buyGoldTime
        {
            set
            {
                ShopController.Instance.BuyGoldTime = value;
            }
            get
            {
                return ShopController.Instance.BuyGoldTime;
            }
        }

        public override void Init()
        {
            if (_inited) return;
            _inited = true;
            RefreshView();
        }

        private void RefreshView()
        {
            HTTP.JsonAct("?act=HandGold.getInfo", null, delegate (GameResponse ret)
            {
                number = (int)ret.data["number"];
                // Rows are keyed by purchase number: after number purchases, row number + 1 prices
                // the next one. Past the last row, the max-sid row is used.
                Model.VO.Common.GoldPointingVO info = StaticHttpData.Instance.getGoldPointingBySid(number + 1);
                if (info != null)
                {
                    // A need of 0 shows the free label instead of a price.
                    if (info.need == 0)
                    {
                        DiamondPriceText.text = "免费";

                    }
                    else
                    {
                        DiamondPriceText.text = info.need.ToString();
                    }
                    // The gold shown scales with player level; e.g. level 20, gold 100 and
                    // coefficient 2 give 4000.
                    transform.Find("TopPanel/GoldIcon/GoldText/Text").GetComponent<Text>().text = (UserModel.Instance.Level * info.gold * info.coefficient).ToString();

                }
                else
                {
                    info = StaticHttpData.Instance.getGoldPointingbymaxsid();
                    if (info.need == 0)
                    {
                        DiamondPriceText.text = "免费";

                    }
                    else
                    {
                        DiamondPriceText.text = info.need.ToString();
                    }
                    transform.Find("TopPanel/GoldIcon/GoldText/Text").GetComponent<Text>().text = (UserModel.Instance.Level * info.gold * info.coefficient).ToString();
                }
                Times.text = number.ToString();
                BazaarViewController.Instance.View.OnRefreshOfSeverData();
            }, true);
            // Listeners are cleared before adding, so repeated refreshes keep exactly one click
            // handler. This runs right away, not in the response callback.
            BuyGoldBtn.onClick.RemoveAllListeners();
            BuyGoldBtn.onClick.AddListener(ClickBuyGold);

        }

        void ClickBuyGold()
        {
            HTTP.JsonAct("?act=HandGold.main", null, delegate (GameResponse ret)
            {

                // The flag is set when the purchase just made is a multiple of ten; e.g. number 9
                // means this was the tenth purchase.
                if ((number + 1) % 10 == 0)
                {
                    IsDouble = true;
                }
                else
                {
                    IsDouble = false;
                }
                Galletor.Hunter.Controller.TopMsg.TopMsgController.Instance.ShowSlide(ret.data["award"]);
                RefreshView();
            }, true);

        }

        void Awake()
        {
            transform.Find("Title").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_biaoti");
            transform.Find("TopPanel/Times/TwiceAward").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "TwiceAward");
            transform.Find("TopPanel/Times/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "todaytimes");
            transform.Find("TopPanel/Times/RefreshText").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "RefreshText");
            transform.Find("BuyGoldButton/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_dianjin");

        }
    }
}
