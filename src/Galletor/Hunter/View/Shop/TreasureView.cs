/*
 * Drives the chest panel, which has a gold side with a limited number of draws and a diamond side
 * whose single draw is free once a cooldown expires. Init sets localized labels, then fetches
 * Chest.main unless it fetched in the last 60 seconds. It stores the remaining count, cooldown and
 * prices, refreshes the texts and binds the buttons. Each draw handler posts a request, applies
 * any packageChange to PackageModel, shows the awards through DialogSystem.ShowChestAward and asks
 * the bazaar view to refresh. Update counts the cooldown down against server time.
 */
using Galletor.Hunter.Controller.Bazaar;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;
using  UnityEngine;
using UnityEngine.UI;
using System;
namespace Galletor.Hunter.View.Shop
{
    public class TreasureView : SubNormalShopPanel
    {
        public Text LeftOneText;
        public Text LeftTenText;
        public Text LeftLastText;
        public Button LeftOneBtn;
        public Button LeftTenBtn;
        public Text RightOneText;
        public Text RightTenText;
        public Text RightLastText;
        public Button RightOneBtn;
        public Button RightTenBtn;
        public Image DiamondIcon;
     
        /// <summary>
        /// Gold draws left as reported by Chest.main; each successful gold draw lowers it locally
        /// by the number drawn.
        /// </summary>
        private int _goldRemianNum;
        /// <summary>
        /// Seconds until the free diamond draw; any value below 1 counts as free.
        /// </summary>
        private int _cdTime;
        /// <summary>
        /// Price of one gold draw; the ten-draw price is derived as ten times this.
        /// </summary>
        private int _goldPrice;
        private int _diamondPrice;
        /// <summary>
        /// Price of the diamond ten-draw, taken from the server rather than derived.
        /// </summary>
        private int _diamondsPrice;
        /// <summary>
        /// Server time at the last countdown redraw; Update measures elapsed time from here.
        /// </summary>
        private long _serverTime;
        /// <summary>
        /// Server time of the last Chest.main response; 0 means the panel has never loaded.
        /// </summary>
        private int _dataTime;
        public override void Init()
        {
            transform.Find("LeftGold/TopName").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_jinbikaiqi");
            transform.Find("RightDiamond/TopName").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_zuanshikaiqi");
            transform.Find("LeftGold/ButtonInfo/OpenOneBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_kaiqiyiici_lan");
            transform.Find("LeftGold/ButtonInfo/OpenTenBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_kaiqishici_hong");
            transform.Find("RightDiamond/ButtonInfo/OpenOneBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_kaiqiyiici_lan");
            transform.Find("RightDiamond/ButtonInfo/OpenTenBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_kaiqishici_hong");
            // Throttle: with data loaded at 1000, an Init at 1045 returns early and keeps the old
            // values, while one at 1060 fetches again. The labels above are set in both cases.
            if (_dataTime != 0 && TimeManager.NowServer - _dataTime < 60)
            {
                return;
            }
            HTTP.JsonAct("?act=Chest.main", null, (ret) =>
             {
                 _dataTime = TimeManager.NowServer;
                 _goldRemianNum = (int)ret.data["remainNum"];
                 _cdTime = (int)ret.data["cd_time"];
                 _goldPrice = (int)ret.data["gold"];
                 _diamondPrice = (int)ret.data["diamond"];
                 _diamondsPrice = (int)ret.data["diamonds"];
                 // Setprice runs before SetCountDownText because the latter overrides the diamond
                 // icon and single-draw text when the draw is free.
                 Setprice();
                 SetCountDownText();
                 LeftLastText.text= LanguageSystem.Instance.getReplaceTxt("shop", "last time",_goldRemianNum);         
                 // Buttons are bound only after the first response arrives, and rebinding on each
                 // later response is harmless because SetBtnClick clears old listeners.
                 SetBtnClick();
                
                 BazaarViewController.Instance.View.OnRefreshOfSeverData(); 
             }, true);
        }

        /// <summary>
        /// Example: a gold price of 200 shows 200 and 2000. The diamond icon is reactivated here
        /// because SetCountDownText may have hidden it.
        /// </summary>
        private void Setprice()
        {
            LeftOneText.text = _goldPrice.ToString();
            LeftTenText.text = (_goldPrice*10).ToString();
            DiamondIcon.gameObject.SetActive(true);
            RightOneText.text = _diamondPrice.ToString();
            RightTenText.text = _diamondsPrice.ToString();
        }

        private void SetCountDownText()
        {
            // Splits the cooldown seconds into hh:mm:ss; for example, 3725 shows as 01:02:05,
            // followed by the localized "free" text.
            TimeSpan timespan=new TimeSpan(0,0,_cdTime);
            // Resets the baseline so the next Update subtracts only the time elapsed since this
            // redraw.
            _serverTime = TimeManager.NowServer;
            RightLastText.text= string.Format("{0}:{1}:{2}", timespan.Hours.ToString("D2"), timespan.Minutes.ToString("D2"), timespan.Seconds.ToString("D2"))+ LanguageSystem.Instance.getText("shop", "free");
            if (_cdTime <1)
            {
                DiamondIcon.gameObject.SetActive(false);
                RightOneText.text = LanguageSystem.Instance.getText("shop", "free draw");
            }
        }

        void SetBtnClick()
        {
            // Clearing listeners first keeps exactly one handler per button however many times
            // Init's callback runs.
            LeftOneBtn.onClick.RemoveAllListeners();
            LeftOneBtn.onClick.AddListener(() => { goldBtnClick(1); });

            LeftTenBtn.onClick.RemoveAllListeners();
            LeftTenBtn.onClick.AddListener(() => { goldBtnClick(10); });
            RightOneBtn.onClick.RemoveAllListeners();
            RightOneBtn.onClick.AddListener(DiamondOneClick);
            RightTenBtn.onClick.RemoveAllListeners();
            RightTenBtn.onClick.AddListener(DiamondTenClick);
        }

        private void goldBtnClick(int time)
        {
            // Checked locally before any request: with 5 draws left, a ten-draw shows the dialog
            // and sends nothing.
            if (_goldRemianNum < time)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("shop", "time not enough"));
                return;
            }
            if (time ==10)
            {
                AnalySDKManager.TrackEvent(AnalySdkKey.ShopView_Treasure, AnalySdkValue.ShopView_Treasure_OpenGoldTenTimes);
            }
            var sendData = new WWWForm();
            sendData.AddField("count", time);
            HTTP.JsonAct("?act=Chest.goldDraw", sendData, (ret) =>
            {
                // The count is lowered locally instead of being fetched again, so it stays in step
                // until the next Chest.main.
                _goldRemianNum -= time;
                LeftLastText.text = LanguageSystem.Instance.getReplaceTxt("shop", "last time", _goldRemianNum);
                if (ret.data["packageChange"] != null)
                {
                    var packageChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(packageChange);
                }
                PackageInfoVO[] item = ret.data["award"]["items"].GetType<PackageInfoVO[]>();
                // price ends as the buy_price of the last item that has one, and id concatenates
                // the itemIds of items without one; both feed only the Debug.Log below. int.Parse
                // throws on a non-numeric buy_price.
                int price = 0;
                string id = string.Empty;
                foreach (var package in item)
                {
                    if (!string.IsNullOrEmpty(package.ItemVO.buy_price))
                    {
                        price = int.Parse(package.ItemVO.buy_price);
                    }
                    else
                    {
                        id += (package.itemId + "//");
                    }
                }
                Debug.Log("diamond"+price+"longitemid"+id);
                DialogSystem.Instance.ShowChestAward(item);
                BazaarViewController.Instance.View.OnRefreshOfSeverData();
            },true);




        }
        private void DiamondOneClick()
        {
            var sendData = new WWWForm();
            // The server is told whether this is the free draw (0) or a paid draw (1), based on
            // the local cooldown.
            if (_cdTime<1)
            {
                sendData.AddField("isDiamond", 0);
            }
            else
            {
                sendData.AddField("isDiamond", 1);
            }
            
            HTTP.JsonAct("?act=Chest.diamondDrawOne", sendData, (ret) =>
            {
                if (ret.data["packageChange"] != null)
                {
                    var packageChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(packageChange);
                }
                PackageInfoVO[] item = ret.data["award"]["items"].GetType<PackageInfoVO[]>();

                DialogSystem.Instance.ShowChestAward(item);
                // Only a free draw restarts the cooldown, so only then are the new cd_time, price
                // texts and countdown applied; paid draws leave the timer running.
                if (_cdTime < 1)
                {
                    _cdTime = (int) ret.data["cd_time"];
                    Setprice();
                    SetCountDownText();
                }
                BazaarViewController.Instance.View.OnRefreshOfSeverData();

            },true);
        }

        private void DiamondTenClick()
        {
            // Tracked before the request, so it is recorded even when the draw fails.
            AnalySDKManager.TrackEvent(AnalySdkKey.ShopView_Treasure, AnalySdkValue.ShopView_Treasure_OpenDiamondTenTimes);
            HTTP.JsonAct("?act=Chest.diamondDrawTen", null, (ret) =>
             {
                 
                 if (ret.data["packageChange"] != null)
                 {
                     var packageChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                     PackageModel.Instance.ModifyPackage(packageChange);
                 }
                 PackageInfoVO[] item = ret.data["award"]["items"].GetType<PackageInfoVO[]>();
                 Debug.Log("ret.data[award][items]"+ ret.data["award"]["items"]);
                 int price = 0;
                 string id = string.Empty;
                 foreach (var package in item)
                 {
                     if (!string.IsNullOrEmpty(package.ItemVO.buy_price))
                     {
                         price = int.Parse(package.ItemVO.buy_price);
                     }
                     else
                     {
                         id += (package.itemId + "||");
                     }
                 }
                 Debug.Log("diamond" + price + "longitemid" + id);
                 DialogSystem.Instance.ShowChestAward(item);
                 BazaarViewController.Instance.View.OnRefreshOfSeverData();

             }, true);
        }
        /// <summary>
        /// Does nothing while the draw is free. Otherwise, once server time passes _serverTime, it
        /// subtracts the elapsed amount, and SetCountDownText moves the baseline so the same time
        /// is never subtracted twice. Overshoot is possible: a cooldown of 1 with 3 elapsed becomes
        /// -2, which still reads as free.
        /// </summary>
        void Update()
        {
            if (_cdTime < 1)
            {
                return;
            }
            if((TimeManager.NowServer - _serverTime) > 0)
            {
                _cdTime -= (int)(TimeManager.NowServer - _serverTime);
                SetCountDownText();
            }
            
        }


        void Awake()
        {
        }

    }
}
