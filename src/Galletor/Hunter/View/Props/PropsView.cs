/*
 * Builds a tooltip dialog for one inventory item and wires its action buttons. Awake fills the
 * static localized tables career_type, Quality and SubType and sets the fixed labels. Init then
 * stores the item and, by its type, fills one of three panels: ItemTips, WeaponTips or
 * GodHeadWeaponTips. Each panel gets an icon, a quality frame with an optional UV effect, stat
 * text and expiry text from SetDesc. SetButton must follow Init, because it reads the stored item;
 * it shows one button group, greys out disabled buttons and routes clicks on enabled ones to
 * ClickBtns. ClickBtns passes the clicked button to the stored callback and then closes the
 * dialog.
 */
using System;
using DG.Tweening;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.HUD;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Props
{
    [RequirePrefab("GUI/Props/PropsView")]
    public class PropsView : DialogBase
    {
        /// <summary>
        /// The item passed to the last non-null Init call. The panel builders, SetDesc and
        /// SetButton all read it, so SetButton before any successful Init dereferences null.
        /// </summary>
        private PackageInfoVO _ItemInfo;
        /// <summary>
        /// Set by SetButton and invoked by ClickBtns with the clicked button's GameObject, just
        /// before the dialog closes.
        /// </summary>
        private Action<GameObject> callback = null;
        /// <summary>
        /// Static, so every PropsView instance shares these tables, and each Awake rebuilds them
        /// from the current language.
        /// </summary>
        public static string[] career_type;
        public static string[] Quality;
        /// <summary>
        /// Indexed as SubType[type][sub_type]. A type above 7, or a sub_type past the end of its
        /// row, throws IndexOutOfRangeException in every panel builder that looks up the sub-type
        /// label.
        /// </summary>
        public static string[][] SubType;
        private int _cdTime;
        private long _serverTime;

        protected override void Awake()
        {
            // Set before base.Awake runs, so any base setup that reads the flag already sees it as
            // true.
            isClickMaskClose = true;
            base.Awake();

            //语言初始化 
            career_type = new string[]
                              {
                                  LanguageSystem.Instance.getText("PropsView","career_type_0"),
                                  LanguageSystem.Instance.getText("PropsView","career_type_1"),
                                  LanguageSystem.Instance.getText("PropsView","career_type_2"),
                                  LanguageSystem.Instance.getText("PropsView","career_type_3"),
                                  LanguageSystem.Instance.getText("PropsView","career_type_4")
                              };

            // Row 0 holds only an empty string. Rows 1 to 7 give the sub-type labels per item
            // type: row 1 covers sub_type 0 to 7, row 2 covers 0 to 10, row 3 covers 0 to 3, row 4
            // covers 0 to 2, row 5 covers 0 to 6, and rows 6 and 7 cover 0 to 1. In every row
            // except row 3, index 0 is an empty string rather than a localized label.
            SubType = new[] {
                    new[]{
                              string.Empty
                        },

                    new[]{
                              string.Empty,
                                LanguageSystem.Instance.getText("PropsView","SubType_1_1"),
                                LanguageSystem.Instance.getText("PropsView","SubType_1_2"),
                                LanguageSystem.Instance.getText("PropsView","SubType_1_3"),
                                LanguageSystem.Instance.getText("PropsView","SubType_1_4"),
                                LanguageSystem.Instance.getText("PropsView","SubType_1_5"),
                                LanguageSystem.Instance.getText("PropsView","SubType_1_6"),
                                LanguageSystem.Instance.getText("PropsView","SubType_1_7"),
                             },

                    new[]{
                              string.Empty,
                                LanguageSystem.Instance.getText("PropsView","SubType_2_1"),
                                LanguageSystem.Instance.getText("PropsView","SubType_2_2"),
                                LanguageSystem.Instance.getText("PropsView","SubType_2_3"),
                                LanguageSystem.Instance.getText("PropsView","SubType_2_4"),
                                LanguageSystem.Instance.getText("PropsView","SubType_2_5"),
                                LanguageSystem.Instance.getText("PropsView","SubType_2_6"),
                                LanguageSystem.Instance.getText("PropsView","SubType_2_7"),
                                LanguageSystem.Instance.getText("PropsView","SubType_2_8"),
                                LanguageSystem.Instance.getText("PropsView","SubType_2_9"),
                                LanguageSystem.Instance.getText("PropsView","SubType_2_10")
                             },

                    new[]{
                              LanguageSystem.Instance.getText("PropsView","SubType_3_0"),
                                LanguageSystem.Instance.getText("PropsView","SubType_3_1"),
                                LanguageSystem.Instance.getText("PropsView","SubType_3_2"),
                                LanguageSystem.Instance.getText("PropsView","SubType_3_3"),
                             },

                    new[]{
                              string.Empty,
                                LanguageSystem.Instance.getText("PropsView","SubType_4_1"),
                                LanguageSystem.Instance.getText("PropsView","SubType_4_2"),
                             },

                    new[]{
                              string.Empty,
                                   LanguageSystem.Instance.getText("PropsView","SubType_5_1"),
                                   LanguageSystem.Instance.getText("PropsView","SubType_5_2"),
                                   LanguageSystem.Instance.getText("PropsView","SubType_5_3"),
                                   LanguageSystem.Instance.getText("PropsView","SubType_5_4"),
                                   LanguageSystem.Instance.getText("PropsView","SubType_5_5"),
                                   LanguageSystem.Instance.getText("PropsView","SubType_5_6"),
                             },

                    new[]{
                              string.Empty,
                                LanguageSystem.Instance.getText("PropsView","SubType_6_1"),
                             },


                    new[]{
                              string.Empty,
                                LanguageSystem.Instance.getText("PropsView","SubType_7_1"),
                             },

                };

            // Index 0 is empty and 1 to 5 are localized. InitWeaponView labels each extra
            // attribute row with Quality[attribute.quality], so those qualities must lie in 0..5.
            Quality = new[]
                          {
                              string.Empty,
                              LanguageSystem.Instance.getText("PropsView","quality_1"),
                              LanguageSystem.Instance.getText("PropsView","quality_2"),
                              LanguageSystem.Instance.getText("PropsView","quality_3"),
                              LanguageSystem.Instance.getText("PropsView","quality_4"),
                              LanguageSystem.Instance.getText("PropsView","quality_5")
                          };

            // Fixed captions that stay the same for every item are set once here, not on each
            // Init.
            transform.Find("WeaponTips/TopInfo/Battle").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "battleNum");

            // Five inlay slots use the language keys no_inset1 to no_inset5 (index i maps to key i
            // + 1). InitWeaponView later overwrites every slot it shows with no_inset1.
            for (int i = 0; i < 5; i++)
            {
                // Expects children inlay0 to inlay4 under WeaponTips/InlayList. A missing child
                // makes Find return null and GetComponent throw.
                transform.Find("WeaponTips/InlayList/inlay" + i + "/EffectText").GetComponent<Text>().text =
                    LanguageSystem.Instance.getText("PropsView", "no_inset" + (i + 1));
            }

            transform.Find("ItemTips/TopInfo/ItemNumText").GetComponent<Text>().text =
                           LanguageSystem.Instance.getText("PropsView", "itemNum");

            transform.Find("ItemTips/ButtomInfo/UseItem/NeedLevel").GetComponent<Text>().text =
                            LanguageSystem.Instance.getText("PropsView", "needLv");

            // GetPath builds a resource path, and the sprite loaded from it becomes the badge that
            // InitItemView shows for items with an expiry time.
            string p = ResourceManager.GetPath(false, true,"Package/zi_xianshi");
            transform.Find("ItemTips/TopInfo/ItemBack/Limit/Image").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(p);


            // The overdue marker sprite is assigned here; SetDesc activates its object only when
            // an item's expiry time has passed.
            p = ResourceManager.GetPath(false, true, "Props/icon_yiguoqi");
            transform.Find("ItemTips/TopInfo/overDueImage").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(p);

            // From here on, each button caption is read from the "button" language table under the
            // same key that is passed to GetPath.
            p = ResourceManager.GetPath(false, true, "Props/zi-shiyong");
            transform.Find("ItemTips/btns/useItem/use_btn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-shiyong");

            p = ResourceManager.GetPath(false, true, "Package/zi-ronglian-lan");
            transform.Find("WeaponTips/btns/Package/melt_btn/Image").GetComponent<MyText>().text =
                LanguageSystem.Instance.getText("button", "zi-ronglian-lan");

            p = ResourceManager.GetPath(false, true, "Props/zi-xiexia");
            transform.Find("WeaponTips/btns/AttrUser/disboard_Btn/Image").GetComponent<MyText>().text =
                LanguageSystem.Instance.getText("button", "zi-xiexia");

            p = ResourceManager.GetPath(false, true, "Props/zi-genghuan");
            transform.Find("WeaponTips/btns/AttrUser/change_Btn/Image").GetComponent<MyText>().text =
                LanguageSystem.Instance.getText("button", "zi-genghuan");

            p = ResourceManager.GetPath(false, true, "Props/zi-duanzhao");
            transform.Find("WeaponTips/btns/AttrUser/forge_Btn/Image").GetComponent<MyText>().text =
                LanguageSystem.Instance.getText("button", "zi-duanzhao");

            p = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zhuangbei-red");
            transform.Find("WeaponTips/btns/Package/equip_Btn/Image").GetComponent<MyText>().text =
                LanguageSystem.Instance.getText("button", "zi-zhuangbei-red");

            p = ResourceManager.GetPath(false, true, "Common/WenZi/zi-goumai");
            transform.Find("WeaponTips/btns/Buy/buy_Btn/Image").GetComponent<MyText>().text =
                LanguageSystem.Instance.getText("button", "zi-goumai");

            p = ResourceManager.GetPath(false, true, "Props/zi-shiyong-lan");
            transform.Find("ItemTips/btns/alluseItem/use_btn/Image").GetComponent<MyText>().text =
                LanguageSystem.Instance.getText("button", "zi-shiyong-lan");

            p = ResourceManager.GetPath(false, true, "Props/zi-quanbushiyong");
            transform.Find("ItemTips/btns/alluseItem/alluse_btn/Image").GetComponent<MyText>().text =
                LanguageSystem.Instance.getText("button", "zi-quanbushiyong");

            p = ResourceManager.GetPath(false, true, "Props/zi-chushou-red");
            transform.Find("ItemTips/btns/material/sell_btn/Image").GetComponent<MyText>().text =
                LanguageSystem.Instance.getText("button", "zi-chushou-red");

            p = ResourceManager.GetPath(false, true, "Common/WenZi/zi-goumai");
            transform.Find("ItemTips/btns/Buy/buy_Btn/Image").GetComponent<MyText>().text =
                LanguageSystem.Instance.getText("button", "zi-goumai");

            p = ResourceManager.GetPath(false, true, "Props/zi-chushou-blue");
            transform.Find("ItemTips/btns/useandbuy/sell_btn/Image").GetComponent<MyText>().text =
                LanguageSystem.Instance.getText("button", "zi-chushou-blue");

            p = ResourceManager.GetPath(false, true, "Props/zi-shiyong");
            transform.Find("ItemTips/btns/useandbuy/use_btn/Image").GetComponent<MyText>().text =
                LanguageSystem.Instance.getText("button", "zi-shiyong");

            p = ResourceManager.GetPath(false, true, "Props/zi-chushou-blue");
            transform.Find("GodHeadWeaponTips/btns/Package/sell_btn/Image").GetComponent<MyText>().text =
                LanguageSystem.Instance.getText("button", "zi-chushou-blue");

            p = ResourceManager.GetPath(false, true, "Props/zi-xiexia");
            transform.Find("GodHeadWeaponTips/btns/AttrUser/disboard_Btn/Image").GetComponent<MyText>().text =
                LanguageSystem.Instance.getText("button", "zi-xiexia");

            p = ResourceManager.GetPath(false, true, "Props/zi-genghuan");
            transform.Find("GodHeadWeaponTips/btns/AttrUser/change_Btn/Image").GetComponent<MyText>().text =
                LanguageSystem.Instance.getText("button", "zi-genghuan");

            p = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zhuangbei-red");
            transform.Find("GodHeadWeaponTips/btns/Package/equip_Btn/Image").GetComponent<MyText>().text =
                LanguageSystem.Instance.getText("button", "zi-zhuangbei-red");

            p = ResourceManager.GetPath(false, true, "Common/WenZi/zi-goumai");
            transform.Find("GodHeadWeaponTips/btns/Buy/buy_Btn/Image").GetComponent<MyText>().text =
                LanguageSystem.Instance.getText("button", "zi-goumai");

            // The god-head panel gets the same battle caption key as the weapon panel.
            transform.Find("GodHeadWeaponTips/TopInfo/Battle").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "battleNum");
            transform.Find("WeaponTips/TopInfo/Level").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "lv");
            transform.Find("WeaponTips/MiddleInfo/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "jichushuxing");
            transform.Find("WeaponTips/MiddleInfo/AddTips").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "fujiashuxing");
        }

        /// <summary>
        /// A null item returns at once, so nothing is shown and any previously stored item stays in
        /// place. Types 1, 3, 4, 6 and 7 use the plain item panel, type 2 the weapon panel and type
        /// 5 the god-head panel; any other type is only logged, and no panel is activated.
        /// </summary>
        public void Init(PackageInfoVO item)
        {
            if (item == null)
            {
                return;
            }
            _ItemInfo = item;
            switch (_ItemInfo.ItemVO.type)
            {
                case 1:
                case 6:
                case 7:
                    InitItemView();
                    break;
                case 2:
                    InitWeaponView();
                    break;
                case 3:
                    InitItemView();
                    break;
                case 4:
                    InitItemView();
                    break;
                case 5:
                    InitGodHeadWeaponView();
                    break;
                default: MLogger.Log(_ItemInfo.ItemVO.type);
                    break;
            }
        }

        /// <summary>
        /// Fills the ItemTips panel: icon, quality frame and effect, sub-type and name, count, a
        /// bottom section that depends on type, the expiry badge and the sale total.
        /// </summary>
        private void InitItemView()
        {
            transform.Find("ItemTips").gameObject.SetActive(true);
            // Cleared first so the max-level tip appears only when the type 1, sub_type 4 check
            // below sets it.
            transform.Find("ItemTips/ButtomInfo/UseItem/MaxLevelTips").GetComponent<Text>().text = string.Empty;
            Image sprIemBG = transform.Find("ItemTips/TopInfo/ItemBack/Image").GetComponent<Image>();
            // An icon value of "0" falls back to the icon/item_1 sprite; any other value is
            // appended to the icon/ folder path.
            if (_ItemInfo.ItemVO.icon == "0")
            {
                sprIemBG.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                sprIemBG.overrideSprite = ResourcesUtil.Load("icon/" + _ItemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            // An existing effect component is reused after DestoryEffect, and otherwise one is
            // added. A repeated Init on the same dialog therefore does not stack effect
            // components.
            UIUVEffectItem m_EffectUI = transform.Find("ItemTips/TopInfo/ItemBack").GetComponent<UIUVEffectItem>();
            if (m_EffectUI != null)
            {
                m_EffectUI.DestoryEffect();
            }
            else
            {
                m_EffectUI = transform.Find("ItemTips/TopInfo/ItemBack").gameObject.AddComponent<UIUVEffectItem>();
            }
            // Quality 0 to 5 picks the frame sprite, and only qualities 3, 4 and 5 also configure
            // the effect with a texture. Any other quality leaves the frame sprite unchanged and
            // the effect unconfigured.
            switch (_ItemInfo.ItemVO.quality)
            {
                case 0:
                    transform.Find("ItemTips/TopInfo/ItemBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    transform.Find("ItemTips/TopInfo/ItemBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    transform.Find("ItemTips/TopInfo/ItemBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    transform.Find("ItemTips/TopInfo/ItemBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    m_EffectUI.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 4:
                    transform.Find("ItemTips/TopInfo/ItemBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    m_EffectUI.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 5:
                    transform.Find("ItemTips/TopInfo/ItemBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    m_EffectUI.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2f, 2f, 2f), 16, 14);
                    break;
            }
            // The TopName text shows the sub-type label from the SubType table, and the ItemType
            // text below shows the item's own name.
            transform.Find("ItemTips/TopName/name").GetComponent<Text>().text = SubType[_ItemInfo.ItemVO.type][_ItemInfo.ItemVO.sub_type];
            transform.Find("ItemTips/TopInfo/ItemType").GetComponent<Text>().text = _ItemInfo.ItemVO.name;
            transform.Find("ItemTips/TopInfo/ItemNum").GetComponent<Text>().text = _ItemInfo.num.ToString();
            // Types 1, 6 and 7 fill the UseItem section with a level requirement. Types 3 and 4
            // fill only the plain InfoDetail text, and each branch passes its own LimitText path
            // to SetDesc.
            switch (_ItemInfo.ItemVO.type)
            {
                case 1:
                case 6:
                case 7:
                    if (_ItemInfo.ItemVO.type == 1 && _ItemInfo.ItemVO.sub_type == 4)
                    {
                        transform.Find("ItemTips/ButtomInfo/UseItem/MaxLevelTips").GetComponent<Text>().text = LanguageSystem.Instance.getText("UnitSkillIcon", "MaxLevelTips");
                    }
                    transform.Find("ItemTips/ButtomInfo/UseItem").gameObject.SetActive(true);
                    // Green when the user's level is at least the required level. For example, a
                    // level 35 item shown to a level 30 user gets a red level number, and a level
                    // 30 item gets green.
                    var color = UserModel.Instance.Level >= _ItemInfo.ItemVO.level ? Color.green : Color.red;
                    transform.Find("ItemTips/ButtomInfo/UseItem/NeedLevelNum").GetComponent<Text>().text = _ItemInfo.ItemVO.level.ToString();
                    transform.Find("ItemTips/ButtomInfo/UseItem/NeedLevelNum").GetComponent<Text>().color = color;
                    transform.Find("ItemTips/ButtomInfo/UseItem/InfoDetail").GetComponent<Text>().text = _ItemInfo.ItemVO.desc;
                    SetDesc("ItemTips/ButtomInfo/UseItem/LimitText");
                    break;
                case 3:
                case 4:
                    transform.Find("ItemTips/ButtomInfo/InfoDetail").gameObject.SetActive(true);
                    transform.Find("ItemTips/ButtomInfo/InfoDetail").GetComponent<Text>().text = _ItemInfo.ItemVO.desc;
                    SetDesc("ItemTips/ButtomInfo/LimitText");
                    break;
            }
            // A positive et marks an item with an expiry time. The badge is only switched on here
            // and is never switched off in this method.
            if (_ItemInfo.et > 0)
            {
                transform.Find("ItemTips/TopInfo/ItemBack/Limit").gameObject.SetActive(true);
            }

            // sale_price is a string, and int.Parse throws on an empty or non-numeric value. A
            // price of zero hides the sale section.
            if (int.Parse(_ItemInfo.ItemVO.sale_price) != 0)
            {
                transform.Find("ItemTips/SaleInfo").gameObject.SetActive(true);
                transform.Find("ItemTips/SaleInfo/SaleItem/price").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "saleprice");
                // The displayed amount is the unit price times the stack size. For example, price
                // 5 with num 12 shows 60.
                transform.Find("ItemTips/SaleInfo/SaleItem/Sale").GetComponent<Text>().text = (int.Parse(_ItemInfo.ItemVO.sale_price) * _ItemInfo.num).ToString();
            }
            else
            {
                transform.Find("ItemTips/SaleInfo").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Fills the WeaponTips panel: level requirement, icon and quality frame, power,
        /// enhancement level, stars, base stats, extra attributes, inlay slots and expiry text. It
        /// also moves the lower blocks up according to how many extra attribute rows were filled.
        /// </summary>
        private void InitWeaponView()
        {
            transform.Find("WeaponTips").gameObject.SetActive(true);

            // equipInfo supplies the Power value shown below and the ItemId used to look up the
            // static equipment stats.
            var equipInfo = new EquipmentVO(_ItemInfo);

            // Red only when the item needs a higher level than the user has, so an equal level
            // counts as met.
            if (_ItemInfo.ItemVO.level > UserModel.Instance.Level)
            {
                transform.Find("WeaponTips/TopInfo/Level/Text").GetComponent<Text>().color = Color.red;
            }
            else
            {
                transform.Find("WeaponTips/TopInfo/Level/Text").GetComponent<Text>().color = Color.green;
            }
            // With reincarnation 0, the turntolv format receives both reincarnation and level.
            // Otherwise the turn format receives only the reincarnation count, and the level is
            // not shown.
            if (_ItemInfo.ItemVO.reincarnation == 0)
            {
                transform.Find("WeaponTips/TopInfo/Level/Text").GetComponent<Text>().text = string.Format(LanguageSystem.Instance.getText("common", "turntolv"), _ItemInfo.ItemVO.reincarnation, _ItemInfo.ItemVO.level);
            }
            else
            {
                transform.Find("WeaponTips/TopInfo/Level/Text").GetComponent<Text>().text = string.Format(LanguageSystem.Instance.getText("common", "turn"), _ItemInfo.ItemVO.reincarnation);
            }

            // Reads SubType row 2 for weapons, so sub_type must be 0 to 10.
            transform.Find("WeaponTips/TopInfo/Part/name").GetComponent<Text>().text = SubType[_ItemInfo.ItemVO.type][_ItemInfo.ItemVO.sub_type];
            Image sprIemBG = transform.Find("WeaponTips/TopInfo/WeaponBack/Image").GetComponent<Image>();
            if (_ItemInfo.ItemVO.icon == "0")
            {
                sprIemBG.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                sprIemBG.overrideSprite = ResourcesUtil.Load("icon/" + _ItemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }

            // Same reuse rule as the item panel: an existing effect is cleared, and otherwise a
            // component is added.
            UIUVEffectItem m_EffectUI = transform.Find("WeaponTips/TopInfo/WeaponBack").GetComponent<UIUVEffectItem>();
            if (m_EffectUI != null)
            {
                m_EffectUI.DestoryEffect();
            }
            else
            {
                m_EffectUI = transform.Find("WeaponTips/TopInfo/WeaponBack").gameObject.AddComponent<UIUVEffectItem>();
            }
            switch (_ItemInfo.ItemVO.quality)
            {
                case 0:
                    transform.Find("WeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    transform.Find("WeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    transform.Find("WeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    transform.Find("WeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    m_EffectUI.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 4:
                    transform.Find("WeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    m_EffectUI.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 5:
                    transform.Find("WeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    m_EffectUI.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2f, 2f, 2f), 16, 14);
                    break;
            }

            // The text on the icon frame repeats the level requirement line. It uses its own RGB
            // green and red in place of Color.green and Color.red.
            Text Urereincarnationlevel = transform.Find("WeaponTips/TopInfo/WeaponBack/Text").GetComponent<Text>();
            Color m_innercol = UserModel.Instance.Level >= _ItemInfo.ItemVO.level ? new Color(0.34f, 0.95f, 0.04f) : new Color(0.9f, 0.08f, 0);
            Urereincarnationlevel.color = (m_innercol);
            if (_ItemInfo.ItemVO.reincarnation == 0)
            {
                Urereincarnationlevel.text = string.Format(LanguageSystem.Instance.getText("common", "turntolv"), _ItemInfo.ItemVO.reincarnation, _ItemInfo.ItemVO.level);
            }
            else
            {
                Urereincarnationlevel.text = string.Format(LanguageSystem.Instance.getText("common", "turn"), _ItemInfo.ItemVO.reincarnation);
            }

            // ImgStrView draws the power number left-pivoted from image glyphs.
            var number = transform.Find("WeaponTips/TopInfo/Power/Num").gameObject.GetComponent<ImgStrView>();
            number.SetValue(equipInfo.Power, false, ImgStrView.PivotType.Left);
            transform.Find("WeaponTips/TopInfo/type").GetComponent<Text>().text = _ItemInfo.ItemVO.name;
            // QualityColor is indexed by the item quality, so the quality must be a valid index
            // into that array.
            transform.Find("WeaponTips/TopInfo/type").GetComponent<Text>().color = GodHeadController.QualityColor[_ItemInfo.ItemVO.quality];

            // The enhancement suffix appears only for level > 0. For example, level 3 shows "+3"
            // in the quality color, and level 0 leaves the plus text as it is.
            if (_ItemInfo.level > 0)
            {
                transform.Find("WeaponTips/TopInfo/plus").GetComponent<Text>().text = string.Format("+{0}", _ItemInfo.level);
                transform.Find("WeaponTips/TopInfo/plus").GetComponent<Text>().color = GodHeadController.QualityColor[_ItemInfo.ItemVO.quality];
            }

            // The first currentStar children of starList get the star sprite, so the container
            // needs at least that many children.
            var starContainer = transform.Find("WeaponTips/MiddleInfo/starList");
            for (var i = 0; i < _ItemInfo.currentStar; i++)
            {
                starContainer.GetChild(i).GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/icon_star", typeof(Sprite)) as Sprite;
            }
            // The static equipment record is found by ItemId. Its stats, scaled by the item's
            // enhancement level, become the base stat lines.
            var equip = StaticHttpData.Instance.GetEquip(equipInfo.ItemId);
            string equipList = GetEquipInfo(equip, _ItemInfo.level);
            // GetEquipInfo separates stat entries with tabs and splits each entry's label from its
            // enhancement note with '@'. String.Split always returns at least one element, even
            // for an empty string.
            string[] equips = equipList.Split('\t');
            // With exactly one base stat line, the Attri block is moved 15 units down from its
            // current world position.
            if (equips.Length == 1)
            {
                var rect = transform.Find("WeaponTips/MiddleInfo/Attri").gameObject.GetComponent<RectTransform>();
                rect.position = rect.position - new Vector3(0, 15, 0);
            }
            // Entry i goes to Attri child i. The entry's text before '@' goes to the child's own
            // Text, and the text after '@' goes to its "Text" child, so Attri needs a child for
            // every entry.
            if (equips.Length > 0)
            {
                for (int i = 0; i < equips.Length; i++)
                {
                    Debug.Log("equips[i]" + equips[i]);
                    string[] str = equips[i].Split('@');
                    transform.Find("WeaponTips/MiddleInfo/Attri").GetChild(i).gameObject.SetActive(true);
                    transform.Find("WeaponTips/MiddleInfo/Attri").GetChild(i).GetComponent<Text>().text = str[0];
                    transform.Find("WeaponTips/MiddleInfo/Attri").GetChild(i).transform.Find("Text").GetComponent<Text>().text = str[1];
                }
            }
            else
            {
                string[] str = equipList.Split('@');
                transform.Find("WeaponTips/MiddleInfo/Attri").GetChild(0).gameObject.SetActive(true);
                transform.Find("WeaponTips/MiddleInfo/Attri").GetChild(0).GetComponent<Text>().text = str[0];
                transform.Find("WeaponTips/MiddleInfo/Attri").GetChild(0).transform.Find("Text").GetComponent<Text>().text = str[1];
            }

            // j counts the filled extra attribute rows and is the index of the next free AddTips
            // child. Rows are filled in a fixed order: hp, attack, armor, hit, dodge, crit,
            // uncrit, holyAttack, holyArmor, skill_level.
            int j = 0;
            if (_ItemInfo.attribute != null)
            {
                // Each present attribute sets the row label with its bonus, the row color from its
                // quality and the quality caption. The hp, crit, holyAttack, holyArmor and
                // skill_level rows put no space before the plus sign; the others do.
                if (_ItemInfo.attribute.hp != null)
                {
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).gameObject.SetActive(true);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "hp") + string.Format("+{0}", _ItemInfo.attribute.hp.num);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().color = GodHeadController.QualityColor[_ItemInfo.attribute.hp.quality];
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).Find("level").GetComponent<Text>().text = Quality[_ItemInfo.attribute.hp.quality];
                    j++;
                }
                if (_ItemInfo.attribute.attack != null)
                {
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).gameObject.SetActive(true);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "attack") + string.Format(" +{0}", _ItemInfo.attribute.attack.num);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().color = GodHeadController.QualityColor[_ItemInfo.attribute.attack.quality];
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).Find("level").GetComponent<Text>().text = Quality[_ItemInfo.attribute.attack.quality];
                    j++;
                }
                if (_ItemInfo.attribute.armor != null)
                {
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).gameObject.SetActive(true);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "armor") + string.Format(" +{0}", _ItemInfo.attribute.armor.num);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().color = GodHeadController.QualityColor[_ItemInfo.attribute.armor.quality];
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).Find("level").GetComponent<Text>().text = Quality[_ItemInfo.attribute.armor.quality];
                    j++;
                }
                if (_ItemInfo.attribute.hit != null)
                {
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).gameObject.SetActive(true);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "hit") + string.Format(" +{0}", _ItemInfo.attribute.hit.num);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().color = GodHeadController.QualityColor[_ItemInfo.attribute.hit.quality];
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).Find("level").GetComponent<Text>().text = Quality[_ItemInfo.attribute.hit.quality];
                    j++;
                }
                if (_ItemInfo.attribute.dodge != null)
                {
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).gameObject.SetActive(true);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "dodge") + string.Format(" +{0}", _ItemInfo.attribute.dodge.num);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().color = GodHeadController.QualityColor[_ItemInfo.attribute.dodge.quality];
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).Find("level").GetComponent<Text>().text = Quality[_ItemInfo.attribute.dodge.quality];
                    j++;
                }
                if (_ItemInfo.attribute.crit != null)
                {
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).gameObject.SetActive(true);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "crit") + string.Format("+{0}", _ItemInfo.attribute.crit.num);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().color = GodHeadController.QualityColor[_ItemInfo.attribute.crit.quality];
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).Find("level").GetComponent<Text>().text = Quality[_ItemInfo.attribute.crit.quality];
                    j++;
                }
                if (_ItemInfo.attribute.uncrit != null)
                {
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).gameObject.SetActive(true);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "uncrit") + string.Format(" +{0}", _ItemInfo.attribute.uncrit.num);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().color = GodHeadController.QualityColor[_ItemInfo.attribute.uncrit.quality];
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).Find("level").GetComponent<Text>().text = Quality[_ItemInfo.attribute.uncrit.quality];
                    j++;
                }

                if (_ItemInfo.attribute.holyAttack != null)
                {
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).gameObject.SetActive(true);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "holyAttack") + string.Format("+{0}", _ItemInfo.attribute.holyAttack.num);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().color = GodHeadController.QualityColor[_ItemInfo.attribute.holyAttack.quality];
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).Find("level").GetComponent<Text>().text = Quality[_ItemInfo.attribute.holyAttack.quality];
                    j++;
                }
                if (_ItemInfo.attribute.holyArmor != null)
                {
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).gameObject.SetActive(true);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "holyArmor") + string.Format("+{0}", _ItemInfo.attribute.holyArmor.num);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().color = GodHeadController.QualityColor[_ItemInfo.attribute.holyArmor.quality];
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).Find("level").GetComponent<Text>().text = Quality[_ItemInfo.attribute.holyArmor.quality];
                    j++;
                }
                // The skill_level row sets text and quality caption but no color, so it keeps
                // whatever color its child already has.
                if (_ItemInfo.attribute.skill_level != null)
                {
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).gameObject.SetActive(true);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "skill_level") + string.Format("+{0}", _ItemInfo.attribute.skill_level.num);
                    transform.Find("WeaponTips/MiddleInfo/AddTips").GetChild(j).Find("level").GetComponent<Text>().text = Quality[_ItemInfo.attribute.skill_level.quality];
                    j++;
                }
            }
            else
            {
                // Without an attribute object, the whole extra attribute block is hidden and j
                // stays 0.
                transform.Find("WeaponTips/MiddleInfo/AddTips").gameObject.SetActive(false);
                j = 0;
            }
            // The row count is capped at 4 for the layout offset, so any count of four or more
            // gives no offset.
            if (j >= 4)
            {
                j = 4;
            }
            // Lower blocks move up 25 units for every row short of four. For example, j = 1 gives
            // (4 - 1) * 25 = 75 upward, and j = 0 gives 100.
            var offset = new Vector3(0, (4 - j) * 25, 0);
            var rects = transform.Find("WeaponTips/InlayList").gameObject.GetComponent<RectTransform>();
            // The inlay list, bottom info, buttons and background bottom all move by the same
            // offset from their current world positions, so they keep their spacing.
            rects.position = rects.position + offset;
            var rect2 = transform.Find("WeaponTips/ButtomInfo").gameObject.GetComponent<RectTransform>();
            rect2.position = rect2.position + offset;
            var rect3 = transform.Find("WeaponTips/btns").gameObject.GetComponent<RectTransform>();
            rect3.position = rect3.position + offset;
            var rect4 = transform.Find("WeaponTips/backGround/buttom").gameObject.GetComponent<RectTransform>();
            rect4.position = rect4.position + offset;

            // One inlay slot is shown per quality step. For example, quality 3 shows slots 0, 1
            // and 2. Each shown slot first gets the no_inset1 text.
            for (int i = 0; i < _ItemInfo.ItemVO.quality; i++)
            {

                transform.Find("WeaponTips/InlayList").GetChild(i).gameObject.SetActive(true);
                transform.Find("WeaponTips/InlayList").GetChild(i).Find("EffectText").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "no_inset1");
                // A non-empty gem array is indexed up to quality - 1, so it must have at least
                // that many entries. Zero entries keep the empty-slot text.
                if (_ItemInfo.gem != null && _ItemInfo.gem.Length > 0)
                {
                    if (_ItemInfo.gem[i] != 0)
                    {
                        var item = StaticHttpData.Instance.GetItem(_ItemInfo.gem[i]);
                        var spr = transform.Find("WeaponTips/InlayList").GetChild(i).Find("Image").GetComponent<Image>();
                        spr.gameObject.SetActive(true);
                        spr.overrideSprite = ResourcesUtil.LoadSprite("icon/" + item.icon);
                        // A filled slot shows the gem's icon and its description in a fixed color
                        // tag, and enables the outline on that text.
                        transform.Find("WeaponTips/InlayList").GetChild(i).Find("EffectText").GetComponent<Text>().text = string.Format("<color=#57F10B>{0}</color>", item.desc);
                        transform.Find("WeaponTips/InlayList").GetChild(i).Find("EffectText").GetComponent<Outline>().enabled = true;
                    }
                }
            }
            // SetDesc writes the expiry line. When the item has expired, it also greys the weapon
            // icon.
            SetDesc("WeaponTips/ButtomInfo/LimitText");

            transform.Find("WeaponTips/ButtomInfo/InfoDetail").GetComponent<Text>().text = _ItemInfo.ItemVO.desc;
        }

        /// <summary>
        /// Fills the GodHeadWeaponTips panel. Its base stats come as one newline-joined text block
        /// rather than per-row children, and it has no stars, inlays or extra attribute rows.
        /// </summary>
        private void InitGodHeadWeaponView()
        {
            transform.Find("GodHeadWeaponTips").gameObject.SetActive(true);

            EquipmentVO equipInfo = new EquipmentVO(_ItemInfo);

            // A level of 0 shows a fixed literal text instead of a language key. Any other level
            // uses the turntolv format with reincarnation and level.
            if (_ItemInfo.ItemVO.level == 0)
            {
                transform.Find("GodHeadWeaponTips/TopInfo/Level/Text").GetComponent<Text>().text = "无限制";
            }
            else
            {
                transform.Find("GodHeadWeaponTips/TopInfo/Level/Text").GetComponent<Text>().text = string.Format(LanguageSystem.Instance.getText("common", "turntolv"), _ItemInfo.ItemVO.reincarnation, _ItemInfo.ItemVO.level);
            }

            // Reads SubType row 5, so sub_type must be 0 to 6. The same lookup fills both the Part
            // and the type text.
            transform.Find("GodHeadWeaponTips/TopInfo/Part/name").GetComponent<Text>().text = SubType[_ItemInfo.ItemVO.type][_ItemInfo.ItemVO.sub_type];
            transform.Find("GodHeadWeaponTips/TopName/name").GetComponent<Text>().text = _ItemInfo.ItemVO.name;
            transform.Find("GodHeadWeaponTips/TopName/name").GetComponent<Text>().color = GodHeadController.QualityColor[_ItemInfo.ItemVO.quality];
            Image sprIemBG = transform.Find("GodHeadWeaponTips/TopInfo/WeaponBack/Image").GetComponent<Image>();
            if (_ItemInfo.ItemVO.icon == "0")
            {
                sprIemBG.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                sprIemBG.overrideSprite = ResourcesUtil.Load("icon/" + _ItemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }

            UIUVEffectItem m_EffectUI = transform.Find("GodHeadWeaponTips/TopInfo/WeaponBack").GetComponent<UIUVEffectItem>();
            if (m_EffectUI != null)
            {
                m_EffectUI.DestoryEffect();
            }
            else
            {
                m_EffectUI = transform.Find("GodHeadWeaponTips/TopInfo/WeaponBack").gameObject.AddComponent<UIUVEffectItem>();
            }
            switch (_ItemInfo.ItemVO.quality)
            {
                case 0:
                    transform.Find("GodHeadWeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    transform.Find("GodHeadWeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    transform.Find("GodHeadWeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    transform.Find("GodHeadWeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    m_EffectUI.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 4:
                    transform.Find("GodHeadWeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    m_EffectUI.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 5:
                    transform.Find("GodHeadWeaponTips/TopInfo/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    m_EffectUI.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2f, 2f, 2f), 16, 14);
                    break;
            }
            // Power is shown twice: as image digits through ImgStrView and as plain text in
            // BattleNum.
            var number = transform.Find("GodHeadWeaponTips/TopInfo/Power/Num").gameObject.GetComponent<ImgStrView>();
            number.SetValue(equipInfo.Power, false, ImgStrView.PivotType.Left);
            transform.Find("GodHeadWeaponTips/TopInfo/BattleNum").GetComponent<Text>().text = equipInfo.Power.ToString();
            transform.Find("GodHeadWeaponTips/TopInfo/type").GetComponent<Text>().text = SubType[_ItemInfo.ItemVO.type][_ItemInfo.ItemVO.sub_type];
            transform.Find("GodHeadWeaponTips/TopInfo/profession").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "GodHeadPro");
            // GetGodHeadEquipInfo applies the enhancement level to each positive static stat and
            // returns one line per stat.
            transform.Find("GodHeadWeaponTips/MiddleInfo/WeaponInfo").GetComponent<Text>().text = GetGodHeadEquipInfo(StaticHttpData.Instance.GetEquip(equipInfo.ItemId), _ItemInfo.level);
            SetDesc("GodHeadWeaponTips/ButtomInfo/LimitText");
            transform.Find("GodHeadWeaponTips/ButtomInfo/InfoDetail").GetComponent<Text>().text = _ItemInfo.ItemVO.desc;

            // A non-zero price shows price times count. Unlike the item panel, a zero price leaves
            // SaleInfo in whatever active state it already has.
            if (int.Parse(_ItemInfo.ItemVO.sale_price) != 0)
            {
                transform.Find("GodHeadWeaponTips/SaleInfo").gameObject.SetActive(true);
                transform.Find("GodHeadWeaponTips/SaleInfo/SaleItem/price").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "saleprice");
                transform.Find("GodHeadWeaponTips/SaleInfo/SaleItem/Sale").GetComponent<Text>().text = (int.Parse(_ItemInfo.ItemVO.sale_price) * _ItemInfo.num).ToString();
            }
        }

        /// <summary>
        /// Writes the expiry line into the Text at path when the item has an expiry time (et &gt;
        /// 0). With et of 0 or less, the text is left unchanged. Once the time has passed, it also
        /// greys the icon of the item or weapon panel.
        /// </summary>
        private void SetDesc(string path)
        {
            Text LimitText = transform.Find(path).GetComponent<Text>();
            if (_ItemInfo.et > 0)
            {
                // et is compared directly with TimeManager.NowServer, so both must be in the same
                // unit. The conversion below treats et as seconds.
                if (_ItemInfo.et > TimeManager.NowServer)
                {
                    // The Unix epoch, shifted into the local time zone, so the shown date is local
                    // time.
                    DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); // 当地时区  
                    // Appending seven zeros multiplies the seconds by 10^7, which turns them into
                    // 100-nanosecond TimeSpan ticks. For example, et = 86400 gives 864000000000
                    // ticks, one day, so the target date is the epoch plus one day.
                    long lTime = long.Parse(_ItemInfo.et + "0000000");
                    TimeSpan toNow = new TimeSpan(lTime);
                    DateTime targetDt = startTime.Add(toNow);

                    LimitText.text = LanguageSystem.Instance.getReplaceTxt("common", "time limit", targetDt.Year, targetDt.Month, targetDt.Day, targetDt.Hour, targetDt.Minute);
                }
                else
                {
                    // An expired item gets the overdue text and the grey material. The ItemTips
                    // panel also relabels its frame text and shows the overdue image, while the
                    // WeaponTips panel only greys its icon.
                    LimitText.text = LanguageSystem.Instance.getText("common", "limit overdue");
                    Material material = Resources.Load<Material>("Materials/Grey Material");
                    // The panel is chosen from the path prefix. A GodHeadWeaponTips path matches
                    // neither branch, so its icon is not greyed.
                    if (path.StartsWith("ItemTips"))
                    {
                        var spr = transform.Find("ItemTips/TopInfo/ItemBack/Image").GetComponent<Image>();
                        spr.material = material;
                        spr.transform.parent.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "overdue");
                        transform.Find("ItemTips/TopInfo/overDueImage").gameObject.SetActive(true);
                    }
                    else if (path.StartsWith("WeaponTips"))
                    {
                        var spr = transform.Find("WeaponTips/TopInfo/WeaponBack/Image").GetComponent<Image>();
                        spr.material = material;
                    }
                }
            }
        }


        /// <summary>
        /// Must be called after Init, since every branch reads _ItemInfo. Most cases check the item
        /// type first; on a mismatch they log and return without showing any button group. The
        /// alluseItem and useandbuy cases have no type check.
        /// </summary>
        public void SetButton(Action<GameObject> onclick, PropsController.PropsButton button, bool[] BtnCanUse = null, int extraNum = 0, string icon = null, bool IsSale = true)
        {
            // The IsSale check runs before the button switch and applies to every button kind.
            // Without a price and icon it hides the god-head sale section. Otherwise it shows the
            // item sale section with the given icon and extraNum as the price.
            if (!IsSale)
            {
                if (extraNum == 0 || icon == null)
                {
                    MLogger.Log("未设置价格！");
                    transform.Find("GodHeadWeaponTips/SaleInfo").gameObject.SetActive(false);
                }
                else
                {
                    Debug.Log("ljljljljlj");
                    transform.Find("ItemTips/SaleInfo").gameObject.SetActive(true);
                    transform.Find("ItemTips/SaleInfo/SaleItem/Image").GetComponent<Image>().overrideSprite = ResourcesUtil.Load(icon, typeof(Sprite)) as Sprite;
                    transform.Find("ItemTips/SaleInfo/SaleItem/price").GetComponent<Text>().text = LanguageSystem.Instance.getText("PropsView", "saleprice");
                    transform.Find("ItemTips/SaleInfo/SaleItem/Sale").GetComponent<Text>().text = extraNum.ToString();
                }
            }

            // The callback is stored before the type checks, so it is replaced even when a
            // mismatch returns early without wiring any button.
            callback = onclick;
            switch (button)
            {
                // EquipBuy is for type 2 only. It shows the weapon Buy group and sets its price
                // unless extraNum is 0 or icon is null.
                case PropsController.PropsButton.EquipBuy:
                    if (_ItemInfo.ItemVO.type != 2)
                    {
                        MLogger.Log("Type!=2");
                        return;
                    }
                    var Buy = transform.Find("WeaponTips/btns/Buy").gameObject;
                    SetPropBtns(Buy, BtnCanUse);
                    if (extraNum == 0 || icon == null)
                    {
                        MLogger.Log("未设置价格！");
                    }
                    else
                    {
                        SetPrice(Buy, extraNum, icon);
                    }
                    break;
                // The Package case accepts types 2 and 5 but always shows the group under
                // WeaponTips.
                case PropsController.PropsButton.Package:
                    Debug.Log("PropsController.PropsButton.Package:" + PropsController.PropsButton.Package);
                    if (_ItemInfo.ItemVO.type != 2 && _ItemInfo.ItemVO.type != 5)
                    {
                        MLogger.Log("Type!=2");
                        return;
                    }
                    var Package = transform.Find("WeaponTips/btns/Package").gameObject;
                    SetPropBtns(Package, BtnCanUse);
                    break;
                // For AttrUser, extraNum is reused as a child index. A non-zero value below the
                // group's child count adds a highlight effect to that child; for example, extraNum
                // 2 highlights the third child. That child must carry a UIUVEffectItem.
                case PropsController.PropsButton.AttrUser:
                    if (_ItemInfo.ItemVO.type != 2 && _ItemInfo.ItemVO.type != 5)
                    {
                        MLogger.Log("Type!=2");
                        return;
                    }
                    var AttrUser = transform.Find("WeaponTips/btns/AttrUser").gameObject;
                    SetPropBtns(AttrUser, BtnCanUse);
                    if (extraNum != 0 && extraNum < AttrUser.transform.childCount)
                    {
                        UIUVEffectItem m_EffectUI = AttrUser.transform.GetChild(extraNum).GetComponent<UIUVEffectItem>();
                        Texture2D texture = Resources.Load<Texture2D>("VFX/Textures/u_bt_7");
                        m_EffectUI.SetConfig(texture, 4, 4, new Vector3(2f, 2f, 2f), 16, 15);
                        m_EffectUI.Show();
                    }
                    break;
                // The material sell group is accepted only for material types 3 and 4.
                case PropsController.PropsButton.material:
                    Debug.Log("PropsController.PropsButton.material:" + PropsController.PropsButton.material);
                    if (_ItemInfo.ItemVO.type != 3 && _ItemInfo.ItemVO.type != 4)
                    {
                        MLogger.Log("Type!=3&&Type!=4");
                        return;
                    }
                    var material = transform.Find("ItemTips/btns/material").gameObject;
                    SetPropBtns(material, BtnCanUse);
                    break;
                // The use group accepts types 1, 6 and 7, the same types whose panel shows the
                // UseItem level section.
                case PropsController.PropsButton.useItem:
                    Debug.Log("PropsController.PropsButton.useItem:" + PropsController.PropsButton.useItem);
                    if (_ItemInfo.ItemVO.type != 1 && _ItemInfo.ItemVO.type != 6 && _ItemInfo.ItemVO.type != 7)
                    {
                        MLogger.Log("Type!=1");
                        return;
                    }
                    var useItem = transform.Find("ItemTips/btns/useItem").gameObject;
                    SetPropBtns(useItem, BtnCanUse);
                    break;
                // No type check is made here, so the group is shown for whatever item is loaded.
                case PropsController.PropsButton.alluseItem:
                    var alluseItem = transform.Find("ItemTips/btns/alluseItem").gameObject;
                    SetPropBtns(alluseItem, BtnCanUse);
                    break;
                case PropsController.PropsButton.useandbuy:
                    var useandbuy = transform.Find("ItemTips/btns/useandbuy").gameObject;
                    SetPropBtns(useandbuy, BtnCanUse);
                    break;
                // ItemBuy accepts types 1, 3 and 4 and passes IsSale to SetPrice, so a non-sale
                // call hides the price child while still setting its sprite and text.
                case PropsController.PropsButton.ItemBuy:
                    Debug.Log("PropsController.PropsButton.ItemBuy:" + PropsController.PropsButton.ItemBuy);
                    if (_ItemInfo.ItemVO.type != 1 && _ItemInfo.ItemVO.type != 3 && _ItemInfo.ItemVO.type != 4)
                    {
                        MLogger.Log("Type!=1&&Type!=3");
                        return;
                    }
                    var ItemBuy = transform.Find("ItemTips/btns/Buy").gameObject;
                    SetPropBtns(ItemBuy, BtnCanUse);
                    if (extraNum == 0 || icon == null)
                    {
                        MLogger.Log("未设置价格！");
                    }
                    else
                    {
                        SetPrice(ItemBuy, extraNum, icon, IsSale);
                    }
                    break;
                // Same highlight rule as AttrUser, applied to the god-head button group and only
                // for type 5.
                case PropsController.PropsButton.GodHeadAttrUser:
                    Debug.Log("PropsController.PropsButton.GodHeadAttrUser:" + PropsController.PropsButton.GodHeadAttrUser);
                    if (_ItemInfo.ItemVO.type != 5)
                    {
                        MLogger.Log("Type!=5");
                        return;
                    }
                    var GodHeadAttrUser = transform.Find("GodHeadWeaponTips/btns/AttrUser").gameObject;
                    SetPropBtns(GodHeadAttrUser, BtnCanUse);
                    if (extraNum != 0 && extraNum < GodHeadAttrUser.transform.childCount)
                    {
                        UIUVEffectItem m_EffectUI = GodHeadAttrUser.transform.GetChild(extraNum).GetComponent<UIUVEffectItem>();
                        Texture2D texture = Resources.Load<Texture2D>("VFX/Textures/u_bt_7");
                        m_EffectUI.SetConfig(texture, 4, 4, new Vector3(2f, 2f, 2f), 16, 15);
                        m_EffectUI.Show();
                    }
                    break;
                // Accepts types 2 and 5, like Package, but shows the group under
                // GodHeadWeaponTips.
                case PropsController.PropsButton.GodHeadPackage:
                    Debug.Log("PropsController.PropsButton.GodHeadPackage:" + PropsController.PropsButton.GodHeadPackage);
                    if (_ItemInfo.ItemVO.type != 2 && _ItemInfo.ItemVO.type != 5)
                    {
                        MLogger.Log("Type!=2");
                        return;
                    }
                    var GodHeadPackage = transform.Find("GodHeadWeaponTips/btns/Package").gameObject;
                    SetPropBtns(GodHeadPackage, BtnCanUse);
                    break;
            }
        }

        /// <summary>
        /// Activates the group, applies per-button enable flags by child index and then wires click
        /// handling. BtnCanUse[i] maps to child i, so the array must not be longer than the group's
        /// child count.
        /// </summary>
        private void SetPropBtns(GameObject GO, bool[] BtnCanUse)
        {
            GO.SetActive(true);
            if (BtnCanUse != null)
            {
                for (int i = 0; i < BtnCanUse.Length; i++)
                {
                    // A false entry disables the button and switches it and its caption to grey. A
                    // true entry leaves the current material as it is.
                    GO.transform.GetChild(i).GetComponent<Button>().interactable = BtnCanUse[i];
                    if (!BtnCanUse[i])
                    {
                        Material material = Resources.Load<Material>("Materials/Grey Material");
                        GO.transform.GetChild(i).GetComponent<Image>().material = material;
                        GO.transform.GetChild(i).Find("Image").GetComponent<MyText>().SetGrey(true);
                    }
                }
            }
            // Wiring comes after the enable flags because AddButtonEvent skips non-interactable
            // buttons, so disabled buttons get no handler.
            AddButtonEvent(GO.gameObject);
        }

        /// <summary>
        /// IsSale only toggles the price child's visibility. Its icon sprite and price text are set
        /// either way.
        /// </summary>
        private void SetPrice(GameObject GO, int price, string icon, bool IsSale = true)
        {
            GO.transform.Find("price").gameObject.SetActive(IsSale);
            GO.transform.Find("price").GetComponent<Image>().overrideSprite = (ResourcesUtil.Load(icon, typeof(Sprite)) as Sprite);
            GO.transform.Find("price/Price_Text").GetComponent<Text>().text = price.ToString();
        }

        /// <summary>
        /// Routes clicks from every interactable Button in the group to ClickBtns. Each handler is
        /// assigned with = rather than +=, so running this again on the same group replaces
        /// handlers and never stacks them.
        /// </summary>
        private void AddButtonEvent(GameObject parent)
        {
            // The true argument includes buttons on inactive children. GetComponentsInChildren
            // also returns buttons on the parent itself.
            Button[] buttons = parent.transform.GetComponentsInChildren<Button>(true); //true也找隐藏的
            {
                foreach (Button btn in buttons)
                {
                    // A non-interactable button is skipped and keeps whatever onClick it already
                    // had.
                    if (btn.interactable)
                    {
                        EventTriggerListener.Get(btn.gameObject).onClick = ClickBtns;
                    }
                }
            }
            // Covers buttons on the parent object itself. They were already reached above, so this
            // only assigns the same handler again.
            buttons = parent.transform.GetComponents<Button>();
            {
                foreach (Button btn in buttons)
                {
                    if (btn.interactable)
                    {
                        EventTriggerListener.Get(btn.gameObject).onClick = ClickBtns;
                    }
                }
            }
        }

        /// <summary>
        /// The caller learns which button was pressed from the GameObject passed to the callback.
        /// </summary>
        public void ClickBtns(GameObject o)
        {
            if (callback != null)
            {
                callback(o);
            }
            // close runs even when no callback is set, so every wired button closes the dialog.
            close();
        }

        /// <summary>
        /// Computes a combat score from static equipment stats at the given enhancement level. Each
        /// stat grows by 10% of its base per level, attack by 20%, with the bonus truncated to int.
        /// The weights are then applied: 1 for hp and mp, 5 for attack and armor, 20 for hit and
        /// dodge, and 25 for crit and uncrit.
        /// </summary>
        public int BattleNum(EquipVO info, int level)
        {
            // The double product is truncated toward zero. For example, hp 200 at level 3 gives
            // 200 + (int)(600 * 0.1) = 260.
            int hp = info.hp + (int)(info.hp * level * 0.1);
            int mp = info.mp + (int)(info.mp * level * 0.1);
            int attack = info.attack + (int)(info.attack * level * 0.2);
            int armor = info.armor + (int)(info.armor * level * 0.1);
            int hit = info.hit + (int)(info.hit * level * 0.1);
            int dodge = info.dodge + (int)(info.dodge * level * 0.1);
            int crit = info.crit + (int)(info.crit * level * 0.1);
            int uncrit = info.uncrit + (int)(info.uncrit * level * 0.1);


            // Worked example: attack 100 at level 3 becomes 100 + 60 = 160 and adds 800. With the
            // 260 hp above, those two stats give 1060.
            return hp + mp + (attack * 5) + (armor * 5) + (hit * 20) + (dodge * 20) + (crit * 25) + (uncrit * 25);
        }

        /// <summary>
        /// Builds the weapon base stat list consumed by InitWeaponView. There is one entry per
        /// positive stat in the order hp, mp, attack, armor, hit, dodge, crit, uncrit, and each
        /// entry is "label +total@note" with the bonus passed to the "strong" format. Here every
        /// stat, attack included, scales by 10% per level.
        /// </summary>
        private string GetEquipInfo(EquipVO info, int level)
        {
            string equips = string.Empty;
            if (info.hp > 0)
            {
                // For example, armor 50 at level 4 gives a bonus of (int)(200 * 0.1) = 20, so the
                // entry reads armor +70, and the "strong" note is formatted with 20.
                var tipstrength = (int)(info.hp * level * 0.1);
                equips += LanguageSystem.Instance.getText("common", "hp")
                    + " +" + (info.hp + tipstrength)
                    + "@" + string.Format(LanguageSystem.Instance.getText("PropsView", "strong"), tipstrength)
                    + "\t";
            }
            if (info.mp > 0)
            {
                var tipstrength = (int)(info.mp * level * 0.1);
                equips += LanguageSystem.Instance.getText("common", "mp")
                    + " +" + (info.mp + tipstrength)
                    + "@" + string.Format(LanguageSystem.Instance.getText("PropsView", "strong"), tipstrength)
                    + "\t";
            }
            if (info.attack > 0)
            {
                var tipstrength = (int)(info.attack * level * 0.1);
                equips += LanguageSystem.Instance.getText("common", "attack")
                    + " +" + (info.attack + tipstrength)
                    + "@" + string.Format(LanguageSystem.Instance.getText("PropsView", "strong"), tipstrength)
                    + "\t";
            }
            if (info.armor > 0)
            {
                var tipstrength = (int)(info.armor * level * 0.1);
                equips += LanguageSystem.Instance.getText("common", "armor")
                    + " +" + (info.armor + tipstrength)
                    + "@" + string.Format(LanguageSystem.Instance.getText("PropsView", "strong"), tipstrength)
                    + "\t";
            }
            if (info.hit > 0)
            {
                var tipstrength = (int)(info.hit * level * 0.1);
                equips += LanguageSystem.Instance.getText("common", "hit")
                    + " +" + (info.hit + tipstrength)
                    + "@" + string.Format(LanguageSystem.Instance.getText("PropsView", "strong"), tipstrength)
                    + "\t";
            }
            if (info.dodge > 0)
            {
                var tipstrength = (int)(info.dodge * level * 0.1);
                equips += LanguageSystem.Instance.getText("common", "dodge")
                    + " +" + (info.dodge + tipstrength)
                    + "@" + string.Format(LanguageSystem.Instance.getText("PropsView", "strong"), tipstrength)
                    + "\t";
            }
            if (info.crit > 0)
            {
                var tipstrength = (int)(info.crit * level * 0.1);
                equips += LanguageSystem.Instance.getText("common", "crit")
                    + " +" + (info.crit + tipstrength)
                    + "@" + string.Format(LanguageSystem.Instance.getText("PropsView", "strong"), tipstrength)
                    + "\t";
            }
            if (info.uncrit > 0)
            {
                var tipstrength = (int)(info.uncrit * level * 0.1);
                equips += LanguageSystem.Instance.getText("common", "uncrit")
                    + " +" + (info.uncrit + tipstrength)
                    + "@" + string.Format(LanguageSystem.Instance.getText("PropsView", "strong"), tipstrength)
                    + "\t";
            }
            // Drops the trailing tab after the last entry. With no positive stat, the result is an
            // empty string.
            if (equips.Length > 0)
            {
                equips = equips.Substring(0, equips.Length - 1);
            }
            return equips;
        }

        /// <summary>
        /// Same stat order and truncation as GetEquipInfo, but entries are joined by newlines,
        /// carry no '@' note, and attack scales by 20% per level, as in BattleNum.
        /// </summary>
        private string GetGodHeadEquipInfo(EquipVO info, int level)
        {
            string equips = string.Empty;

            {
                if (info.hp > 0)
                {
                    int tipstrength = (int)(info.hp * level * 0.1);
                    equips += LanguageSystem.Instance.getText("common", "hp")
                        + " +" + (info.hp + tipstrength)
                        + "\n";
                }
                if (info.mp > 0)
                {
                    int tipstrength = (int)(info.mp * level * 0.1);
                    equips += LanguageSystem.Instance.getText("common", "mp")
                        + " +" + (info.mp + tipstrength)
                        + "\n";
                }
                if (info.attack > 0)
                {
                    // For example, attack 100 at level 3 shows attack +160.
                    int tipstrength = (int)(info.attack * level * 0.2);
                    equips += LanguageSystem.Instance.getText("common", "attack")
                        + " +" + (info.attack + tipstrength)
                        + "\n";
                }
                if (info.armor > 0)
                {
                    int tipstrength = (int)(info.armor * level * 0.1);
                    equips += LanguageSystem.Instance.getText("common", "armor")
                        + " +" + (info.armor + tipstrength)
                        + "\n";
                }
                if (info.hit > 0)
                {
                    int tipstrength = (int)(info.hit * level * 0.1);
                    equips += LanguageSystem.Instance.getText("common", "hit")
                        + " +" + (info.hit + tipstrength)
                        + "\n";
                }
                if (info.dodge > 0)
                {
                    int tipstrength = (int)(info.dodge * level * 0.1);
                    equips += LanguageSystem.Instance.getText("common", "dodge")
                        + " +" + (info.dodge + tipstrength)
                        + "\n";
                }
                if (info.crit > 0)
                {
                    int tipstrength = (int)(info.crit * level * 0.1);
                    equips += LanguageSystem.Instance.getText("common", "crit")
                        + " +" + (info.crit + tipstrength)
                        + "\n";
                }
                if (info.uncrit > 0)
                {
                    int tipstrength = (int)(info.uncrit * level * 0.1);
                    equips += LanguageSystem.Instance.getText("common", "uncrit")
                        + " +" + (info.uncrit + tipstrength)
                        + "\n";
                }
            }

            // Removes the final newline so the text block does not end with an empty line. With no
            // positive stat, the result is an empty string.
            if (equips.Length > 0)
            {
                equips = equips.Substring(0, equips.Length - 1);
            }
            return equips;
        }


        /// <summary>
        /// Creates a new PropsView through MonoView, shows it at once and returns the request that
        /// holds the view.
        /// </summary>
        public MonoView.CreateViewRequest<PropsView> Create()
        {
            var cc = LanguageSystem.Instance.getText("PropsView", "SubType_5_1");
            var request = MonoView.Create<PropsView>();
            request.View.Show();
            return request;
        }

    }
}
