/*
 * Renders one shop cell in one of two modes and handles its click: a regular offer (ShopItemVo,
 * set through SetItemInfo) or an exchange offer (ExcShopVO, set through SetExcItemInfo). Each
 * setup call stores the offer and shop type in fields, then runs the same steps. These set the
 * icon, name and quality frame from the static item table, then a discount badge, then a currency
 * icon and price. Last comes the sold-out or lock state, which decides whether the cell's Button
 * gets a click handler and which one. The helpers pick the mode by testing the regular offer first
 * and the exchange offer second. Purchase dialogs opened on click report back through callbacks
 * that re-run the sold-out step with the new remaining count.
 */
namespace Galletor.Hunter.View.Shop
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using Framework;
    using DG.Tweening;
    using Util;
    using Model.VO.Common;
    using Model.Package;
    using Galletor.Hunter.Framework.Language;
    using Galletor.Hunter.Controller.Shop;
    using Galletor.Hunter.Controller.Props;
    using Galletor.Hunter.Controller.Society;
    using Galletor.Hunter.Model.User;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Framework.Dialog;
    using Galletor.Hunter.Manager;
    using Galletor.Hunter.Framework.Event;

    public class ShopItemDetail : MonoBehaviour
    {

        public GameObject Icon;
        public GameObject Discount;
        public Image PriceImage;
        public Text PriceText;
        public GameObject SaleIcon;
        public GameObject ExChangeIcon;
        /// <summary>
        /// Helpers test this before ExcInfo, so whenever it is non-null its discount, price and
        /// count take precedence over the exchange offer's.
        /// </summary>
        public ShopItemVo info;
        private ExcShopVO ExcInfo;
        /// <summary>
        /// Remaining exchange count read by SetExcSellOut: 0 means sold out, a positive value is
        /// shown as the remaining count, and a negative value leaves the cell clickable with no
        /// count text.
        /// </summary>
        private int ExcRemain;
        /// <summary>
        /// Only read for Smelt shops, where it picks the chip currency icon and decides whether the
        /// reincarnation gate applies; the three-argument SetExcItemInfo overload leaves it at its
        /// last value.
        /// </summary>
        private QualityType Subtype;
        private ShopController.ShopType Type;
        /// <summary>
        /// Resources path of the currency sprite chosen in SetPrice and handed to the buy dialogs;
        /// it keeps its previous value when Type matches no case there.
        /// </summary>
        private string IconAdd;
        /// <summary>
        /// SetExcSellOut sets this to true for Arena, Smelt and Contribute and never sets it back
        /// to false; when true, a remaining count of 0 shows the exchange icon instead of the
        /// sold-out icon.
        /// </summary>
        public bool IsOtherShop;
        /// <summary>
        /// Entry point for regular offers. The cell only becomes clickable through SetSellout, and
        /// only when the offer is not already bought.
        /// </summary>
        public void SetItemInfo(ShopItemVo Item, ShopController.ShopType type)
        {
            info = Item;
            Type = type;
            // Must run after info is stored, because SetItemIcon reads this.info to choose between
            // the offer's count and the fixed ×1 label.
            SetItemIcon(Item.item_id);
            SetDiscount();
            SetPrice();
            SetSellout();

        }

        /// <summary>
        /// A call with exactly three arguments binds to this overload rather than to the one with a
        /// defaulted subtype, so Subtype is not reset here.
        /// </summary>
        public void SetExcItemInfo(ExcShopVO Item, ShopController.ShopType type, int remainTimes)
        {
            ExcInfo = Item;
            Type = type;
            ExcRemain = remainTimes;
            SetDiscount();
            SetItemIcon(Item.item_id);
            SetPrice();
            SetExcSellOut();
        }
        /// <summary>
        /// Passing a subtype matters for Smelt shops, since SetPrice, SetExcSellOut and the click
        /// handlers branch on it.
        /// </summary>
        public void SetExcItemInfo(ExcShopVO Item, ShopController.ShopType type, int remainTimes, QualityType subtype = QualityType.Quality1)
        {
            ExcInfo = Item;
            Type = type;
            Subtype = subtype;
            ExcRemain = remainTimes;
            SetDiscount();
            SetItemIcon(Item.item_id);
            SetPrice();
            SetExcSellOut();
        }

        private void SetItemIcon(int ItemId)
        {
            // The local info here is the static ItemVO for the id; the regular offer is reached
            // through this.info.
            ItemVO info = StaticHttpData.Instance.GetItem(ItemId);
            Image icon = transform.Find("Icon/Image").GetComponent<Image>();
            // An icon value of "0" falls back to the generic item_1 sprite.
            if (info.icon == "0")
            {
                icon.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                icon.overrideSprite = ResourcesUtil.Load("icon/" + info.icon, typeof(Sprite)) as Sprite;
            }
            icon.SetNativeSize();

            Text IconText = transform.Find("Icon/LevelText").GetComponent<Text>();

            // Items of type 2 (treated as equipment in ItemClick) show their level. Other items
            // show a stack size: the offer's count for regular offers, or a fixed ×1 for exchange
            // offers, which are always bought one at a time.
            if (info.type == 2)
            {
                IconText.text = string.Format("{0}级", info.level);
            }
            else
            {
                if (this.info!=null)
                {
                  IconText.text = string.Format("×{0}",this.info.count);
                }
              else
                {
                    if (this.ExcInfo!=null )
                    {
                        IconText.text ="×1";
                    }
                }
            }

            Text Name = transform.Find("Icon/Name").GetComponent<Text>();
            Name.text = info.name;

            //给icon加上对应品质外框
            UIUVEffectItem effect = transform.Find("Icon").GetComponent<UIUVEffectItem>();
            // The frame is first reset to the plain icon/0 sprite and any running UV effect is
            // destroyed, so a reused cell never keeps the previous item's frame. Qualities outside
            // 1 to 5 keep this plain frame.
            Icon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite; ;

            if (effect != null)
            {
                effect.DestoryEffect();
            }

            // Qualities 3 to 5 also configure the animated UV effect, each with its own texture;
            // red (5) passes a larger scale and different grid arguments than purple and yellow.
            switch (info.quality)
            {
                case 1:
                    Icon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    Icon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    Icon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 16, true, false);
                    break;
                case 4:
                    Icon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 16, true, false);
                    break;
                case 5:
                    Icon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2.0f, 2.0f, 2.0f), 16, 14, true, false);
                    break;
            }

        }

        /// <summary>
        /// A discount below 10 shows the badge with the localized discount text (for example, 8
        /// shows it), and 10 or more hides it. If neither offer is set, the badge is left as it
        /// was.
        /// </summary>
        private void SetDiscount()
        {
            if (this.info != null)
            {
                if (this.info.discount < 10)
                {
                    Discount.gameObject.SetActive(true);
                    Discount.transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("ShopItemDetail", "Discount", this.info.discount);
                }
                else
                {
                    Discount.gameObject.SetActive(false);
                }
            }
            else if (this.ExcInfo != null)
            {
                if (this.ExcInfo.discount < 10)
                {
                    Discount.gameObject.SetActive(true);
                    Discount.transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("ShopItemDetail", "Discount", this.ExcInfo.discount);
                }
                else
                {
                    Discount.gameObject.SetActive(false);
                }
            }
            
        }

        /// <summary>
        /// Maps the shop type to a currency sprite: Arena gets credit, Shop gets diamond and
        /// Contribute gets contribution. Smelt gets either a per-quality chip sprite or, for
        /// Material, the smelt icon.
        /// </summary>
        private void SetPrice()
        {
            switch (Type)
            {

                case ShopController.ShopType.Arena:
                    IconAdd = "icon/common/icon_credit_60x60";
                    break;
                case ShopController.ShopType.Shop:
                    IconAdd = "icon/common/icon_diamond_60x60";
                    break;
                case ShopController.ShopType.Smelt:
                    switch (Subtype)
                    {
                        case QualityType.Quality1:
                            IconAdd = "icon/chip_1";
                            break;
                        case QualityType.Quality2:
                            IconAdd = "icon/chip_2";
                            break;
                        case QualityType.Quality3:
                            IconAdd = "icon/chip_3";
                            break;
                        case QualityType.Quality4:
                            IconAdd = "icon/chip_4";
                            break;
                        case QualityType.Quality5:
                            IconAdd = "icon/chip_5";
                            break;
                        case QualityType.Material:
                            IconAdd = "icon/common/icon_smelt_60x60";
                            break;
                    }
                    break;
                case ShopController.ShopType.Contribute:
                    IconAdd = "icon/common/icon_contribute_60x60";
                    break;
            }
            // The price text comes from the regular offer first, then from the exchange offer.
            PriceImage.overrideSprite = ResourcesUtil.Load(IconAdd, typeof(Sprite)) as Sprite;
            if (this.info != null)
            {
                PriceText.text = this.info.price.ToString();
            }
            else if (this.ExcInfo != null)
            {
                PriceText.text = this.ExcInfo.price.ToString();
            }

        }

        /// <summary>
        /// Listeners are replaced, so calling this repeatedly on one cell keeps a single
        /// ItemClick handler.
        /// </summary>
        public void SetSellout()
        {
            transform.GetComponent<Button>().onClick.RemoveAllListeners();
            // Only bought == 1 counts as sold out; any other value leaves the offer purchasable.
            if (info.bought == 1)
            {
                SaleIcon.SetActive(true);
                transform.GetComponent<Button>().interactable = false;
            }
            else
            {
                SaleIcon.SetActive(false);
                transform.GetComponent<Button>().interactable = true;
                transform.GetComponent<Button>().onClick.AddListener(ItemClick);
            }
        }

        /// <summary>
        /// Runs after every exchange setup and after each purchase callback, so it decides the
        /// cell's whole state from ExcInfo, Type, Subtype and ExcRemain alone.
        /// </summary>
        private void SetExcSellOut()
        {
            //商品购买等级不符合
            Text LvText = transform.Find("Icon/LevelText").GetComponent<Text>();
            // A guild level of 0 means no requirement. Otherwise, if the society level is lower,
            // the cell is locked: the price is hidden, NotSale shows the required level and the
            // icon is greyed. The method then returns before any click handler is attached.
            if (this.ExcInfo.gulid_lv > 0 && this.ExcInfo.gulid_lv > SocietyController.Instance.GetSocietyLv())
            {
                transform.GetComponent<Button>().interactable = false;
                LvText.text = LanguageSystem.Instance.getText("ShopItemDetail", "LevelTxt");
                transform.Find("Price").gameObject.SetActive(false);
                transform.Find("NotSale").gameObject.SetActive(true);
                transform.Find("NotSale").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("ShopItemDetail", "NotSale", this.ExcInfo.gulid_lv);

                Image icon = transform.Find("Icon/Image").GetComponent<Image>();
                icon.material = Resources.Load<Material>("Materials/Grey Material");

                return;
            }
            // The Shop case repeats SetPrice's diamond path, while the other three types mark the
            // cell as an other-shop exchange.
            switch (Type)
            {

                case ShopController.ShopType.Arena:
                    IsOtherShop = true;
                    break;
                case ShopController.ShopType.Shop:
                    IconAdd = "icon/common/icon_diamond_60x60";
                    break;
                case ShopController.ShopType.Smelt:
                    IsOtherShop = true;
                    break;
                case ShopController.ShopType.Contribute:
                    IsOtherShop = true;
                    break;
            }
            // For example, Smelt with ExcRemain 0 takes this branch and gets the exchange icon
            // with no handler attached. Shop with ExcRemain 0 falls through to the else branch and
            // shows the sold-out icon.
            if (IsOtherShop && ExcRemain == 0)
            {
                LvText.text = string.Empty;
                ExChangeIcon.gameObject.SetActive(true);
            }
            else
            {
                ExChangeIcon.gameObject.SetActive(false);
                // Before ExcItemClick is added, the existing handlers are removed, so repeated
                // refreshes keep a single listener. ExcRemain 3 shows the localized remaining text
                // filled with 3.
                if (ExcRemain == 0)
                {
                    SaleIcon.gameObject.SetActive(true);
                    LvText.text = string.Empty;
                }
                else if (ExcRemain < 0)
                {
                    SaleIcon.gameObject.SetActive(false);
                    transform.GetComponent<Button>().onClick.RemoveAllListeners();
                    transform.GetComponent<Button>().onClick.AddListener(ExcItemClick);
                    LvText.text = string.Empty;
                }
                else
                {
                    SaleIcon.gameObject.SetActive(false);
                    transform.GetComponent<Button>().onClick.RemoveAllListeners();
                    transform.GetComponent<Button>().onClick.AddListener(ExcItemClick);
                    LvText.text = LanguageSystem.Instance.getReplaceTxt("ShopItemDetail", "Remain", ExcRemain);
                }

                // For non-Material Smelt items, the level text is replaced by the item's
                // requirement: its reincarnation tier if above 0, otherwise its level. The text is
                // green if the player meets the requirement and red if not.
                if (Type == ShopController.ShopType.Smelt && Subtype != QualityType.Material)
                {
                    ItemVO item = StaticHttpData.Instance.GetItem(ExcInfo.item_id);
                    if (item != null)
                    {
                        if (item.reincarnation > 0)
                        {
                            LvText.text = item.reincarnation.ToString() + "转";
                        }
                        else
                        {
                            LvText.text = item.level.ToString() + "级";
                        }
                        int curZhuan = 0;
                        // The player's tier is the integer before the first '_' in
                        // UserModel.Reincarnation, or 0 when the value is empty. For example,
                        // "3_2" gives 3, so an item needing 2 shows green and one needing 4 shows
                        // red.
                        if (UserModel.Instance.Reincarnation != string.Empty)
                        {
                            curZhuan = int.Parse(UserModel.Instance.Reincarnation.Split('_')[0]);
                        }
                        if (curZhuan >= item.reincarnation)
                        {
                            LvText.color = Color.green;
                        }
                        else
                        {
                            LvText.color = Color.red;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 点击商品执行事件
        /// </summary>
        private void ItemClick()
        {
            AudioManager.Instance.PlayClick();
            // Builds a package entry with the offer's item id and count for the tips dialog; type
            // 2 items use the equipment buy button and all others use the item buy button.
            ItemVO temp = StaticHttpData.Instance.GetItem(info.item_id);
            PackageInfoVO tempPack = new PackageInfoVO();
            tempPack.itemId = this.info.item_id;
            tempPack.num = this.info.count;
            PropsController.PropsButton pb;
            if (temp.type == 2)//装备
            {
                pb = PropsController.PropsButton.EquipBuy;
            }
            else
            {
                pb = PropsController.PropsButton.ItemBuy;
            }
            // Non-Smelt shops and Material Smelt go straight to the tips dialog with buyItem as
            // its buy callback. Other Smelt items must first pass the same reincarnation gate as
            // SetExcSellOut and get a fixed message when they fail it.
            if (Type != ShopController.ShopType.Smelt || (Type == ShopController.ShopType.Smelt && Subtype == QualityType.Material))
            {
                DialogSystem.Instance.ShowItemTipsDialog(tempPack, buyItem, pb, null, info.price, IconAdd, true);
            }
            else
            {
                if (temp != null)
                {
                    int curZhuan = 0;
                    if (UserModel.Instance.Reincarnation != string.Empty)
                    {
                        curZhuan = int.Parse(UserModel.Instance.Reincarnation.Split('_')[0]);
                    }
                    if (curZhuan >= temp.reincarnation)
                    {
                        DialogSystem.Instance.ShowItemTipsDialog(tempPack, buyItem, pb, null, info.price, IconAdd, true);
                    }
                    else
                    {
                        DialogSystem.Instance.ShowConfirmDialog("等级不够，无法购买！");
                    }
                }
            }
        }
        
        /// <summary>
        /// Exchange offers always buy a quantity of 1. Shop offers use the shop buy dialog, while
        /// Arena, Contribute and Material Smelt open the exchange dialog directly. Other Smelt
        /// items must pass the reincarnation gate first.
        /// </summary>
        private void ExcItemClick()
        {
            AudioManager.Instance.PlayClick();
            ItemVO temp = StaticHttpData.Instance.GetItem(this.ExcInfo.item_id);
            PackageInfoVO tempPack = new PackageInfoVO();
            tempPack.itemId = this.ExcInfo.item_id;
            tempPack.num = 1;
            PropsController.PropsButton pb;
            if (temp.type == 2)//装备
            {
                pb = PropsController.PropsButton.EquipBuy;
            }
            else
            {
                pb = PropsController.PropsButton.ItemBuy;
            }
            if (Type == ShopController.ShopType.Shop)
            {
                // The shop buy dialog gets the item id, quantity 1, a success callback that logs
                // the shop analytics event and confirms, SetExcItemInfo as a further callback, and
                // the current remaining count.
                DialogSystem.Instance.ShowShopBuyItemDialog(tempPack.itemId, 1, ()=>{
                  if (Type == ShopController.ShopType.Shop)
                  {
                      AnalySDKManager.TrackEvent(AnalySdkKey.ExcShop,AnalySdkValue.ExcShop_ShopBuyBtn);
                  }
                  DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("dialog", "buy success"));

                }, SetExcItemInfo, ExcRemain);
            }
            else if (Type != ShopController.ShopType.Smelt || (Type == ShopController.ShopType.Smelt && Subtype == QualityType.Material))
            {
                // On success, the callback logs the analytics event for the current shop type,
                // calls ShopController.RefershTopInfo and shows the localized success message.
                // SellRefresh receives the updated remaining count.
                DialogSystem.Instance.ShowEXCShopBuyItemDialog(this.ExcInfo, 1, IconAdd, () =>
                {     
                      if (Type == ShopController.ShopType.Arena)
                      {
                          AnalySDKManager.TrackEvent(AnalySdkKey.ExcShop,AnalySdkValue.ExcShop_LeaderboardBuyBtn);
                      }
                      if (Type == ShopController.ShopType.Contribute)
                      {
                          AnalySDKManager.TrackEvent(AnalySdkKey.ExcShop,AnalySdkValue.ExcShop_SocietyBuyBtn);
                      }
                      if (Type == ShopController.ShopType.Smelt)
                      {
                          AnalySDKManager.TrackEvent(AnalySdkKey.ExcShop,AnalySdkValue.ExcShop_SmeltBuyBtn);
                      }
                      ShopController.Instance.RefershTopInfo();
                      DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("dialog", "buy success"));
                }, SellRefresh, ExcRemain);
            }
            else
            {
                if (temp != null)
                {
                    int curZhuan = 0;
                    if (UserModel.Instance.Reincarnation != string.Empty)
                    {
                        curZhuan = int.Parse(UserModel.Instance.Reincarnation.Split('_')[0]);
                    }
                    if (curZhuan >= temp.reincarnation)
                    {
                        // Uses the same callbacks as the direct branch. Since this branch is only
                        // reached for non-Material Smelt, only the Smelt event can fire.
                        DialogSystem.Instance.ShowEXCShopBuyItemDialog(this.ExcInfo, 1, IconAdd, () =>
                        {
                            if (Type == ShopController.ShopType.Arena)
                            {
                                AnalySDKManager.TrackEvent(AnalySdkKey.ExcShop,AnalySdkValue.ExcShop_LeaderboardBuyBtn);
                            }
                            if (Type == ShopController.ShopType.Contribute)
                            {
                                AnalySDKManager.TrackEvent(AnalySdkKey.ExcShop,AnalySdkValue.ExcShop_SocietyBuyBtn);
                            }
                            if (Type == ShopController.ShopType.Smelt)
                            {
                                AnalySDKManager.TrackEvent(AnalySdkKey.ExcShop,AnalySdkValue.ExcShop_SmeltBuyBtn);
                            }
                            ShopController.Instance.RefershTopInfo();
                            DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("dialog", "buy success"));
                        }, SellRefresh, ExcRemain);
                    }
                    else
                    {
                        DialogSystem.Instance.ShowConfirmDialog("等级不够，无法购买！");
                    }
                }
            }
        }

        /// <summary>
        /// Stores the remaining count reported by the dialog and redraws only the sold-out state;
        /// the icon, discount and price are not recomputed.
        /// </summary>
        private void SellRefresh(int remain)
        {          
            ExcRemain = remain;
            SetExcSellOut();
        }

        /// <summary>
        /// Buy callback for the tips dialog. It purchases ExcInfo through ShopController and, only
        /// on success, lowers ExcRemain by one before redrawing, so a count of 2 becomes 1 and the
        /// remaining text updates.
        /// </summary>
        private void buyItem(GameObject o)
        {

            ShopController.Instance.BuyExcItem(this.ExcInfo, succes =>
            {
                if (succes)
                {
                    ExcRemain -= 1;
                    Debug.Log("请告诉我类型" + Type);
                    SetExcSellOut();
                    ShopController.Instance.RefershTopInfo();
                    DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("dialog", "buy success"));
                }
            });
        }
    }
}
