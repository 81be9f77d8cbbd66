/*
 * Shows a special-offer gift dialog: on Init it sizes the panel, builds one clickable icon per
 * type-1 discount and selects discount 1, filling the item grid, image and price for the chosen
 * offer. Selecting an offer stores its id in PlayerPrefs under "id", which the buy button later
 * reads to decide between refusing, reporting a full bag, or posting the purchase. Per-offer buy
 * counts come from the SpecialOfferCtrl.main response into data and decide whether the button
 * shows as buyable or bought. OnStart runs a one-second countdown coroutine that starts from the
 * "time" PlayerPrefs value and writes the remaining time into mTime.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Framework.GameTime;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Special/SpecialPackageDialog", EResourcesType.Resources)]
    public class SpecialDialog : DialogBase
    {
        /// <summary>
        /// Discount list reloaded from StaticHttpData each time InitGift or GetGiftprize runs.
        /// </summary>
        private List<DiscountsVO> disVOs = new List<DiscountsVO>();
        Dictionary<int, int> buyGift = new Dictionary<int, int>();
        List<int> buysLists = new List<int>();

        public Transform Gift;
        public Transform GiftGrid;
        public Button mBuy;
        public Text mTime;
        public Transform HuaFei;
        int overTime;
        int actResidueTime = 0;

        struct BuyInfo
        {
            public int id;
            public int buyNum;
        }

        /// <summary>
        /// Buy counts per type-1 discount, appended in the SpecialOfferCtrl.main callback; it is
        /// never cleared here, so calling InitGift again adds further entries.
        /// </summary>
        List<BuyInfo> data = new List<BuyInfo>();
    
        protected override void Awake()
        {
            base.Awake();
            Gift = transform.Find("Panel/Scroll/GiftBag");
            mTime = transform.Find("TimeText").GetComponent<Text>();

            GiftGrid = transform.Find("GiftBagContent").GetComponent<Transform>();

            // mBuy is not looked up here, so it must already be non-null when Awake runs.
            mBuy.onClick.AddListener(BuyGiftBtn);            
        }

        /// <summary>
        /// Reads the offer chosen by GetGiftprize from PlayerPrefs "id"; if that key is absent, a
        /// freshly constructed DiscountsVO is used instead.
        /// </summary>
        private void BuyGiftBtn()
        {
            DiscountsVO vo = new DiscountsVO();
            long dia = UserModel.Instance.Diamond;
            if (PlayerPrefs.HasKey("id"))
            {
                int buyId = PlayerPrefs.GetInt("id");
                vo = StaticHttpData.Instance.GetDiscounts(buyId);
            }
            WWWForm w = new WWWForm();
            w.AddField("id", vo.id);
            // The four branches cover every pairing of enough diamonds and full bag; only enough
            // diamonds with a bag that is not full marks the button bought, stores the id under
            // "succeed" and posts the buy request.
            if (dia < vo.price && !PackageModel.Instance.IsFull)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getReplaceTxt("common", "no diamond"), null, null);
                SetBuyButton(0);
                return;
            }
            if (dia < vo.price && PackageModel.Instance.IsFull)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getReplaceTxt("common", "no diamond"), null, null);
                SetBuyButton(0);
                return;
            }
            if (dia >= vo.price && !PackageModel.Instance.IsFull)
            {                
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getReplaceTxt("dialog", "buy success"), null, null);
                SetBuyButton(1);
                PlayerPrefs.SetInt("succeed", vo.id);
                // The response callback is empty, so nothing here reacts to the server's answer.
                HTTP.JsonAct("?act=SpecialOfferCtrl.buy", w, (response) =>
                {
         
                }, true, false);
            }
            if (dia >= vo.price && PackageModel.Instance.IsFull)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getReplaceTxt("common", "bag full"), null, null);
                SetBuyButton(0);
                return;
            }
        }
        void SetBuyButton(int state)//0可购买；1已购买
        {
            // Any state other than 0 or 1 leaves the button unchanged.
            if (state == 0)
            {
                mBuy.interactable = true;
                mBuy.transform.Find("Image").GetComponent<Image>().overrideSprite = (Sprite)ResourcesUtil.Load("icon/Special/LJGM", typeof(Sprite));
                // The buyable sprite gets a fixed 110x32 size, while the bought sprite below uses
                // its native size.
                mBuy.transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(110, 32);
            }
            if (state == 1)
            {
                mBuy.interactable = false;
                mBuy.transform.Find("Image").GetComponent<Image>().overrideSprite = (Sprite)ResourcesUtil.Load("icon/Special/YGM", typeof(Sprite));
                mBuy.transform.Find("Image").GetComponent<Image>().SetNativeSize();
            }
        }
        /// <summary>
        /// Loads the discount with the given id, sets the button from its buy count, then shows its
        /// picture, item grid and price and saves its id under "id" for BuyGiftBtn.
        /// </summary>
        public void GetGiftprize(int id)
        {
            disVOs = StaticHttpData.Instance.GetAllDiscounts();            
            if (disVOs != null && disVOs.Count > 0)
            {
                DiscountsVO vo = disVOs.Find(s => s.id == id);
                // While data is still empty the button state is left as it was.
                if (data!=null&&data.Count>0)
                {
                    // Find returns a default BuyInfo with buyNum 0 when the id has no entry, so
                    // such an offer counts as still buyable.
                    if (data.Find(a => a.id == id).buyNum < vo.personal_limit)
                    {
                        SetBuyButton(0);
                    }
                    else
                    {
                        SetBuyButton(1);
                    }
                }                
                transform.Find("Huafei/GiftImage").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite("icon/"+vo.name_pic);
                SetItemGrid(vo.item_num);
                PlayerPrefs.SetInt("id", vo.id);
                transform.Find("Huafei/Num").GetComponent<ImgStrView>().SetValue(vo.price);             
            }
        }

        void InitGift()
        {
            // Marks the button bought only when the id stored under "succeed" by BuyGiftBtn is 1.
            int specialBuyBag = PlayerPrefs.GetInt("succeed");
            if (specialBuyBag==1)
            {
                SetBuyButton(1);
            }
            disVOs = StaticHttpData.Instance.GetAllDiscounts();
            HTTP.JsonAct("?act=SpecialOfferCtrl.main", null, delegate (GameResponse ret)
            {
                if (disVOs!=null&&disVOs.Count>0)
                {
                    foreach (DiscountsVO discount in disVOs)
                    {
                        if (discount.type == 1)
                        {
                            BuyInfo info;
                            info = new BuyInfo();
                            info.id = discount.id;
                            // The response holds buy counts keyed by the discount id as a string,
                            // e.g. data["buy"]["3"].
                            info.buyNum = (int)ret.data["buy"][discount.id.ToString()];
                            data.Add(info);
                        }
                    }
                }                                
            }, true, false);                     
            // Icons are built right after the request is issued, from the same discount list,
            // without waiting for its callback.
            if (disVOs !=null&&disVOs.Count>0)
            {
                foreach (DiscountsVO dis in disVOs)
                {
                    if (dis.type == 1)
                    {
                        GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIconSpecial", Gift);
                        go.transform.Find("GiftImage/Icon").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite("icon/" + dis.name_pic);
                        go.transform.Find("GiftImage").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite("icon/" + dis.icon);
                        // Each listener captures its own loop discount, so clicking an icon
                        // selects that offer.
                        go.GetComponent<Button>().onClick.AddListener(delegate
                       {
                           GetGiftprize(dis.id);
                       });
                    }
                }
            }                
        }

        public void Init()
        {
                // The panel is fixed at 450x191 and the scroll area at 470x191 before the icons
                // are created inside it.
                transform.Find("Panel").GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 450);
                transform.Find("Panel").GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 191);
                transform.Find("Panel/Scroll").GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 470);
                transform.Find("Panel/Scroll").GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 191);             

            InitGift();
            // Opens with discount id 1 selected.
            GetGiftprize(1);
        }

        /// <summary>
        /// Parses a list such as "101_3;205_1;": split on ';' gives "101_3", "205_1" and "", the
        /// empty part is skipped, and each part split on '_' gives item id 101 and count 3, shown
        /// as "×3".
        /// </summary>
        void SetItemGrid(string item)
        {
            // Clears earlier icons so switching offers does not stack grids.
            DisplayUtils.DestoryAllChildren(GiftGrid);
            string[] itemstrings1 = item.Split(';');
            for (int i=0;i<itemstrings1.Length;i++)
            {                
                if (string.IsNullOrEmpty(itemstrings1[i]))
                {
                    continue;
                }
                string[] itemstrings2 = itemstrings1[i].Split('_');
                ItemVO vo = new ItemVO();
                vo = StaticHttpData.Instance.GetItem(int.Parse(itemstrings2[0]));
                GameObject gameObject = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", GiftGrid);
                gameObject.transform.Find("Image").GetComponent<Image>().overrideSprite = (Sprite)ResourcesUtil.Load("icon/" + vo.icon, typeof(Sprite));
                gameObject.transform.Find("NumText").GetComponent<Text>().text = "×" + itemstrings2[1];
                PackageInfoVO packageInfo = new PackageInfoVO();
                packageInfo.itemId = int.Parse(itemstrings2[0]);
                packageInfo.num = int.Parse(itemstrings2[1]);
                gameObject.GetComponent<ItemIconView>().Init(packageInfo, delegate (PackageInfoVO clickInfo, object obj)
                {
                    DialogSystem.Instance.ShowItemTipsDialog(clickInfo);
                }, false, 0);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            SpecialCountDownDialog();
        }


        /// <summary>
        /// Without a "time" key, actResidueTime keeps its current value, which starts at 0, so the
        /// loop does not run.
        /// </summary>
        IEnumerator changeTime()
        {
            if (PlayerPrefs.HasKey("time"))
            {
                actResidueTime = PlayerPrefs.GetInt("time");
            }
            // Each pass waits one second and then decrements; at 0 it shows the activity-over
            // dialog, writes 00:00:00 and ends.
            while (actResidueTime > 0)
            {
                yield return new WaitForSeconds(1);
                actResidueTime--;
                if (actResidueTime == 0)
                {
                    DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getReplaceTxt("activity", "activityOver"), null, null);
                }
                // Hours, minutes and seconds from the remaining seconds: 3725 gives 3725/60/60 =
                // 1, 3725/60%60 = 2, 3725%60 = 5, shown as "01:02:05" followed by the localized
                // suffix.
                mTime.text = string.Format("{0:d2}:{1:d2}:{2:d2}" + LanguageSystem.Instance.getReplaceTxt("common", "laterOver"), actResidueTime / 60 / 60, actResidueTime / 60 % 60, actResidueTime % 60);
            }
        }

        public void SpecialCountDownDialog()
        {
            StartCoroutine(changeTime());              
        }     

        public int GetSpecialGiftTime()
        {
            int nowTime = TimeManager.NowServer;
            return nowTime;
        }
       
    }
}
