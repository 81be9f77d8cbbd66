/*
 * Shows one server-wide discount offer, keeps its buy button in step with purchase limits and the
 * time left before it opens, and sends the purchase request. Init must be called after Awake,
 * because Awake creates the itemInfo object that Init fills. Init shows the price and remaining
 * stock, parses the item, and draws its icon through SetItemIcon. It then either starts a
 * one-second countdown to buy_time or settles the button at once. CheckButton decides the button
 * state. BuyGroupGifts checks the bag and diamonds, posts the offer id, and calls the owner's
 * callback when the server returns code 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Dialog;
using System;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Framework.GameTime;



namespace Galletor.Hunter.View.Activity
{
    public class BigDiscountDetail : MonoBehaviour
    {

        public Text PriceNum;

        public GameObject IconGrid;

        public Button BuyBtn;

        public Text Nums;

        public GameObject itemicon;

        PackageInfoVO itemInfo;

        public Image BuyImage;

        public Text time;

 
        /// <summary>
        /// Server-wide purchase count from Init. It is kept with personaltime so the countdown
        /// coroutine can call CheckButton again when it ends.
        /// </summary>
        int severtime;

        int personaltime;

        #region 数据
        public DiscountsVO discount;


        RechargeActivityVO _recharge;

        PackageInfoVO[] _itemInfo;



        int _receive;

        /// <summary>
        /// Seconds from now until the offer's buy_time. ChangeTime lowers it by one each second,
        /// and a value of zero or less at Init means buying is already open.
        /// </summary>
        int _remainTime;

        /// <summary>
        /// Comes from the owning list. It runs after a successful purchase so the list can reload
        /// counts and rebuild its rows.
        /// </summary>
        System.Action _refreshCallback;
        #endregion
        public void Init(DiscountsVO a, int severtimes, int personaltimes, System.Action callback)
        {
            // True means no countdown is running, so CheckButton can apply the real sold-out,
            // bought or buy state straight away.
            var NeedCount =false;
            discount = a;
            severtime = severtimes;
            personaltime = personaltimes;
            _refreshCallback = callback;


            PriceNum.text = a.price.ToString();
            // Shows remaining stock over the limit. For example, service_limit 100 with 30 server
            // purchases reads "70/100".
            Nums.text = LanguageSystem.Instance.getReplaceTxt("activity", "quanfuqinggou") + (a.service_limit - severtimes).ToString() + "/" + a.service_limit;

            // item_num holds an id and a count joined by '_'. For example, "1001_5" gives itemId
            // 1001 and num 5. int.Parse throws if either part is not a number.
            string[] itemid = a.item_num.Split('_');
            itemInfo.itemId = int.Parse(itemid[0]);
            itemInfo.num = int.Parse(itemid[1]);
            SetItemIcon(itemicon, itemInfo);

            DateTime DTime = DateTime.Parse(a.buy_time);


            // buy_time becomes seconds through DateTimeToStamp and is subtracted from
            // TimeManager.NowServer, which gives the seconds left before the offer opens.
            _remainTime = DateTimeToStamp(DTime) - TimeManager.NowServer;

            // While time remains, CheckButton below gets false and shows a grey buy label.
            // ChangeTime calls it again with true once the countdown passes zero.
            if (_remainTime > 0)
            {
                NeedCount = false;
                SpecialCountDown();
                //需要计时
            }

            else
            {
                NeedCount = true;
                time.text = string.Format("{0:d2}:{1:d2}:{2:d2}", 0, 0, 0) + "\n" + LanguageSystem.Instance.getReplaceTxt("activity", "bigdiscount  detail");
                //不需要计时 直接显示界面内容
            }

          CheckButton(personaltimes, severtimes, NeedCount);
        }



        /// <summary>
        /// Returns whole seconds between the given time and the local-time form of 1970-01-01,
        /// which makes it comparable with TimeManager.NowServer. The cast to int drops any fraction
        /// of a second.
        /// </summary>
        private int DateTimeToStamp(System.DateTime time)
        {
			System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0)); // 当地时区
            int timeStamp = (int)(time - startTime).TotalSeconds; // 相差秒数
            return timeStamp;
        }


        public void SpecialCountDown()
        {
            StartCoroutine(ChangeTime());
        }
  
        /// <summary>
        /// Writes hh:mm:ss each second. For example, 3725 seconds shows 01:02:05. The loop also
        /// shows 00:00:00 and exits one second later at -1, then enables the real button state.
        /// </summary>
        IEnumerator ChangeTime()
        {
            while (_remainTime >= 0)
            {
                time.text = string.Format("{0:d2}:{1:d2}:{2:d2}", _remainTime / 60 / 60, (_remainTime / 60) % 60, _remainTime % 60) + "\n" + LanguageSystem.Instance.getReplaceTxt("activity", "bigdiscount  detail");
                yield return new WaitForSeconds(1f);
                _remainTime -= 1;

										}
            print("有没有进行判断");
            CheckButton(personaltime, severtime, true);
        }



        public void Awake()
        {
            
            // Created here once, then reused: Init and Refreshinfo overwrite its itemId and num
            // rather than making a new object.
            itemInfo = new PackageInfoVO();

        }
        /// <summary>
        /// Draws the item on the given icon object in a fixed order: item sprite, click-for-tips
        /// listener, reset of frame and effect, quality frame and effect, level badge, then count
        /// or reincarnation text.
        /// </summary>
        void SetItemIcon(GameObject ItemIcon, PackageInfoVO itemInfo)
        {
            Image img = ItemIcon.transform.Find("Image").GetComponent<Image>();
            // An icon value of "0" means no own sprite, so the item_1 sprite is used instead.
            if (itemInfo.ItemVO.icon == "0")
            {
                img.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                img.overrideSprite = ResourcesUtil.Load("icon/" + itemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            img.SetNativeSize();

            UIUVEffectItem uvEffectItem = ItemIcon.GetComponent<UIUVEffectItem>();
            // Each call adds another listener. The tips dialog gets the same itemInfo object, so
            // it shows whatever that object holds when clicked.
            uvEffectItem.GetComponent<Button>().onClick.AddListener(
                ()=>
                {
                    DialogSystem.Instance.ShowItemTipsDialog(itemInfo, null, PropsController.PropsButton.NullBtn);
				});
            // Resets the frame to the plain icon/0 sprite and removes any old effect, so a redraw
            // does not keep the previous quality's look.
            ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
            if (uvEffectItem != null)
            {
                uvEffectItem.DestoryEffect();
            }
            // Quality 1 and 2 only change the frame colour. Qualities 3 to 5 also start a UV
            // effect, and quality 5 uses a scale of 2 instead of 1.2. Any other value keeps the
            // plain frame.
            switch (itemInfo.ItemVO.quality)
            {
                case 1:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
				case 3:
					ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
					uvEffectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false, null);
                    break;
				case 4:
					ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
					uvEffectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false, null);
					break;
				case 5:
					ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
					uvEffectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2f, 2f, 2f), 16, 14, true, false, null);
					break;
				default:
					break;
            }

            // Levels from 1 to nMaxLev-1 show "+level". Levels at or above nMaxLev show the
            // Diamond marker instead, and level 0 shows neither.
            if (itemInfo.level < ForgeController.Instance.nMaxLev&&itemInfo.level>0)
            {
                ItemIcon.transform.Find("LevelText").gameObject.SetActive(true);
                ItemIcon.transform.Find("LevelText").GetComponent<Text>().text = string.Format("+{0}", itemInfo.level);
            }
            else if (itemInfo.level >= ForgeController.Instance.nMaxLev)
            {
                ItemIcon.transform.Find("Diamond").gameObject.SetActive(true);
            }
            // A count above 1 shows "×num", such as ×5. Otherwise the same text field shows the
            // item's reincarnation and level, using the "turntolv" format when reincarnation is 0
            // and "turn" otherwise.
            if (itemInfo.num > 1)
            {
                ItemIcon.transform.Find("NumText").gameObject.SetActive(true);
                ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", itemInfo.num);
            }
            else
            {
                ItemIcon.transform.Find("NumText").gameObject.SetActive(true);
                if (itemInfo.ItemVO.reincarnation == 0)
                {
					ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format(LanguageSystem.Instance.getText("common", "turntolv"), itemInfo.ItemVO.reincarnation, itemInfo.ItemVO.level);
				}
                else
                {
                    ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format(LanguageSystem.Instance.getText("common", "turn"), itemInfo.ItemVO.reincarnation);
                }
            }
        }

       /// <summary>
       /// IsDisplay false means the offer has not opened yet. When true, the checks run in order:
       /// server stock exhausted wins over the personal limit, and only if neither is reached is
       /// buying enabled.
       /// </summary>
       void CheckButton(int PersonalTimes, int GroupTimes,bool IsDisplay)
        {
           
            if (IsDisplay==false) //不显示 需要计时
            {
                BuyBtn.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-goumai");
                BuyBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
                BuyBtn.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else
            { 

            // Only an exact zero of remaining server stock counts as sold out. The button is
            // greyed but its interactable flag is left as it was.
            if (discount.service_limit - GroupTimes == 0)
            {
                BuyBtn.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-shouqing");
                BuyBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
                BuyBtn.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }

            else if (discount.personal_limit - PersonalTimes == 0)
            {
                // Personal limit reached, for example personal_limit 1 with 1 purchase. The button
                // is hidden and BuyImage shows the already-bought label in its place.
                BuyBtn.interactable = false;
                BuyBtn.gameObject.SetActive(false);
                BuyImage.gameObject.SetActive(true);
                BuyImage.transform.GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-yigoumai");
                BuyImage.enabled = true;
            }
            else
            {
                BuyBtn.interactable = true;
                BuyBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
                BuyBtn.GetComponent<Image>().material = null;
                BuyBtn.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-goumai");
                // This is the only place BuyGroupGifts is attached, so the button does nothing on
                // click until this branch runs.
                BuyBtn.onClick.AddListener(BuyGroupGifts);
            }

            }
        }
        /// <summary>
        /// Repeats Init's price and item parsing from the stored discount and redraws the icon. It
        /// does not touch the stock text, timer or button.
        /// </summary>
        void Refreshinfo()
        {
            PriceNum.text = discount.price.ToString();
            string[] itemid = discount.item_num.Split('_');
            itemInfo.itemId = int.Parse(itemid[0]);
            itemInfo.num = int.Parse(itemid[1]);
            print(itemInfo.itemId);
            SetItemIcon(itemicon, itemInfo);
        }
        /// <summary>
        /// Checks run locally before any request: a full bag is checked first, then whether the
        /// price exceeds the user's diamonds. Either one shows a dialog and stops.
        /// </summary>
        void BuyGroupGifts()
        {
            if (PackageModel.Instance.IsFull)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("common", "bag full"));
                return;
            }

            if (discount.price > UserModel.Instance.Diamond)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("common", "no diamond"));
                return;

            }

            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("id", discount.id);
            HTTP.JsonAct("?act=ServerPanicBuyCtrl.buy", wwwForm, (ret) =>
            {              
                // Only code 0 triggers the owner's refresh. Any other code is ignored here.
                if (ret.code == 0)
                {
                    print("购买成功");
                    _refreshCallback();
                }
            }, true);

        }
    }


}
