/*
 * Fills one tile of a forge or godhead selection list and sets whether its marker image `_img_N`
 * is shown. `SetWeapon` draws a package item: its icon, a quality frame (with an animated effect
 * for qualities 3 to 5) and count or level text chosen by `ForgrType`. It then calls `SetButton`,
 * which wires the click to the matching forge view, and `SetButton` calls `SetNewIcon`, which
 * shows the marker only when the player holds the items and gold that panel's action needs.
 * `SetGodHead` draws a godhead entry, wires the click to a caller-supplied callback and runs
 * `SetGodIcon` for the marker. `ForgrType` and `type` must be assigned before `SetWeapon`, because
 * the text layout, the click target and the marker rule all read them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Controller.WeaponList
{
    public class WeaponItem : MonoBehaviour
    {
        /// <summary>
        /// Item shown by the tile; set by SetWeapon and read again by SetNewIcon and by the click
        /// handlers, which read it at click time rather than when they were attached.
        /// </summary>
        public PackageInfoVO WeaponInfo;
        /// <summary>
        /// Godhead shown by the tile; set by SetGodHead and dereferenced by SetGodIcon without a
        /// null check, so SetGodIcon needs SetGodHead to have run first.
        /// </summary>
        GodHeadVO GodheadInfo;
        /// <summary>
        /// Chooses the text layout in SetWeapon, the click handler in SetButton and the readiness
        /// rule in SetNewIcon; a value matching none of their cases leaves the button with no
        /// listener and the marker as it was.
        /// </summary>
        public ForgeController.ForgePanelType ForgrType;
        public GameObject Choose;
        /// <summary>
        /// Marker switched on or off by SetNewIcon and SetGodIcon to flag an action the player can
        /// currently afford.
        /// </summary>
        public Image _img_N;

        /// <summary>
        /// Run by the click handler from SetGodButton; when null the click does nothing.
        /// </summary>
        System.Action _callback;

        /// <summary>
        /// Passed to the strengthen, advance, mosaic and sophistication end views when clicked; the
        /// compose view does not receive it.
        /// </summary>
        public EquipmentPart type;


        /// <summary>
        /// Redraws the whole tile from info and ends by rewiring the button and recomputing the
        /// marker, so one call refreshes everything.
        /// </summary>
        public void SetWeapon(PackageInfoVO info)
        {
            WeaponInfo = info;
            Image img = transform.Find("WeaponBack/Image").GetComponent<Image>();
            // An icon value of "0" falls back to the sprite "icon/item_1" instead of loading
            // "icon/0".
            if (WeaponInfo.ItemVO.icon == "0")
            {
                img.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                img.overrideSprite = ResourcesUtil.Load("icon/" + WeaponInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            // An existing effect component is reused after DestoryEffect clears it, so a recycled
            // tile that drops to quality 0 to 2 does not keep the animation it showed for a higher
            // quality. Otherwise a new component is added so the quality switch can configure it.
            UIUVEffectItem effect = transform.Find("WeaponBack").GetComponent<UIUVEffectItem>();
            if (effect != null)
            {
                effect.DestoryEffect();
            }
            else
            {
                effect = transform.Find("WeaponBack").gameObject.AddComponent<UIUVEffectItem>();
            }
            // Quality picks the frame sprite; qualities 3, 4 and 5 also configure the effect with
            // their own texture, and 5 uses scale 2 instead of 1.2. Any other value leaves the
            // frame sprite as it was.
            switch (WeaponInfo.ItemVO.quality)
            {
                case 0:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite; ;
                    break;
                case 1:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 0x0e, true, false);
                    break;
                case 4:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 0x0e, true, false);
                    break;
                case 5:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2, 2, 2), 16, 0x0e, true, false);
                    break;
                default:
                    break;
            }
            // On the compose panel the tile shows the owned count of this item id with an "x"
            // prefix (12 owned gives "x12"), plus the item name coloured by indexing QualityColor
            // with the quality.
            if (ForgrType == ForgeController.ForgePanelType.Compose)
            {
                Text num = transform.Find("WeaponBack/Text").GetComponent<Text>();
                num.text = "x" + PackageModel.Instance.GetItemNumById(info.ItemVO.itemId);
                transform.Find("WeaponBack/name").gameObject.SetActive(true);
                var name = transform.Find("WeaponBack/name").GetComponent<Text>();
                name.text = info.ItemVO.name;
                name.color = GodHeadController.QualityColor[info.ItemVO.quality];

            }
            else
            {
                // On every other panel the name is hidden and the lower text shows a level
                // instead.
                transform.Find("WeaponBack/name").gameObject.SetActive(false);
                Text num = transform.Find("WeaponBack/Text").GetComponent<Text>();
                // Items of type 5 show ItemVO.level through a fixed format string; all other types
                // use localized text.
                if (WeaponInfo.ItemVO.type == 5)
                {
                    num.text = string.Format("{0}阶", WeaponInfo.ItemVO.level);
                }
                else
                {
                    // With reincarnation 0 the "turntolv" text is formatted with both
                    // reincarnation and level; otherwise the "turn" text gets only the
                    // reincarnation.
                    if (WeaponInfo.ItemVO.reincarnation == 0)
                    {
                        num.text = string.Format(LanguageSystem.Instance.getText("common", "turntolv"), WeaponInfo.ItemVO.reincarnation, WeaponInfo.ItemVO.level);
                    }
                    else
                    {
                        num.text = string.Format(LanguageSystem.Instance.getText("common", "turn"), WeaponInfo.ItemVO.reincarnation);
                    }
                }
                // Levels strictly between 0 and the cap show "+level". At or above the cap the
                // diamond marker is shown instead. Level 0 shows neither. Both markers are hidden
                // first, so a reused tile never keeps the one it showed before.
                transform.Find("WeaponBack/Streng").gameObject.SetActive(false);
                transform.Find("WeaponBack/Diamond").gameObject.SetActive(false);
                // With nMaxLev 20: level 7 shows "+7", level 20 or 25 shows the diamond, and level
                // 0 shows neither.
                if (WeaponInfo.level < ForgeController.Instance.nMaxLev && WeaponInfo.level > 0)
                {
                    transform.Find("WeaponBack/Streng").gameObject.SetActive(true);
                    transform.Find("WeaponBack/Streng").GetComponent<Text>().text = string.Format("+{0}", WeaponInfo.level);
                }
                else if (WeaponInfo.level >= ForgeController.Instance.nMaxLev)
                {
                    transform.Find("WeaponBack/Diamond").gameObject.SetActive(true);
                }
            }
            // Must follow the assignment of WeaponInfo, because the handlers and the marker check
            // both read it.
            SetButton();
        }

        /// <summary>
        /// Replaces the click handler to match ForgrType and then refreshes the marker.
        /// </summary>
        public void SetButton()
        {
            // Removing old listeners first keeps repeated SetWeapon calls on a reused tile from
            // stacking several handlers that would all fire on one click.
            GetComponent<Button>().onClick.RemoveAllListeners();
            switch (ForgrType)
            {
                case ForgeController.ForgePanelType.Streng:
                    // ForgeController.Instance.CloseChoose() runs before this tile's "choose"
                    // child is activated, so nothing that call turns off can undo the new
                    // highlight; the chosen item is then handed to the panel's end view.
                    GetComponent<Button>().onClick.AddListener(delegate ()
                    {
                        ForgeController.Instance.CloseChoose();
                        transform.Find("WeaponBack/choose").gameObject.SetActive(true);

                        ForgeController.Instance.StrengChooseEndView(type, WeaponInfo);

                    }
                                                );
                    break;
                case ForgeController.ForgePanelType.Advance:
                    GetComponent<Button>().onClick.AddListener(delegate ()
                    {
                        ForgeController.Instance.CloseChoose();
                        transform.Find("WeaponBack/choose").gameObject.SetActive(true);

                        ForgeController.Instance.AdvanceChooseEndView(type, WeaponInfo);

                    }
                                                );
                    break;
                case ForgeController.ForgePanelType.Mosaic:
                    GetComponent<Button>().onClick.AddListener(delegate ()
                    {
                        ForgeController.Instance.CloseChoose();
                        transform.Find("WeaponBack/choose").gameObject.SetActive(true);

                        ForgeController.Instance.MosaicChooseEndView(type, WeaponInfo);

                    }
                                                );
                    break;
                case ForgeController.ForgePanelType.Sophistication:
                    GetComponent<Button>().onClick.AddListener(delegate ()
                    {
                        ForgeController.Instance.CloseChoose();
                        transform.Find("WeaponBack/choose").gameObject.SetActive(true);

                        ForgeController.Instance.SophisticationEndChooseView(type, WeaponInfo);

                    }
                                                );
                    break;
                case ForgeController.ForgePanelType.Compose:
                    // Compose hands over only the item, without the equipment part.
                    GetComponent<Button>().onClick.AddListener(delegate ()
                    {
                        ForgeController.Instance.CloseChoose();
                        transform.Find("WeaponBack/choose").gameObject.SetActive(true);

                        ForgeController.Instance.ComposeChooseEndView(WeaponInfo);

                    }
                                                );
                    break;
            }
            // Runs on every SetButton call, so rewiring the button also re-evaluates the marker.
            SetNewIcon();
        }

        /// <summary>
        /// Shows the marker when the action of the current panel can be paid for now; each panel
        /// checks different costs, and a panel not listed leaves the marker unchanged.
        /// </summary>
        public void SetNewIcon()
        {
            switch (ForgrType)
            {
                case ForgeController.ForgePanelType.Streng:
                    // Cost rises every 10 levels: level 9 gives ceil(10/10)=1, so 1500 gold and 3
                    // gems; level 10 gives ceil(11/10)=2, so 3000 gold and 6 gems. The item must
                    // also be below level 400 and below the player's level.
                    double Gold = (Math.Ceiling((WeaponInfo.level + 1) / 10.0) * 1500);
                    double scale = (Math.Ceiling((WeaponInfo.level + 1) / 10.0) * 3);
                    if (PackageModel.Instance.GetItemNumById(ItemIdEnum.StrengGem) >= scale && UserModel.Instance.Gold >= Gold && WeaponInfo.level < 400 && WeaponInfo.level < UserModel.Instance.Level)//强化石判断
                    {
                        _img_N.gameObject.SetActive(true);
                    }
                    else
                    {
                        _img_N.gameObject.SetActive(false);
                    }
                    break;
                case ForgeController.ForgePanelType.Advance:
                    // The advance row is looked up by current star, item level and quality; with
                    // no row the marker is hidden. Otherwise it needs _star.num of item
                    // _star.items and _star.gold gold.
                    StarVo _star = StaticHttpData.Instance.GetEquipStarByTypeAndLevel(WeaponInfo.currentStar, WeaponInfo.ItemVO.level, WeaponInfo.ItemVO.quality);
                    if (_star != null)
                    {
                        long num = PackageModel.Instance.GetItemNumById(_star.items);
                        int money = _star.num;
                        if (num >= money && UserModel.Instance.Gold >= _star.gold)
                        {
                            _img_N.gameObject.SetActive(true);
                        }
                        else
                        {
                            _img_N.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        _img_N.gameObject.SetActive(false);
                    }
                    break;
                case ForgeController.ForgePanelType.Mosaic:
                    var  GemItem = new List<PackageInfoVO>() ;
                    var  TGemItem = new List<PackageInfoVO>();
                    // Owned gems are fetched twice, with second argument 1 and 2, and the two
                    // lists are checked by different rules below.
                    GemItem = PackageModel.Instance.GetItemsByType(ItemType.Gem, 1);
                    TGemItem = PackageModel.Instance.GetItemsByType(ItemType.Gem, 2);
                    // framenum counts non-zero entries in the item's gem array; zero entries are
                    // skipped. For example, [101, 0, 0] gives 1.
                    var framenum = 0;
                    if (WeaponInfo.gem != null && WeaponInfo.gem.Length > 0)
                    {
                        foreach (var item in WeaponInfo.gem)
                        {
                            if (item != 0)
                            {
                                framenum++;
                            }
                        }
                    }                  
                    if (WeaponInfo.gem != null && WeaponInfo.gem.Length > 0 && framenum > 0)
                    {
                        // Quality is compared with the number of non-zero gem entries. When it is
                        // higher, any gem in the first list is enough to show the marker.
                        if (WeaponInfo.ItemVO.quality > framenum)
                        {
                            if (GemItem.Count > 0)
                            {
                                _img_N.gameObject.SetActive(true);
                                return;
                            }
                            else
                            {
                                // Only for item type below 3: each owned second-list gem is
                                // checked against the inlaid gems in order. At the first inlaid
                                // gem with the same sub_type, the marker shows if the owned gem
                                // has more power; otherwise the inner loop stops. n counts the
                                // gems passed before a match, so n equal to the array length means
                                // no inlaid gem shares that sub_type, and the marker shows.
                                if (WeaponInfo.ItemVO.type < 3)
                                {

                                    foreach (var item in TGemItem)
                                    {
                                        int n = 0;
                                        foreach (var gemid in WeaponInfo.gem)
                                        {
                                            var myGemVo = StaticHttpData.Instance.GetGemBySid(item.itemId);
                                            var equipGemVo = StaticHttpData.Instance.GetGemBySid(gemid);
                                            // GetGemBySid returning null for an entry, such as a
                                            // zero, skips the entry and still counts it in n.
                                            if (equipGemVo != null && myGemVo.sub_type == equipGemVo.sub_type)
                                            {
                                                if (myGemVo.power > equipGemVo.power)
                                                {
                                                    _img_N.gameObject.SetActive(true);
                                                    return;
                                                }
                                                else
                                                {
                                                    break;
                                                }
                                            }
                                            n++;
                                        }
                                        if (n == WeaponInfo.gem.Length)
                                        {
                                            _img_N.gameObject.SetActive(true);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                        else if (WeaponInfo.ItemVO.quality <= framenum && WeaponInfo.gem != null)
                        {
                            foreach (var gemid in WeaponInfo.gem)
                            {
                                if (GemItem != null)
                                {
                                    foreach (var item in GemItem)
                                    {
                                        var myGemVo = StaticHttpData.Instance.GetGemBySid(item.itemId);
                                        var equipGemVo = StaticHttpData.Instance.GetGemBySid(gemid);
                                        if (equipGemVo != null && myGemVo.power > equipGemVo.power)
                                        {
                                            _img_N.gameObject.SetActive(true);
                                            return;
                                        }
                                    }
                                }
                                if (WeaponInfo.ItemVO.sub_type <= 2 && TGemItem != null)
                                {
                                    foreach (var item in TGemItem)
                                    {
                                        var myGemVo = StaticHttpData.Instance.GetGemBySid(item.itemId);
                                        var equipGemVo = StaticHttpData.Instance.GetGemBySid(gemid);
                                        if (equipGemVo != null && myGemVo.sub_type == equipGemVo.sub_type && myGemVo.power > equipGemVo.power)
                                        {
                                            _img_N.gameObject.SetActive(true);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (GemItem.Count > 0 && WeaponInfo.ItemVO.quality > 0)
                        {
                            _img_N.gameObject.SetActive(true);
                            return;
                        }
                        if (WeaponInfo.ItemVO.sub_type < 3 && WeaponInfo.ItemVO.quality > 0 && TGemItem != null && TGemItem.Count > 0)
                        {
                            _img_N.gameObject.SetActive(true);
                            return;
                        }
                    }
                    // Reached only when no mosaic rule returned early, so every unmet path ends
                    // with the marker hidden.
                    _img_N.gameObject.SetActive(false);
                    break;
                case ForgeController.ForgePanelType.Sophistication:
                    // The reset row is looked up by quality and level; it needs item_num of
                    // item_id plus gold, and no row means the marker is hidden.
                    RandomResetVO randomResetVo = StaticHttpData.Instance.GetRandomResetByTypeAndLevel(WeaponInfo.ItemVO.quality, WeaponInfo.ItemVO.level);
                    if (randomResetVo != null)
                    {
                        ItemVO needItem = StaticHttpData.Instance.GetItem(randomResetVo.item_id);
                        long haveNum = PackageModel.Instance.GetItemNumById(randomResetVo.item_id);
                        if (haveNum >= randomResetVo.item_num && UserModel.Instance.Gold >= randomResetVo.gold)
                        {
                            _img_N.gameObject.SetActive(true);
                        }
                        else
                        {
                            _img_N.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        _img_N.gameObject.SetActive(false);
                    }
                    break;
                case ForgeController.ForgePanelType.Compose:
                    // The compose row is keyed by this item's id as a string. The count needed is
                    // the text after the first underscore in item1_id, so a value ending "_5"
                    // needs 5 copies of this same item, plus the row's gold.
                    var composeVo = StaticHttpData.Instance.GetComposeByFirstItem(WeaponInfo.itemId.ToString());
                    if (composeVo != null)
                    {
                        int itemNum = int.Parse(composeVo.item1_id.Split('_')[1]);
                        long haveNum = PackageModel.Instance.GetItemNumById(WeaponInfo.itemId);
                        if (haveNum >= itemNum && UserModel.Instance.Gold >= composeVo.gold)
                        {
                            _img_N.gameObject.SetActive(true);
                        }
                        else
                        {
                            _img_N.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        _img_N.gameObject.SetActive(false);
                    }
                    break;
            }
        }

        public void Awake()
        {
        }

        /// <summary>
        /// Draws a godhead entry and stores the callback for the click; the icon comes from the
        /// godhead config found by ini_id, not from the package item.
        /// </summary>
        public void SetGodHead(GodHeadVO info, System.Action callback)
        {
            GodheadInfo = info;
            _callback = callback;
            GodHeadConfVO godVo = StaticHttpData.Instance.GetGodHeadByIniId(GodheadInfo.godHood.ini_id);
            Image img = transform.Find("WeaponBack/Image").GetComponent<Image>();
            if (godVo.icon == "0")
            {
                img.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                img.overrideSprite = ResourcesUtil.Load("icon/head/74X74/" + godVo.icon, typeof(Sprite)) as Sprite;
            }
            // A ttl of 0 draws the icon with the grey material and skips the frame and effect; any
            // other ttl restores the default material and applies the quality frame.
            if (GodheadInfo.godHood.ttl == 0)
            {
                img.material = Resources.Load<Material>("Materials/Grey Material");
            }
            else
            {
                img.material = null;//恢复默认材质
                // Same reuse-or-add of the effect component as in SetWeapon, so a recycled tile
                // does not keep an older animation.
                UIUVEffectItem effect = transform.Find("WeaponBack").GetComponent<UIUVEffectItem>();
                if (effect != null)
                {
                    effect.DestoryEffect();
                }
                else
                {
                    effect = transform.Find("WeaponBack").gameObject.AddComponent<UIUVEffectItem>();
                }
                // Same quality-to-frame and effect mapping as SetWeapon, read from the config's
                // quality.
                switch (godVo.quality)
                {
                    case 0:
                        transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite; ;
                        break;
                    case 1:
                        transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                        break;
                    case 2:
                        transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                        break;
                    case 3:
                        transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 0x0e, true, false);
                        break;
                    case 4:
                        transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 0x0e, true, false);
                        break;
                    case 5:
                        transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2, 2, 2), 16, 0x0e, true, false);
                        break;
                    default:
                        break;

                }
            }
            // The button is wired before the marker is computed; both read fields set just above.
            SetGodButton();
            SetGodIcon();
        }

        /// <summary>
        /// The handler reads _callback when clicked, so a later SetGodHead call changes what an
        /// existing listener runs.
        /// </summary>
        public void SetGodButton()
        {
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(delegate ()
            {
                if (_callback != null)
                {
                    _callback();
                }
            }
                                                );

        }

        /// <summary>
        /// Shows the marker when some godhead action is affordable. It checks activation, better
        /// equipment and then level or star upgrades in that order, and stops at the first that
        /// passes.
        /// </summary>
        public void SetGodIcon()
        {
            // A ttl of 0 checks the level-0 upgrade row's item against its required num; if not
            // enough is owned, it falls through to the level and star checks below.
            if (GodheadInfo.godHood.ttl == 0)
            {
                GodHeadUP upVo = StaticHttpData.Instance.GetGodHeadLvById(GodheadInfo.godHood.ini_id, 0);
                int money = upVo.num;
                long num = PackageModel.Instance.GetItemNumById(upVo.item_id);
                if (num >= money)
                {
                    _img_N.gameObject.SetActive(true);
                    return;
                }
            }
            else
            {
                var packList = new List<PackageInfoVO>();
                // Only the first package entry of each godhead item category 1 to 6 is collected,
                // so at most six candidates are compared.
                for (int i = 1; i < 7 ; i++)
                {
                    ServerEquipmentPart _type = (ServerEquipmentPart)i;
                    var equip2 = PackageModel.Instance.GetItemsByType(ItemType.GodHead, i);
                    if (equip2 != null && equip2.Count > 0)
                    {
                        packList.Add(equip2[0]);
                    }
                }

                
                List<PackageInfoVO> packitemList = new List<PackageInfoVO>();
                for (int i = 0; i < packList.Count; i++)
                {
                    var itemvo = StaticHttpData.Instance.GetItem(packList[i].itemId);
                    var flage = false;
                    if (itemvo != null)
                    {
                        // The candidate's sub_type picks the slot to compare: 1 weapon, 2 ring, 3
                        // necklace, 4 helmet, 5 clothe, 6 shoe. An empty slot or a candidate with
                        // higher Power shows the marker at once.
                        switch (itemvo.sub_type)
                        {
                            case 1:
                                {
                                    if (GodheadInfo.equip.weapon == null)
                                    {
                                        _img_N.gameObject.SetActive(true);
                                        return;
                                    }
                                    if (packList[i].EquipmentVO.Power > GodheadInfo.equip.weapon.EquipmentVO.Power)
                                    {
                                        _img_N.gameObject.SetActive(true);
                                        return;
                                    }

                                    break;
                                }

                            case 4:
                                {
                                    if (GodheadInfo.equip.helmet == null)
                                    {
                                        _img_N.gameObject.SetActive(true);
                                        return;
                                    }
                                    Debug.Log("packitemList[i}" + packList[i].itemId);
                                    Debug.Log("packitemList[i].EquipmentVO.Power" + packList[i].EquipmentVO.Power);
                                    if (packList[i].EquipmentVO.Power > GodheadInfo.equip.helmet.EquipmentVO.Power)
                                    {
                                        _img_N.gameObject.SetActive(true);
                                        return;
                                    }
                                    break;
                                }

                            case 5:
                                {
                                    if (GodheadInfo.equip.clothe == null)
                                    {
                                        _img_N.gameObject.SetActive(true);
                                        return;
                                    }
                                    if (packList[i].EquipmentVO.Power > GodheadInfo.equip.clothe.EquipmentVO.Power)
                                    {
                                        _img_N.gameObject.SetActive(true);
                                        return;
                                    }
                                    break;
                                }

                            case 6:
                                {
                                    if (GodheadInfo.equip.shoe == null)
                                    {
                                        _img_N.gameObject.SetActive(true);
                                        return;
                                    }
                                    if (packList[i].EquipmentVO.Power > GodheadInfo.equip.shoe.EquipmentVO.Power)
                                    {
                                        _img_N.gameObject.SetActive(true);
                                        return;
                                    }
                                    break;
                                }

                            case 2:
                                {
                                    if (GodheadInfo.equip.ring == null)
                                    {
                                        _img_N.gameObject.SetActive(true);
                                        return;
                                    }
                                    if (packList[i].EquipmentVO.Power > GodheadInfo.equip.ring.EquipmentVO.Power)
                                    {
                                        _img_N.gameObject.SetActive(true);
                                        return;
                                    }
                                    break;
                                }

                            case 3:
                                {
                                    if (GodheadInfo.equip.necklace == null)
                                    {
                                        Debug.Log("hihihi  gewewikanjianlema ");
                                        _img_N.gameObject.SetActive(true);
                                        return;
                                    }
                                    Debug.Log("packitemList[i}" + packList[i].itemId);
                                    Debug.Log("packitemList[i].EquipmentVO.Power" + packList[i].EquipmentVO.Power);
                                    if (packList[i].EquipmentVO.Power > GodheadInfo.equip.necklace.EquipmentVO.Power)
                                    {
                                        _img_N.gameObject.SetActive(true);
                                        return;
                                    }
                                    break;
                                }

                            default:
                                break;
                        }

                    }
                }
            }
            // The upgrade row for the current level decides the final checks, which run after an
            // unmet activation check and after an equipment scan that found nothing.
            GodHeadUP godHeadVo = StaticHttpData.Instance.GetGodHeadLvById(GodheadInfo.godHood.ini_id, GodheadInfo.godHood.lv);
            // At star 10 with a non-zero next_lv, the marker shows when enough of the row's item
            // is owned to level up.
            if (GodheadInfo.godHood.star == 10 && godHeadVo.next_lv != 0)
            {
                ItemVO itemVo = StaticHttpData.Instance.GetItem(godHeadVo.item_id);
                long num = PackageModel.Instance.GetItemNumById(itemVo.itemId);
                if (num >= godHeadVo.num)
                {
                    _img_N.gameObject.SetActive(true);
                    return;
                }
            }
            else if (GodheadInfo.godHood.star != 10 && GodheadInfo.godHood.star > 0)
            {
                // Stars 1 to 9 use the next star row, with id (lv-1)*10+star+1, so lv 2 and star 3
                // give row 14; it is paid with the GodHeadLvUP item. Star 0 takes neither branch.
                GodHeadStar godHeadStarVo = StaticHttpData.Instance.GetGodHeadStarById((GodheadInfo.godHood.lv - 1) * 10 + GodheadInfo.godHood.star + 1);
                ItemVO itemVo = StaticHttpData.Instance.GetItem(ItemIdEnum.GodHeadLvUP);
                long num = PackageModel.Instance.GetItemNumById(itemVo.itemId);
                if (num >= godHeadStarVo.num)
                {
                    _img_N.gameObject.SetActive(true);
                    return;
                }
            }
            // Reached only when no check returned early, so the marker is hidden.
            _img_N.gameObject.SetActive(false);
        }
    }
}
