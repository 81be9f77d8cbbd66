/*
 * Drives a panel that shows an equipment item's current star count and what the next star would
 * bring. A caller passes in the chosen item, a completion callback and an auto-buy flag through
 * the public SetAdvanceInfo. That method looks up the star requirement record for the item's
 * current star, level and quality. The private SetAdvanceInfo then fills the top card, the star
 * row, before and after power and percentage, the chance, the material and the gold cost. The
 * record, the required material count and the gold price stay in fields, so the button handler can
 * check gold and materials before it passes the auto-buy flag and the callback to ForgeController.
 * Helper methods fill item and material slots with icons, quality frames and, for higher
 * qualities, an animated effect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Bazaar;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Util;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Attribute;

namespace Galletor.Hunter.View.Forge
{
    public class ShowUpstarView : MonoBehaviour
    {
        public GameObject MaxStar;
        public Text BeforeStar;
        public Text AfterStar;
        /// <summary>
        /// SetBeforeInfo fills this object's children in order, one child for each attribute the
        /// item carries, so it needs at least as many children as attributes present.
        /// </summary>
        public GameObject kk;
        public GameObject TopView;
        public GameObject ChangeInfo;
        public GameObject UseInfo;
        public Button UseBtn;
        public Button OnButtonBth;
        public Toggle Toggle_AutoBuy;

        /// <summary>
        /// The item on display. The public SetAdvanceInfo sets it, and the private SetAdvanceInfo
        /// reads it, so the public one must run first.
        /// </summary>
        private PackageInfoVO ChooseItem;
        public GameObject Strone;
        /// <summary>
        /// Required material count, cached from itemAd.num during the refresh so ClickAdvanceBtn
        /// can compare it with the held amount without another lookup.
        /// </summary>
        private int materialNum;
        /// <summary>
        /// Stored by the public SetAdvanceInfo and forwarded unchanged to
        /// ForgeController.OnBtnClick when the button is pressed.
        /// </summary>
        private Action<PackageInfoVO> _callback;
        /// <summary>
        /// Gold cost cached from itemAd.gold during the refresh; ClickAdvanceBtn blocks the request
        /// when the user's gold is below it.
        /// </summary>
        private int priceNum;
        /// <summary>
        /// Star requirement record for the shown item. When it is null, the cost rows are left as
        /// they were and ClickAdvanceBtn returns at once.
        /// </summary>
        private StarVo itemAd;
        public string[] Quality;

        void Awake()
        {
            // Index 0 is a blank entry so attribute quality values 1 to 5 index their own
            // localized text directly; a quality above 5 would fall outside the array.
            Quality = new string[]{string.Empty, LanguageSystem.Instance.getText("PropsView","quality_1"),
            LanguageSystem.Instance.getText("PropsView","quality_2"), LanguageSystem.Instance.getText("PropsView","quality_3"),
            LanguageSystem.Instance.getText("PropsView", "quality_4"), LanguageSystem.Instance.getText("PropsView", "quality_5") };
            // The button label is localized once when the component wakes, so the child path
            // UseBtn/advance must exist at that time.
            transform.Find("UseBtn/advance").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-shengxin_red");
        }



        /// <summary>
        /// Fills one item slot with the icon, the static level, either "+N" or the max-level
        /// marker, the name in its quality color, a quality frame, and an animated effect for
        /// qualities 3 to 5.
        /// </summary>
        void SetIconInfo(GameObject IconGO, PackageInfoVO Info)
        {
            Image Icon = IconGO.transform.Find("Image").GetComponent<Image>();
            // An icon value of "0" falls back to the default item sprite instead of building a
            // path from it.
            if (Info.ItemVO.icon == "0")
            {
                Icon.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                Icon.overrideSprite = ResourcesUtil.Load("icon/" + Info.ItemVO.icon, typeof(Sprite)) as Sprite;
            }

            // Native size followed by centered anchors keeps the sprite at its own pixel size in
            // the middle of the slot, whatever its dimensions.
            Icon.SetNativeSize();
            Icon.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            Icon.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);

            Text Level = IconGO.transform.Find("Level").GetComponent<Text>();
            // ItemVO.level comes from the item's static data, while Info.level below is the
            // per-item value shown as "+N".
            Level.text = string.Format("{0}级", Info.ItemVO.level);

            if (IconGO.transform.Find("Diamond") != null)
            {
                IconGO.transform.Find("Diamond").gameObject.SetActive(false);
            }

            IconGO.transform.Find("Plus").gameObject.SetActive(true);
            // Integer division by 10000 groups item ids by range. For example, 60012 / 10000 = 6,
            // so that item shows no "+N" text, while 50012 gives 5 and shows "+level".
            if (Info.itemId / 10000 == 6)
            {
                IconGO.transform.Find("Plus").GetComponent<Text>().text = string.Empty;
            }
            else
            {
                IconGO.transform.Find("Plus").GetComponent<Text>().text = string.Format(@"+{0}", Info.level);
            }

            IconGO.transform.Find("Name").GetComponent<Text>().text = Info.ItemVO.name;

            // QualityColor is indexed by quality, so the quality must be a valid index into that
            // array.
            IconGO.transform.Find("Name").GetComponent<Text>().color = GodHeadController.QualityColor[Info.ItemVO.quality];

            // At or above ForgeController's nMaxLev, the "+N" text is hidden and the Diamond child
            // is shown in its place.
            if (Info.level >= ForgeController.Instance.nMaxLev)
            {
                IconGO.transform.Find("Plus").gameObject.SetActive(false);
                IconGO.transform.Find("Diamond").gameObject.SetActive(true);

            }
            // The effect component is reused across refills. An existing one has its effect
            // removed first, so a slot refilled with a quality 0 to 2 item ends up with no effect,
            // and qualities 3 to 5 configure it anew.
            UIUVEffectItem effectItem = IconGO.GetComponent<UIUVEffectItem>();
            if (effectItem != null)
            {
                effectItem.DestoryEffect();
            }
            else
            {
                effectItem = IconGO.AddComponent<UIUVEffectItem>();
            }
            switch (Info.ItemVO.quality)
            {
                case 0:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false, null);
                    break;
                case 4:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false, null);
                    break;
                case 5:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2f, 2f, 2f), 16, 14, true, false, null);
                    break;
                default: break;
            }
        }
        /// <summary>
        /// Fills the material slot with its icon, required count and quality frame, with no effect,
        /// and makes a click on the slot open an item tip for that material.
        /// </summary>
        void SetStroneInfo(GameObject IconGO, ItemVO Info, int num)
        {
            Image Icon = IconGO.transform.Find("Image").GetComponent<Image>();
            if (Info.icon == "0")
            {
                Icon.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                Icon.overrideSprite = ResourcesUtil.Load("icon/" + Info.icon, typeof(Sprite)) as Sprite;
            }

            Icon.SetNativeSize();
            Icon.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            Icon.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);

            Text Level = IconGO.transform.Find("Level").GetComponent<Text>();
            // num is the required amount, not the held amount; a requirement of 3 shows "x3".
            Level.text = string.Format("x{0}", num);


            switch (Info.quality)
            {
                case 0:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    break;
                case 4:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    break;
                case 5:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    break;
                default:
                    break;
            }
            // The tip gets a new PackageInfoVO carrying only the material id and the required
            // count, and the click lambda captures it.
            PackageInfoVO item = new PackageInfoVO ();
            item.itemId = Info.itemId;
            item.num = num;
            // Clearing the listeners first means each refresh leaves a single listener instead of
            // stacking one tip per refresh.
            IconGO.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
            IconGO.gameObject.GetComponent<Button>().onClick.AddListener(()=>
            {
                DialogSystem.Instance.ShowItemTipsDialog(item, null, PropsController.PropsButton.NullBtn, null, 0, null, true);
            });
        }

        /// <summary>
        /// Entry point. It stores the callback, sets the auto-buy toggle, fetches the requirement
        /// record, localizes the static labels, then redraws the panel and binds the button.
        /// </summary>
        public void SetAdvanceInfo(PackageInfoVO Item, Action<PackageInfoVO> callback, int i)
        {
            _callback = callback;
            // Only a value of 1 turns auto-buy on; any other value, such as 0 or 2, turns it off.
            if (i == 1)
            {
                Toggle_AutoBuy.isOn = true;
            }
            else
            {
                Toggle_AutoBuy.isOn = false;
            }
            ChooseItem = Item;

            // The lookup is keyed on the item's current star, static level and quality. The result
            // may be null, which the refresh and the click handler both check.
            itemAd = StaticHttpData.Instance.GetEquipStarByTypeAndLevel(ChooseItem.currentStar, ChooseItem.ItemVO.level, ChooseItem.ItemVO.quality);
            Galletor.Hunter.Model.Package.PackageInfoVO nextItem = new Galletor.Hunter.Model.Package.PackageInfoVO();

            nextItem.level = ChooseItem.level;

            ChangeInfo.transform.Find("plusNum/TextBefore").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView","addattr");
            ChangeInfo.transform.Find("plusNum/AfterplusNum/TextAfter").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "addattr");
            ChangeInfo.transform.Find("BattleNum/TextBefore").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "fighting");
            ChangeInfo.transform.Find("BattleNum/AfterBattleNum/TextAfter").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "fighting");

            UseInfo.transform.Find("probability").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "advanced_probability");
            UseInfo.transform.Find("material").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "consumable_material");
            UseInfo.transform.Find("price").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "consumable_coin");
            UseInfo.transform.Find("Toggle/Label").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "autobuy");

            // The button is switched on before the refresh; when the item is already at max star,
            // the refresh hides it again.
            UseBtn.gameObject.SetActive(true);
            UseBtn.transform.Find("advance").gameObject.SetActive(true);
            // This call must come after ChooseItem and itemAd are assigned, because the refresh
            // reads both and also fills materialNum and priceNum.
            SetAdvanceInfo();
            // Assigning with = replaces any earlier handler, so calling this method again does not
            // make one click fire twice.
            EventTriggerListener.Get(UseBtn.gameObject).onClick = ClickAdvanceBtn;
        }
        /// <summary>
        /// Redraws the whole panel from ChooseItem and itemAd. It also caches materialNum and
        /// priceNum, which ClickAdvanceBtn relies on.
        /// </summary>
        private void SetAdvanceInfo()
        {
            Image Icon = transform.Find("TopView/WeaponBack/Image").GetComponent<Image>();
            if (ChooseItem.ItemVO.icon == "0")
            {
                Icon.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                Icon.overrideSprite = ResourcesUtil.Load("icon/" + ChooseItem.ItemVO.icon, typeof(Sprite)) as Sprite;
            }

            // Reuses the effect component the same way SetIconInfo does: an old effect is removed,
            // and only qualities 3 to 5 set a new one.
            UIUVEffectItem effectItem = transform.Find("TopView/WeaponBack").GetComponent<UIUVEffectItem>();
            if (effectItem != null)
            {
                effectItem.DestoryEffect();
            }
            else
            {
                effectItem = transform.Find("TopView/WeaponBack").gameObject.AddComponent<UIUVEffectItem>();
            }
            switch (ChooseItem.ItemVO.quality)
            {
                case 0:
                    transform.Find("TopView/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    transform.Find("TopView/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    transform.Find("TopView/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    transform.Find("TopView/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false, null);
                    break;
                case 4:
                    transform.Find("TopView/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false, null);

                    break;
                case 5:
                    transform.Find("TopView/WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2f, 2f, 2f), 16, 14, true, false, null);
                    break;
                default: break;
            }

            Text Level = transform.Find("TopView/WeaponBack/Text").GetComponent<Text>();
            Color color = new Color();
            // The level text takes one color when the user's level is below the item's level and
            // the other color otherwise. For example, a level 40 user viewing a level 45 item gets
            // the first color.
            if (UserModel.Instance.Level < ChooseItem.ItemVO.level)
            {
                color = new Color(0.9f, 0.08f, 0.0f);
            }
            else
            {
                color = new Color(0.34f, 0.95f, 0.04f);
            }
            Level.color = color;


            // At reincarnation 0, the template is formatted with both reincarnation and level;
            // otherwise only the reincarnation count is passed to the "turn" template.
            if (ChooseItem.ItemVO.reincarnation == 0)
            {
                Level.text = string.Format(LanguageSystem.Instance.getText("common", "turntolv"), ChooseItem.ItemVO.reincarnation, ChooseItem.ItemVO.level
                    );
            }
            else
            {
                Level.text = string.Format(LanguageSystem.Instance.getText("common", "turn"), ChooseItem.ItemVO.reincarnation);
            }
            // Built from the chosen item to supply the Power and NextPower values shown in the
            // before and after battle rows.
            EquipmentVO equip = new EquipmentVO(ChooseItem);
            transform.Find("TopView/WeaponBack/type").GetComponent<Text>().text = ChooseItem.ItemVO.name;

            transform.Find("TopView/WeaponBack/type").GetComponent<Text>().color = GodHeadController.QualityColor[ChooseItem.ItemVO.quality];
            // "+N" is written only when the level is above 0; at 0, the current text and color of
            // TopView/plus are left untouched.
            if (ChooseItem.level > 0)
            {
                transform.Find("TopView/plus").GetComponent<Text>().text = string.Format(@"+{0}", ChooseItem.level);
                transform.Find("TopView/plus").GetComponent<Text>().color = GodHeadController.QualityColor[ChooseItem.ItemVO.quality];
            }

            Transform images = transform.Find("TopView/starList");
            int star = ChooseItem.currentStar;
            // The first currentStar children of starList get the star sprite; with 3 stars,
            // children 0, 1 and 2 change. starList needs at least that many children, or GetChild
            // fails.
            for (int i = 0; i < star; i++)
            {
                images.GetChild(i).GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/icon_star", typeof(Sprite)) as Sprite;
            }

            // For 2 stars, the labels read "2星" and "3星".
            BeforeStar.text = ChooseItem.currentStar + "星";
            AfterStar.text = (ChooseItem.currentStar + 1) + "星";
            // The panel has three layouts. At max star, the after columns, the cost block and the
            // button are hidden, and only the before values show. At zero stars, the before
            // percentage is written as "0%". Any other star count shows currentPercentage before
            // and nextPercentage after.
            if (ChooseItem.currentStar == ChooseItem.maxStar)
            {
                MaxStar.SetActive(true);
                AfterStar.gameObject.SetActive(false);
                UseInfo.gameObject.SetActive(false);
                UseBtn.gameObject.SetActive(false);
                ChangeInfo.transform.Find("plusNum/AfterplusNum").gameObject.SetActive(false);
                ChangeInfo.transform.Find("BattleNum/AfterBattleNum").gameObject.SetActive(false);
                ChangeInfo.transform.Find("BattleNum/battleBefore").GetComponent<Text>().text = equip.Power.ToString();
                ChangeInfo.transform.Find("plusNum/plusBefore").GetComponent<Text>().text = ChooseItem.currentPercentage + "%";
            }
            else if (ChooseItem.currentStar == 0)
            {
                MaxStar.SetActive(false);
                UseInfo.gameObject.SetActive(true);
                UseBtn.gameObject.SetActive(true);
                AfterStar.gameObject.SetActive(true);
                ChangeInfo.transform.Find("plusNum/AfterplusNum").gameObject.SetActive(true);
                ChangeInfo.transform.Find("BattleNum/AfterBattleNum").gameObject.SetActive(true);
                ChangeInfo.transform.Find("BattleNum/battleBefore").GetComponent<Text>().text = equip.Power.ToString();
                ChangeInfo.transform.Find("BattleNum/AfterBattleNum/battleAfter").GetComponent<Text>().text = equip.NextPower.ToString();
                ChangeInfo.transform.Find("plusNum/AfterplusNum/plusAfter").GetComponent<Text>().text = ChooseItem.nextPercentage + "%";
                ChangeInfo.transform.Find("plusNum/plusBefore").GetComponent<Text>().text = "0%";
            }
            else
            {
                MaxStar.SetActive(false);
                UseInfo.gameObject.SetActive(true);
                UseBtn.gameObject.SetActive(true);
                AfterStar.gameObject.SetActive(true);
                ChangeInfo.transform.Find("plusNum/AfterplusNum").gameObject.SetActive(true);
                ChangeInfo.transform.Find("BattleNum/AfterBattleNum").gameObject.SetActive(true);
                ChangeInfo.transform.Find("BattleNum/battleBefore").GetComponent<Text>().text = equip.Power.ToString();
                ChangeInfo.transform.Find("plusNum/plusBefore").GetComponent<Text>().text = ChooseItem.currentPercentage + "%";

                ChangeInfo.transform.Find("BattleNum/AfterBattleNum/battleAfter").GetComponent<Text>().text = equip.NextPower.ToString();
                ChangeInfo.transform.Find("plusNum/AfterplusNum/plusAfter").GetComponent<Text>().text = ChooseItem.nextPercentage + "%";
            }

            // The chance, material and gold rows are filled only when a requirement record exists.
            if (itemAd != null)
            {

                int probability = itemAd.chance;


                UseInfo.transform.Find("probability/probabilityText").GetComponent<Text>().text = probability + "%";

                materialNum = itemAd.num;
                // The material's static data is looked up by the id in itemAd.items, and its
                // required count is passed so the slot shows "xN".
                SetStroneInfo(Strone, StaticHttpData.Instance.GetItem(itemAd.items), itemAd.num);
                // The held count comes from PackageModel. The same lookup is repeated in
                // ClickAdvanceBtn, so the check there uses the count at click time.
                long currenttama = PackageModel.Instance.GetItemNumById(itemAd.items, true);
                string materialString;

                // Needing 5 and holding 5 gives the first color; holding 4 gives the second. The
                // row reads as the name, a tab, then held/needed in that color, such as "4/5".
                if (currenttama >= materialNum)
                {
                    materialString = "#57F10B";
                }
                else
                {
                    materialString = "#E41401";
                }
                UseInfo.transform.Find("material/materialText").GetComponent<Text>().text =
                    string.Format("{0}\t<color={1}>{2}/{3}</color>",
                        StaticHttpData.Instance.GetItem(itemAd.items).name,
                        materialString,
                        currenttama,
                        materialNum);

                priceNum = itemAd.gold;
                string priceColor;
                // The comparison is strict: price 1000 with 1001 gold gives the first color, and
                // exactly 1000 gold gives the second.
                if (priceNum < UserModel.Instance.Gold)
                {
                    priceColor = "#FF7800";
                }
                else
                {
                    priceColor = "#E41401";
                }
                UseInfo.transform.Find("price/priceText").GetComponent<Text>().text = string.Format("<color={0}>{1}</color>", priceColor, priceNum);

            }
        }

        /// <summary>
        /// Writes one line per present attribute into kk's children, in the fixed order hp, attack,
        /// armor, hit, dodge, crit, uncrit. Each line is the localized name, "（+num）" and the
        /// Quality text for that attribute's quality.
        /// </summary>
        private void SetBeforeInfo(Galletor.Hunter.Model.Package.PackageInfoVO _chooseItem)
        {
            Debug.Log("有进来附加属性吗");
            int attributeIndex = 0;

            // If only attack and crit are present, child 0 is activated and renamed "attack",
            // child 1 becomes "crit", and later children are not touched.
            if (_chooseItem.attribute != null)
            {
                if (_chooseItem.attribute.hp != null)
                {
                    kk.transform.GetChild(attributeIndex).gameObject.SetActive(true);
                    kk.transform.GetChild(attributeIndex).Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "hp") + string.Format(@"（+{0}）", _chooseItem.attribute.hp.num) + Quality[_chooseItem.attribute.hp.quality];
                    kk.transform.GetChild(attributeIndex).name = "hp";
                    attributeIndex++;
                }

                if (_chooseItem.attribute.attack != null)
                {
                    kk.transform.GetChild(attributeIndex).gameObject.SetActive(true);
                    kk.transform.GetChild(attributeIndex).Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "attack") + string.Format(@"（+{0}）", _chooseItem.attribute.attack.num) + Quality[_chooseItem.attribute.attack.quality];
                    kk.transform.GetChild(attributeIndex).name = "attack";
                    attributeIndex++;
                }

                if (_chooseItem.attribute.armor != null)
                {
                    kk.transform.GetChild(attributeIndex).gameObject.SetActive(true);
                    kk.transform.GetChild(attributeIndex).Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "armor") + string.Format(@"（+{0}）", _chooseItem.attribute.armor.num) + Quality[_chooseItem.attribute.armor.quality];
                    // Each present attribute takes the next child in turn.
                    kk.transform.GetChild(attributeIndex).name = "armor";
                    attributeIndex++;
                }

                if (_chooseItem.attribute.hit != null)
                {
                    kk.transform.GetChild(attributeIndex).gameObject.SetActive(true);
                    kk.transform.GetChild(attributeIndex).Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "hit") + string.Format(@"（+{0}）", _chooseItem.attribute.hit.num) + Quality[_chooseItem.attribute.hit.quality];
                    kk.transform.GetChild(attributeIndex).name = "hit";
                    attributeIndex++;
                }

                if (_chooseItem.attribute.dodge != null)
                {
                    kk.transform.GetChild(attributeIndex).gameObject.SetActive(true);
                    kk.transform.GetChild(attributeIndex).Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "dodge") + string.Format(@"（+{0}）", _chooseItem.attribute.dodge.num) + Quality[_chooseItem.attribute.dodge.quality];
                    kk.transform.GetChild(attributeIndex).name = "dodge";
                    attributeIndex++;
                }

                if (_chooseItem.attribute.crit != null)
                {
                    kk.transform.GetChild(attributeIndex).gameObject.SetActive(true);
                    kk.transform.GetChild(attributeIndex).Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "crit") + string.Format(@"（+{0}）", _chooseItem.attribute.crit.num) + Quality[_chooseItem.attribute.crit.quality];
                    kk.transform.GetChild(attributeIndex).name = "crit";
                    attributeIndex++;
                }

                if (_chooseItem.attribute.uncrit != null)
                {
                    kk.transform.GetChild(attributeIndex).gameObject.SetActive(true);
                    kk.transform.GetChild(attributeIndex).Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("common", "uncrit") + string.Format(@"（+{0}）", _chooseItem.attribute.uncrit.num) + Quality[_chooseItem.attribute.uncrit.quality];
                    kk.transform.GetChild(attributeIndex).name = "uncrit";
                }
            }
            else
            {
                Debug.Log("反正做不出来我们就来看看吧" + _chooseItem.attribute);
                // With no attribute object, the whole container is hidden.
                kk.gameObject.SetActive(false);
                attributeIndex = 0;
            }
        }


        /// <summary>
        /// Runs its checks in order: effect playing or no record, then gold, then materials when
        /// auto-buy is off. Only after all of these does it send the request.
        /// </summary>
        void ClickAdvanceBtn(GameObject o)
        {
            // Clicks are ignored while ForgeController is showing its effect, or when no
            // requirement record was found for the item.
            if (ForgeController.Instance.isShowEffect || itemAd == null)
            {
                return;
            }
            // When gold is below the cached price, an error sound plays and a dialog appears whose
            // confirm action opens the bazaar on gold purchase; no request is sent.
            if (UserModel.Instance.Gold < priceNum)
            {
                AudioManager.Instance.PlayError();
                DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getText("ShowEquipView","dscj"),
                LanguageSystem.Instance.getText("ShowEquipView", "jbbz"), () =>
                {
                    BazaarViewController.Instance.Show(BazaarViewController.AllBazaarSubtype.BuyGold);
                }, null, false);
                return;
            }
            int autoBuy = Toggle_AutoBuy.isOn ? 1 : 0;
            // Held materials are checked here only when auto-buy is off. With auto-buy on, the
            // value 1 is passed on and any shortfall is left to ForgeController.
            if (autoBuy == 0)
            {
                long currenttama = PackageModel.Instance.GetItemNumById(itemAd.items, true);

                if (currenttama < materialNum)
                {
                    AudioManager.Instance.PlayError();
                    DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("ShowEquipView", "jjbsbg"), null, null);
                    return;
                }
            }
            // Forwards the auto-buy flag and the callback given to the public SetAdvanceInfo; the
            // final false is passed as is.
            ForgeController.Instance.OnBtnClick(autoBuy, _callback, false);
        }
        /// <summary>
        /// Returns true when the item's id equals the material id in itemAd. itemAd must be
        /// non-null when this is called.
        /// </summary>
        private bool isAdvanceMarterial(PackageInfoVO info)
        {
            if (info.itemId == itemAd.items)
            {
                return true;
            }
            return false;
        }
    }
}
