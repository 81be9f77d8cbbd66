/*
 * Builds a reward popup: each init method fills the title and message texts, sets the confirm
 * button label, rebuilds ItemListPanel with one instantiated icon per reward and rewires OKBtn to
 * CloseView. Init and InitGetItem both go through ShowItem. ShowItem reads a LitJson object either
 * as a map of currency amounts plus an "items" array or, for InitGetItem, as the item array
 * itself. InitVipSceneItem instead parses a semicolon-separated id string into one-each items for
 * ShowVipItems. The panel holds at most ten icons, and CloseView runs the stored callback, can fly
 * each icon off through TopMsgController, then closes the dialog.
 */
namespace Galletor.Hunter.View.Dialog
{
    using Controller.Attribute;
    using Controller.TopMsg;
    using Framework;
    using Framework.Common;
    using Framework.Dialog;
    using Framework.Language;
    using LitJson;
    using Model.Package;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    [RequirePrefab("GUI/Dialog/GetItemDialog")]
    public class GetItemDialog : DialogBase
    {
        public Text HitText;
        public Text TopNameText;
        public Button OKBtn;
        public GameObject ItemListPanel;
        /// <summary>
        /// Marker shown only when the ISdouble argument of Init or InitGetItem is true.
        /// </summary>
        public Text doubleaward;
        /// <summary>
        /// Last amounts read by ShowItem; they only feed the icon labels and are overwritten by
        /// each call whose JSON has the matching key.
        /// </summary>
        private int gold;
        private int diamond;
        private long exp;
        private int smelt;
        private int prestige;
        /// <summary>
        /// Copied from Init; CloseView animates the icons only when this is true, and it stays
        /// false on a dialog that only ever went through InitGetItem or InitVipSceneItem.
        /// </summary>
        private bool ShowItemMove;
        private string Oktext;
        /// <summary>
        /// Items from the last ShowItem call, replaced with a new list each time; ShowVipItems
        /// works on its own list parameter instead.
        /// </summary>
        private List<PackageInfoVO> ItemList;
        /// <summary>
        /// Label inside the OK button, found once in Awake; every init path rewrites it, so Awake
        /// must have run before any of them.
        /// </summary>
        private Text OkBtnText;

        /// <summary>
        /// Invoked by CloseView before close(); only Init and InitGetItem assign it, and CloseView
        /// checks it for null.
        /// </summary>
        private Action CallBack;

        protected override void Awake()
        {
            // The confirm text comes from the "button" table of the language system.
            string text = Singleton<LanguageSystem>.Instance.getText("button", "zi-queren-red");
            // The label sits at a fixed path under the prefab root, so renaming any of those
            // children makes Find return null and this line throw.
            OkBtnText = CachedTransform.Find("ItemTips/btns/useItem/ok_btn/Image").GetComponent<MyText>();
            OkBtnText.text = text;
        }

        /// <summary>
        /// ISdouble toggles the doubleaward marker, ShowItemMove decides whether CloseView flies
        /// the icons off, and Oktext overrides the button label.
        /// </summary>
        public void Init(JsonData Award, string TopTextString, string ShowText, Action callback, bool ISdouble = false, bool ShowItemMove = true, string Oktext = "")
        {
            CallBack = callback;
            HitText.text = ShowText;
            TopNameText.text = TopTextString;
            this.ShowItemMove = ShowItemMove;
            // A null or empty Oktext falls back to the same localized confirm text Awake sets, so
            // a custom label from an earlier Init does not stick.
            string text = string.IsNullOrEmpty(Oktext) ? Singleton<LanguageSystem>.Instance.getText("button", "zi-queren-red") : Oktext;
            OkBtnText.text = text;
            // ShowItem clears the panel first, so calling Init again replaces the icons rather
            // than appending to them.
            ShowItem(Award);
            doubleaward.gameObject.SetActive(ISdouble);
            // Removing listeners first keeps CloseView from being registered twice when the dialog
            // is initialized again.
            OKBtn.onClick.RemoveAllListeners();
            OKBtn.onClick.AddListener(CloseView);
        }

        /// <summary>
        /// Takes item ids as a ';'-separated string; it assigns no callback and leaves ShowItemMove
        /// as it was.
        /// </summary>
        public void InitVipSceneItem(string items, string TopTextString, string ShowText)
        {
            OkBtnText.text = Singleton<LanguageSystem>.Instance.getText("button", "zi-queren-red");
            HitText.text = ShowText;
            TopNameText.text = TopTextString;
            ShowvipItem(items);
            OKBtn.onClick.RemoveAllListeners();
            OKBtn.onClick.AddListener(CloseView);
        }

        public void ShowvipItem(string ItemString)
        {
            OkBtnText.text = Singleton<LanguageSystem>.Instance.getText("button", "zi-queren-red");
            List<PackageInfoVO> list = new List<PackageInfoVO>();
            // Empty entries are skipped, so "101;;205;" yields two items, 101 and 205, each with
            // num 1; int.Parse throws FormatException on any non-numeric entry.
            string[] array = ItemString.Split(';');
            for (int i = 0; i < array.Length; i++)
            {
                if (!string.IsNullOrEmpty(array[i]))
                {
                    PackageInfoVO packageInfoVO = new PackageInfoVO();
                    packageInfoVO.itemId = int.Parse(array[i]);
                    packageInfoVO.num = 1;
                    list.Add(packageInfoVO);
                }
            }
            ShowVipItems(list);
        }

        /// <summary>
        /// Variant for a bare JSON item array with no currency amounts; it keeps the default button
        /// label and leaves ShowItemMove unchanged.
        /// </summary>
        public void InitGetItem(JsonData Items, string TopTextString, string ShowText, Action callback, bool ISdouble = false)
        {
            OkBtnText.text = Singleton<LanguageSystem>.Instance.getText("button", "zi-queren-red");
            CallBack = callback;
            HitText.text = ShowText;
            TopNameText.text = TopTextString;
            // Passing true makes ShowItem read Items itself as the PackageInfoVO array and skip
            // every currency key.
            ShowItem(Items, true);
            doubleaward.gameObject.SetActive(ISdouble);
            OKBtn.onClick.RemoveAllListeners();
            OKBtn.onClick.AddListener(CloseView);
        }

        /// <summary>
        /// Rebuilds ItemListPanel from an award object: currency icons first, then item icons, with
        /// the panel holding at most ten children in total.
        /// </summary>
        private void ShowItem(JsonData Award, bool isGetItem = false)
        {
            RemoveAllChild(ItemListPanel);
            // Each currency key that is present adds one icon with a fixed sprite and a "×amount"
            // label, in the order gold, diamond, exp, prestige, smelting.
            if (!isGetItem && Award["gold"] != null)
            {
                gold = (int)Award["gold"];
                GameObject goldIcon = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                goldIcon.transform.Find("Image").GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/common/icon_gold_60x60", typeof(Sprite)) as Sprite;
                goldIcon.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", gold);
            }
            if (!isGetItem && Award["diamond"] != null)
            {
                diamond = (int)Award["diamond"];
                GameObject diamondIcon = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                diamondIcon.transform.Find("Image").GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/common/icon_diamond_60x60", typeof(Sprite)) as Sprite;
                diamondIcon.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", diamond);
            }
            if (!isGetItem && Award["exp"] != null)
            {
                exp = (long)Award["exp"];
                GameObject expIcon = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                expIcon.transform.Find("Image").GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/common/icon_EXP_60x60", typeof(Sprite)) as Sprite;
                expIcon.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", exp);
            }
            if (!isGetItem && Award["prestige"] != null)
            {
                prestige = (int)Award["prestige"];
                GameObject prestigeIcon = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                prestigeIcon.transform.Find("Image").GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/common/icon_credit_60x60", typeof(Sprite)) as Sprite;
                prestigeIcon.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", prestige);
            }
            if (!isGetItem && Award["smelting"] != null)
            {
                smelt = (int)Award["smelting"];
                GameObject smeltIcon = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                smeltIcon.transform.Find("Image").GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/common/icon-熔炼值-60x60", typeof(Sprite)) as Sprite;
                smeltIcon.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", smelt);
            }
            // With isGetItem the whole JSON is read as the item array, so the currency keys above
            // are not looked up.
            if (isGetItem || Award["items"] != null)
            {
                if (!isGetItem)
                {
                    // Either branch replaces ItemList with a new List built from the deserialized
                    // array.
                    ItemList = Award["items"].GetType<PackageInfoVO[]>().ToList();
                }
                else
                {
                    ItemList = Award.GetType<PackageInfoVO[]>().ToList();
                }
                for (int i = 0; i < ItemList.Count; i++)
                {
                    // The cap counts every child, currency icons included: with gold, diamond and
                    // exp present, only 7 items fit before the panel reaches 10 children.
                    if (ItemListPanel.transform.childCount >= 10)
                    {
                        break;
                    }
                    GameObject itemIcon = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                    Image component = itemIcon.transform.Find("Image").GetComponent<Image>();
                    // Icon "0" falls back to the generic item_1 sprite; any other value is used as
                    // a path under icon/.
                    if (ItemList[i].ItemVO.icon == "0")
                    {
                        component.overrideSprite =  ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
                    }
                    else
                    {
                        component.overrideSprite =  ResourcesUtil.Load("icon/" + ItemList[i].ItemVO.icon, typeof(Sprite)) as Sprite;
                    }
                    UIUVEffectItem effect = itemIcon.GetComponent<UIUVEffectItem>();
                    // The frame is reset to icon/0 and any UV effect removed before the quality
                    // switch, so a quality outside 1–5 keeps a plain frame with no effect.
                    itemIcon.GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                    if (effect != null)
                    {
                        effect.DestoryEffect();
                    }
                    // Qualities 1 and 2 only swap the frame sprite; 3 to 5 also configure the UV
                    // effect with a texture, the numbers 4 and 4, and a scale, where quality 5
                    // uses 2 instead of 0.77.
                    switch (ItemList[i].ItemVO.quality)
                    {
                        case 1:
                            itemIcon.GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                            break;
                        case 2:
                            itemIcon.GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                            break;
                        case 3:
                            itemIcon.GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                            if (effect != null)
                                effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(0.77f, 0.77f, 0.77f));
                            break;
                        case 4:
                            itemIcon.GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                            if (effect != null)
                                effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(0.77f, 0.77f, 0.77f));
                            break;
                        case 5:
                            itemIcon.GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                            if (effect != null)
                                effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2f, 2f, 2f));
                            break;
                    }
                    // The label colour is taken from QualityColor indexed by the raw quality
                    // value.
                    itemIcon.transform.Find("Text").GetComponent<Text>().color = GodHeadController.QualityColor[ItemList[i].ItemVO.quality];
                    // Label priority: a positive level shows "N级", otherwise a count above 1 shows
                    // "×N", otherwise the label is hidden; level 0 with num 3 gives "×3", level 2
                    // with num 3 gives "2级".
                    if (ItemList[i].level > 0)
                    {
                        itemIcon.transform.Find("Text").GetComponent<Text>().text = string.Format("{0}级", ItemList[i].level);
                    }
                    else if (ItemList[i].num > 1L)
                    {
                        itemIcon.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", ItemList[i].num);
                    }
                    else
                    {
                        itemIcon.transform.Find("Text").gameObject.SetActive(false);
                    }
                    // The name is shown only when the list has exactly one item and its
                    // type/sub_type pair is (6,1) or (1,5); every other icon hides it.
                    if (ItemList.Count == 1 && ((ItemList[i].ItemVO.type == 6 && ItemList[i].ItemVO.sub_type == 1) || (ItemList[i].ItemVO.type == 1 && ItemList[i].ItemVO.sub_type == 5)))
                    {
                        itemIcon.transform.Find("Name").gameObject.SetActive(true);
                        itemIcon.transform.Find("Name").GetComponent<Text>().text = ItemList[i].ItemVO.name;
                    }
                    else
                    {
                        itemIcon.transform.Find("Name").gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Builds icons the same way as the item loop in ShowItem, but it never touches the Name
        /// child and does not clear the panel, so existing children count toward the ten-icon cap.
        /// </summary>
        private void ShowVipItems(List<PackageInfoVO> ItemList)
        {
            for (int i = 0; i < ItemList.Count; i++)
            {
                if (ItemListPanel.transform.childCount >= 10)
                {
                    break;
                }
                GameObject gameObject = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                Image component = gameObject.transform.Find("Image").GetComponent<Image>();
                if (ItemList[i].ItemVO.icon == "0")
                {
                    component.overrideSprite =  ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
                }
                else
                {
                    component.overrideSprite =  ResourcesUtil.Load("icon/" + ItemList[i].ItemVO.icon, typeof(Sprite)) as Sprite;
                }
                UIUVEffectItem effect = gameObject.GetComponent<UIUVEffectItem>();
                gameObject.GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                if (effect != null)
                {
                    effect.DestoryEffect();
                }
                switch (ItemList[i].ItemVO.quality)
                {
                    case 1:
                        gameObject.GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                        break;
                    case 2:
                        gameObject.GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                        break;
                    case 3:
                        gameObject.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                        if (effect != null)
                            effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(0.77f, 0.77f, 0.77f));
                        break;
                    case 4:
                        gameObject.GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                        if (effect != null)
                            effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(0.77f, 0.77f, 0.77f));
                        break;
                    case 5:
                        gameObject.GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                        if (effect != null)
                            effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2f, 2f, 2f));
                        break;
                }
                gameObject.transform.Find("Text").GetComponent<Text>().color = GodHeadController.QualityColor[ItemList[i].ItemVO.quality];
                if (ItemList[i].level > 0)
                {
                    gameObject.transform.Find("Text").GetComponent<Text>().text = string.Format("{0}级", ItemList[i].level);
                }
                else if (ItemList[i].num > 1L)
                {
                    gameObject.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", ItemList[i].num);
                }
                else
                {
                    gameObject.transform.Find("Text").gameObject.SetActive(false);
                }
            }
        }

        private void CloseView()
        {
            // The callback runs before the icons are animated and before close(), so it still sees
            // the icons in the panel.
            if (CallBack != null)
            {
                CallBack();
            }
            // Disabling the grid stops it from re-laying out the remaining icons while each one is
            // moved, so every icon starts from where it was drawn.
            ItemListPanel.GetComponent<GridLayoutGroup>().enabled = false;
            if (ShowItemMove)
            {
                // Counting down keeps each index valid even if ShowItemMove takes a child out of
                // the panel; every icon is sent toward (60,-400) with the arguments 0.5 and 0.3.
                for (int num = ItemListPanel.transform.childCount - 1; num >= 0; num--)
                {
                    TopMsgController.Instance.ShowItemMove(ItemListPanel.transform.GetChild(num).gameObject, new Vector3(60f, -400f), 0.5f, 0.3f);
                }
            }
            close();
        }

        /// <summary>
        /// Loads and instantiates a prefab and attaches it to parent when one is given.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            UnityEngine.Object @object =  ResourcesUtil.Load(prefabPath);
            GameObject gameObject = Instantiate(@object) as GameObject;
            if (parent != null)
            {
                gameObject.transform.SetParent(parent.transform);
            }
            // SetParent keeps world position by default, so local scale, position and rotation are
            // reset here.
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localEulerAngles = Vector3.zero;
            // A zero sizeDelta leaves the final size to the parent's layout, such as
            // ItemListPanel's GridLayoutGroup.
            gameObject.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return gameObject;
        }

        /// <summary>
        /// Each child is detached before Destroy because Destroy only takes effect at the end of
        /// the frame; without SetParent(null), childCount would never drop and this loop would not
        /// end. Detaching also lets the ten-icon cap in ShowItem count only the new icons.
        /// </summary>
        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                Transform child = parentGameObject.transform.GetChild(0);
                child.SetParent(null);
                Destroy(child.gameObject);
            }
        }
    }
}
