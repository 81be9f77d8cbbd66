/*
 * One cell of the package grid: it either shows an owned item or a locked slot that can count down
 * to unlocking. SetItem fills the cell from a PackageInfoVO and binds the button to OnItemBtn.
 * InitLockGrid binds the button to ClickLockGrid instead, and UnlockGrid removes every listener.
 * OnItemBtn chooses which buttons the tips dialog shows, and ItemBtnClick routes the dialog's
 * clicks to selling, using, equipping or smelting. ResetActiveState blanks the cell before it is
 * reused, and SetCountdownTime arms the countdown that Update drives.
 */
namespace Galletor.Hunter.View.Package
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using Galletor.Hunter.Manager;
    using Galletor.Hunter.Model.Package;
    using Galletor.Hunter.Config;
    using Galletor.Hunter.Framework.Net;
    using Galletor.Hunter.Framework.Dialog;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Controller.Props;
    using Galletor.Hunter.Framework.GameTime;
    using Galletor.Hunter.Controller.Forge;
    using Galletor.Hunter.Framework.Config;
    using Galletor.Hunter.Framework.Language;
    using Galletor.Hunter.Controller.Package;
    using Galletor.Hunter.Controller.Equipment;
    using Galletor.Hunter.Model.Equipment;
    using Galletor.Hunter.Controller.Attribute;
    using Galletor.Hunter.Model.Attribute;
    using Galletor.Hunter.Model.User;


    public class PackageItem : MonoBehaviour
    {
        #region Inspector

        [SerializeField] private Image mBg;
        [SerializeField] private Image mItem;
        [SerializeField] private Text mText;
        [SerializeField] private Text mNum;
        [SerializeField] private GameObject mDiamond;
        [SerializeField] private Text mLockTime;
        [SerializeField] private GameObject mLimit;
        #endregion

        /// <summary>
        /// Taken from mItem.overrideSprite in Awake, then written back into mItem.sprite by
        /// ResetActiveState.
        /// </summary>
        private Sprite mLockSprite;

        /// <summary>
        /// Taken from mBg.sprite in Awake, then written back into mBg.overrideSprite by
        /// ResetActiveState.
        /// </summary>
        private Sprite mBgSprite;

        /// <summary>
        /// Slot index passed to PackageController.OpenLockGrid by ClickLockGrid and TimerCallBack.
        /// </summary>
        public int GridNum;

        /// <summary>
        /// Set by SetItem and nulled after a successful EquipItem, after which OnItemBtn returns at
        /// once.
        /// </summary>
        public PackageInfoVO ItemInfo;
        /// <summary>
        /// Gates Update: set by SetCountdownTime, cleared by ResetActiveState and UnlockGrid.
        /// </summary>
        private bool currentDownTimer = false;
        /// <summary>
        /// Remaining seconds, that is EndTime minus TimeManager.NowServer, as last shown on the
        /// label.
        /// </summary>
        private int CountDown = 0;
        /// <summary>
        /// Absolute end time, in the same units as TimeManager.NowServer.
        /// </summary>
        private int EndTime = 0;

        private void Awake()
        {
            // Defaults are captured before any SetItem or reset changes them, so ResetActiveState
            // has something to restore.
            this.mLockSprite = this.mItem.overrideSprite;
            this.mBgSprite = this.mBg.sprite;
            string path = ResourceManager.GetPath(false, true, "Package/zi_xianshi");
            // Loads the badge sprite only; SetItem shows the Limit object itself, and only for
            // items whose expiry is still ahead.
            this.transform.Find("Limit/Image").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);
        }

        /// <summary>
        /// Blanks the cell for reuse: hides the icon, empties the texts, restores the sprites,
        /// destroys any UV effect and stops the countdown. Button listeners, ItemInfo and GridNum
        /// are left as they are.
        /// </summary>
        public void ResetActiveState()
        {
            this.mItem.gameObject.SetActive(false);
            this.mText.gameObject.SetActive(true);
            this.mNum.gameObject.SetActive(true);
            this.mDiamond.SetActive(false);
            this.mLockTime.gameObject.SetActive(true);
            this.mLimit.SetActive(false);
            this.mText.text = string.Empty;
            this.mNum.text = string.Empty;
            this.mLockTime.text = string.Empty;
            this.mItem.sprite = this.mLockSprite;
            this.mBg.overrideSprite = this.mBgSprite;
            var effect = this.transform.GetComponent<UIUVEffectItem>();
            if (effect != null)
            {
                effect.DestoryEffect();
            }
            // Without this, a reused cell would keep calling TimerCallBack for the old countdown.
            currentDownTimer = false;
        }

        public void SetItem(PackageInfoVO PackageInfo, int num)
        {
            // The GameObject takes the item id as its name.
            this.name = PackageInfo.itemId.ToString();
            this.ItemInfo = PackageInfo;
            // The event fires before GridNum is updated, so listeners that read GridNum still see
            // the old slot.
            EventManager.Instance.TriggerEvent(EventKey.OnPackageItemUpdateEvent, this);
            this.GridNum = num;

            this.mItem.gameObject.SetActive(true);

            // An icon value of "0" falls back to the item_1 sprite.
            if (ItemInfo.ItemVO.icon == "0")
            {
                this.mItem.sprite = ResourcesUtil.Load("icon/item_1",typeof(Sprite)) as Sprite;
            }
            else
            {
                this.mItem.sprite = ResourcesUtil.Load("icon/" + ItemInfo.ItemVO.icon,typeof(Sprite)) as Sprite;
            }
            if (PackageInfo.ItemVO.SetNativeSize)
            {
                this.mItem.SetNativeSize();
            }

            // Clear any grey material left by an earlier expired item, since cells are reused.
            this.mItem.material = null;
            // With et as expiry time: et > 0 and already past greys the icon; et > 0 and still
            // ahead shows the Limit badge; et of 0 or less does neither.
            if (PackageInfo.et > 0 && PackageInfo.et < TimeManager.NowServer)
            {
                Material mate = Resources.Load<Material>("Materials/Grey Material");
                this.mItem.material = mate;
            }
            else if (PackageInfo.et > 0)
            {
                this.transform.Find("Limit").gameObject.SetActive(true);
            }
            // Default orange count colour; equipment below replaces it with red or green.
            mNum.color = new Color32(255, 121, 0, 255);
            if (ItemInfo.ItemVO.type == 2) //装备
            {
                var text = transform.Find("Text").GetComponent<Text>();
                // With 0 < level < nMaxLev the text shows "+level", so level 3 gives "+3". Level 0
                // or below hides the text. Level at or above nMaxLev shows Diamond and leaves the
                // text unchanged.
                if (ItemInfo.level < ForgeController.Instance.nMaxLev && ItemInfo.level > 0)
                {
                    text.text = string.Format("+{0}", ItemInfo.level);
                }
                else if (ItemInfo.level < ForgeController.Instance.nMaxLev)
                {
                    text.gameObject.SetActive(false);
                }
                else
                {
                    transform.Find("Diamond").gameObject.SetActive(true);
                }
                // Reincarnation 0 formats "turntolv" with both reincarnation and required level;
                // any other value formats "turn" with reincarnation only.
                if (ItemInfo.ItemVO.reincarnation == 0)
                {
                    mNum.text = string.Format(LanguageSystem.Instance.getText("common", "turntolv"), ItemInfo.ItemVO.reincarnation, ItemInfo.ItemVO.level);
                }
                else
                {
                    mNum.text = string.Format(LanguageSystem.Instance.getText("common", "turn"), ItemInfo.ItemVO.reincarnation);
                }
                // Red when the required level is above the player's level, green otherwise; equal
                // levels are green.
                if (ItemInfo.ItemVO.level > UserModel.Instance.Level)
                {
                    mNum.color = new Color(0.9f, 0.08f, 0f);
                }
                else
                {
                    mNum.color = new Color(0.34f, 0.95f, 0.04f);
                }
            }
            else
            {
                // Other item types show their stack count, e.g. num 5 gives "×5".
                mNum.text = string.Format("×{0}", ItemInfo.num);
            }

            var effect = this.transform.GetComponent<UIUVEffectItem>();
            // Qualities 1 to 5 set the frame sprite, and 3 to 5 also configure the UV effect
            // (scale 2 for quality 5, 1.2 otherwise). Any other quality leaves the frame and the
            // effect untouched.
            switch (ItemInfo.ItemVO.quality)
            {
                case 1:
                    this.transform.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite))as Sprite;
                    break;
                case 2:
                    this.transform.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite))as Sprite;
                    break;
                case 3:
                    this.transform.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite))as Sprite;
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false, null);
                    break;
                case 4:
                    this.transform.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite))as Sprite;
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false, null);
                    break;
                case 5:
                    this.transform.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite))as Sprite;
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2f, 2f, 2f), 16, 14, true, false, null);
                    break;
            }
            // RemoveListener is a no-op for a handler that is not attached, so removing both first
            // leaves exactly one OnItemBtn, even on a cell that was a lock grid or was set before.
            this.transform.GetComponent<Button>().interactable = true;
            //item 的交互事件初始化
            this.GetComponent<Button>().onClick.RemoveListener(ClickLockGrid);
            this.GetComponent<Button>().onClick.RemoveListener(OnItemBtn);
            this.transform.GetComponent<Button>().onClick.AddListener(OnItemBtn);
        }

        /// <summary>
        /// Maps the item type to the dialog's button kind (TypeBtn) and its per-button enabled
        /// flags (Btn). Btn left null is passed on as is.
        /// </summary>
        private void OnItemBtn()
        {
            if (ItemInfo == null)
                return;
            PropsController.PropsButton TypeBtn = PropsController.PropsButton.NullBtn;
            bool[] Btn = null;
            switch (ItemInfo.ItemVO.type)
            {
                #region 道具
                // Types 1, 6 and 7. max_usenum and sale_price are strings parsed on each click, so
                // a non-numeric value throws FormatException.
                case 1:
                case 6:
                case 7:
                    if (ItemInfo.ItemVO.sub_type == 4)
                    {
                        // Sub-type 4 gets use-and-buy only when max_usenum is 1 and the sale price
                        // is non-zero; otherwise TypeBtn stays NullBtn.
                        if (int.Parse(ItemInfo.ItemVO.max_usenum) == 1 && int.Parse(ItemInfo.ItemVO.sale_price) != 0)
                        {
                            Btn = new bool[] { true, true };
                            TypeBtn = PropsController.PropsButton.useandbuy;
                        }
                    }
                    else
                    {
                        // max_usenum 0 gives no buttons and 1 gives a single use button. Larger
                        // values depend on how many are owned: an owned count of 1 gives one use
                        // button, while 3 gives use-all with two buttons.
                        if (int.Parse(ItemInfo.ItemVO.max_usenum) == 0)
                        {
                            TypeBtn = PropsController.PropsButton.NullBtn;
                        }
                        else if (int.Parse(ItemInfo.ItemVO.max_usenum) == 1)
                        {
                            Btn = new bool[] { true };
                            TypeBtn = PropsController.PropsButton.useItem;
                        }
                        else
                        {
                            Debug.Log("物品数量难道不是一吗" + PackageModel.Instance.GetItemNumById(ItemInfo.itemId, true));
                            if (PackageModel.Instance.GetItemNumById(ItemInfo.itemId, true) == 1)
                            {
                                Btn = new bool[] { true };
                                TypeBtn = PropsController.PropsButton.useItem;
                            }
                            else
                            {
                                Btn = new bool[] { true, true };
                                TypeBtn = PropsController.PropsButton.alluseItem;
                            }
                        }
                    }
                    break;
                #endregion
                #region 装备 
                case 2:
                    Btn = new bool[] { true, true };
                    TypeBtn = PropsController.PropsButton.Package;
                    break;
                #endregion
                #region 材料
                case 3:
                case 4:
                    // Materials offer their button only when sale_price is non-zero; Btn stays
                    // null in both cases.
                    if (int.Parse(ItemInfo.ItemVO.sale_price) == 0)
                    {
                        TypeBtn = PropsController.PropsButton.NullBtn;
                    }
                    else
                    {
                        TypeBtn = PropsController.PropsButton.material;
                    }
                    break;
                #endregion
                case 5:
                    // The first button is disabled when no god head exists or its level is below
                    // the item's level; otherwise Btn stays null.
                    if (GodHeadController.Instance.GodHead == null || GodHeadController.Instance.GodHead.godHood.lv < ItemInfo.ItemVO.level)
                    {
                        Btn = new bool[] { false, true };
                    }
                    TypeBtn = PropsController.PropsButton.GodHeadPackage;
                    break;
            }
            AudioManager.Instance.PlayClick();
            print("点击出现了吗");

            // ItemBtnClick is handed over as the callback, so the dialog's buttons come back here
            // by GameObject name.
            DialogSystem.Instance.ShowItemTipsDialog(ItemInfo, ItemBtnClick, TypeBtn, Btn, 0, null, true);
        }

        /// <summary>
        /// Dispatches on the clicked object's name. Unknown names do nothing except the
        /// resubscription at the end.
        /// </summary>
        public void ItemBtnClick(GameObject click)
        {
            switch (click.name)
            {
                case "sell_btn":
                    SellItem();
                    break;
                case "use_btn":
                    PackageController.Instance.useItem(ItemInfo, 1);//调取后台
                    break;
                case "uses_btn":
                    // Same call as use_btn: one unit is used.
                    PackageController.Instance.useItem(ItemInfo, 1);
                    break;
                case "alluse_btn":
                    // Uses every owned unit, with the model's count cast to int.
                    PackageController.Instance.useItem(ItemInfo, (int)PackageModel.Instance.GetItemNumById(ItemInfo.itemId, true));
                    break;
                case "equip_Btn":
                    // Only types 2 and 5 can be equipped; equip_Btn does nothing for other types.
                    if (ItemInfo.ItemVO.type == 2)
                    {
                        EquipItem();
                    }
                    else if (ItemInfo.ItemVO.type == 5)
                    {
                        GodHeadEquipItem();
                    }
                    break;
                case "melt_btn":
                    PackageController.Instance.OnSmeltingBtn();
                    break;
            }
            // This subscribes on every button click, keeping a single InitPackage handler until
            // PackageView.OnHide removes it.
            PackageModel.Instance.PackageDataChanged -= PackageController.Instance.InitPackage;
            PackageModel.Instance.PackageDataChanged += PackageController.Instance.InitPackage;
        }

        private void SellItem()
        {
            // Posts userItemId. The reply shows the gold earned as sale_price times num, so price
            // 20 with num 3 shows 60. The item leaves the model only when that dialog is
            // confirmed.
            var form = new WWWForm();
            form.AddField("userItemId", ItemInfo.userItemId);
            HTTP.json(Config.HTTPROOT + UrlConfig.PACKAGE_SELLITEM, form, (ret) =>
            {
                AudioManager.Instance.PlaySell();
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("PackageItem", "hd") + int.Parse(ItemInfo.ItemVO.sale_price) * ItemInfo.num + LanguageSystem.Instance.getText("PackageItem", "jb"), () =>
                {
                    PackageModel.Instance.DelPackageItem(ItemInfo, true);
                }, null);
            }, true, false);
        }

        private void EquipItem()
        {
            EquipmentPart Part;
            // The equipment slot comes from an EquipmentVO built from ItemInfo. On completion the
            // attributes panel opens and ItemInfo is nulled, so later clicks on this cell are
            // ignored.
            EquipmentVO EquipmentVO = new EquipmentVO(ItemInfo);
            Part = EquipmentVO.Part;
            EquipmentModel.Instance.EquipFixup(Part, ItemInfo.itemId, ItemInfo.userItemId, () =>
            {
                AttributeController.Instance.Show();
                ItemInfo = null;
            }
            );
        }

        private void GodHeadEquipItem()
        {
            bool PackageEquip = false;
            // Sub-types map to slots: 1 weapon, 2 ring, 3 necklace, 4 helmet, 5 clothe, 6 shoe. An
            // item equips when its slot is empty or its Power is strictly higher, so equal power
            // is refused. No fighting god head, a null ItemVO or any other sub-type also leads to
            // the refusal dialog.
            if (GodHeadController.Instance.fightGodHead != null && ItemInfo.ItemVO != null)
            {
                switch (ItemInfo.ItemVO.sub_type)
                {
                    case 1:
                        if (GodHeadController.Instance.fightGodHead.equip.weapon != null)
                        {
                            if (ItemInfo.EquipmentVO.Power > GodHeadController.Instance.fightGodHead.equip.weapon.EquipmentVO.Power)
                            {
                                PackageEquip = true;
                            }
                        }
                        else
                        {
                            PackageEquip = true;
                        }

                        break;
                    case 4:
                        if (GodHeadController.Instance.fightGodHead.equip.helmet != null)
                        {
                            if (ItemInfo.EquipmentVO.Power > GodHeadController.Instance.fightGodHead.equip.helmet.EquipmentVO.Power)
                            {
                                PackageEquip = true;
                            }
                        }
                        else
                        {
                            PackageEquip = true;
                        }
                        break;
                    case 5:
                        if (GodHeadController.Instance.fightGodHead.equip.clothe != null)
                        {
                            if (ItemInfo.EquipmentVO.Power > GodHeadController.Instance.fightGodHead.equip.clothe.EquipmentVO.Power)
                            {
                                PackageEquip = true;
                            }
                        }
                        else
                        {
                            PackageEquip = true;
                        }
                        break;
                    case 6:
                        if (GodHeadController.Instance.fightGodHead.equip.shoe != null)
                        {
                            if (ItemInfo.EquipmentVO.Power > GodHeadController.Instance.fightGodHead.equip.shoe.EquipmentVO.Power)
                            {
                                PackageEquip = true;
                            }
                        }
                        else
                        {
                            PackageEquip = true;
                        }
                        break;
                    case 2:
                        if (GodHeadController.Instance.fightGodHead.equip.ring != null)
                        {
                            if (ItemInfo.EquipmentVO.Power > GodHeadController.Instance.fightGodHead.equip.ring.EquipmentVO.Power)
                            {
                                Debug.Log("难道装备为空么");
                                PackageEquip = true;
                            }
                        }
                        else
                        {
                            Debug.Log("难道装备为空么");
                            PackageEquip = true;
                        }
                        break;
                    case 3:
                        if (GodHeadController.Instance.fightGodHead.equip.necklace != null)
                        {
                            if (ItemInfo.EquipmentVO.Power > GodHeadController.Instance.fightGodHead.equip.necklace.EquipmentVO.Power)
                            {
                                PackageEquip = true;
                            }
                        }
                        else
                        {
                            PackageEquip = true;
                        }
                        break;

                }
            }

            if (PackageEquip)
            {
                Debug.Log("居然穿上了么");
                // Sends a one-item array at index 0 for the fighting god head, identified by
                // ini_id.
                AttributeController.Instance.EquipGodHead(new PackageInfoVO[] { ItemInfo }, 0, GodHeadController.Instance.fightGodHead.godHood.ini_id, false);
            }
            else
            {
                DialogSystem.Instance.ShowConfirmDialog("没有出战神格或已有更高级装备", null, null);
            }
        }

        #region UI Button OnClick

        /// <summary>
        /// Turns the cell into a locked slot: the icon image is shown and the button calls
        /// ClickLockGrid instead of OnItemBtn.
        /// </summary>
        public void InitLockGrid(int num)
        {
            this.mItem.gameObject.SetActive(true);
            this.GridNum = num;
            this.transform.GetComponent<Button>().interactable = true;
            this.GetComponent<Button>().onClick.RemoveListener(ClickLockGrid);
            this.GetComponent<Button>().onClick.RemoveListener(OnItemBtn);
            this.GetComponent<Button>().onClick.AddListener(ClickLockGrid);
        }

        public void SetCountdownTime(int Time)
        {
            // Time is an absolute server time. For example, Time = now + 3725 gives CountDown 3725
            // and the label "01:02:05".
            CountDown = Time - TimeManager.NowServer;
            EndTime = Time;
            currentDownTimer = true;
            TimeSpan timeSpan = new TimeSpan(0, 0, CountDown);
            transform.Find("LockTime").GetComponent<Text>().text = timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
        }

        public void TimerCallBack()
        {
            // Fires once the end has passed (CountDown of -1 or less), while exactly 0 still shows
            // "00:00:00". currentDownTimer stays set here, so Update keeps calling this until
            // UnlockGrid or ResetActiveState clears it.
            if (CountDown < 0)
            {
                PackageController.Instance.OpenLockGrid(GridNum, false);
                transform.Find("LockTime").GetComponent<Text>().text = string.Empty;
            }
            else
            {
                TimeSpan timeSpan = new TimeSpan(0, 0, CountDown);
                transform.Find("LockTime").GetComponent<Text>().text = timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");

            }
        }

        private void ClickLockGrid()
        {
            // Passes true, where the countdown path in TimerCallBack passes false.
            PackageController.Instance.OpenLockGrid(GridNum, true);
        }

        /// <summary>
        /// 解锁格子
        /// </summary>
        public void UnlockGrid()
        {
            // Removes every listener, including OnItemBtn, so the cell stays inert until SetItem
            // or InitLockGrid binds a handler again.
            this.transform.Find("Item").GetComponent<Image>().gameObject.SetActive(false);
            this.GetComponent<Button>().onClick.RemoveAllListeners();
            this.GetComponent<Button>().interactable = false;
            currentDownTimer = false;
            transform.Find("LockTime").GetComponent<Text>().text = string.Empty;
            CountDown = 0;
        }
        #endregion
        private void Update()
        {
            if (!currentDownTimer)
                return;
            // The label is refreshed only when the remaining whole seconds change, not on every
            // frame.
            if ((EndTime - TimeManager.NowServer) == CountDown)
                return;
            CountDown = (EndTime - TimeManager.NowServer);
            TimerCallBack();
        }
    }
}
