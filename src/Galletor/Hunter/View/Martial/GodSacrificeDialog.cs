/*
 * Runs the god-stone sacrifice dialog: the player fills grid slots with equipment or sacrifice
 * items, sees the pending experience previewed, and submits them to the server. Init loads the
 * stone's level data, clears the selection and builds the grid; after that, every change to
 * _chooseList is followed by ChangeExp, which rewrites the static Exp, and Update redraws the
 * preview slider and text from Exp each frame. Submitting posts the chosen user item ids, applies
 * the returned experience with possible level-up, clears the selection, rebuilds the grid, applies
 * any package change and hands the new level and experience to the caller's callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.View.Activity;
using System;
using DG.Tweening;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Martial
{
    [RequirePrefab("GUI/Martial/GodSacrifactDialog")]
    public class GodSacrificeDialog : Framework.Dialog.DialogBase
    {
		public Text TopNameText;
        public Image GodStoneIcon;
        public Text DescText;
        public Text EffectText;
        public Slider ExpSlider;
        public Text ExpText;

        public GameObject ItemGrid;
        public Button FullButton;
        public Button SacrificeButton;

        /// <summary>
        /// Current level data; replaced by the next level's entry when a sacrifice overflows the
        /// required experience.
        /// </summary>
        private GodSacrificeVO _godSacriInfo;
        private int _godSacriExp;

        private List<PackageInfoVO> _chooseList = new List<PackageInfoVO>();

        public Slider AddSlider;

        /// <summary>
        /// Static, so it is shared by every instance of the dialog; ChangeExp resets and recomputes
        /// it from the current selection.
        /// </summary>
        public static long Exp = 0;

        /// <summary>
        /// Receives the stone's level data and experience after each sacrifice, so the opener can
        /// refresh its own display.
        /// </summary>
        Action<GodSacrificeVO,int> _callback;

        Image AddSliderFill;

        public void Init(int sacriId,int exp,Action<GodSacrificeVO,int> callback)
        {
            _godSacriInfo = StaticHttpData.Instance.GetGodSacrificeById(sacriId);

            _godSacriExp = exp;
            _callback = callback;
            _chooseList.Clear();
            ChangeExp();
            ShowSacriInfo();
            SetAllGrid();

            FullButton.onClick.RemoveAllListeners();
            FullButton.onClick.AddListener(FullBtnClick);
            SacrificeButton.onClick.RemoveAllListeners();
            SacrificeButton.onClick.AddListener(SacrificeBtnClick);
        }

        public void Update()
        {
            string value = string.Empty;

            if (Exp != 0)
            {
                // Shows current plus pending over required: with 400 owned, 1000 pending and 2000
                // required the slider is 0.7 and the text reads 400, a coloured +1000, then /2000.
                AddSlider.value = (float)((float)(_godSacriExp + Exp) / _godSacriInfo.exp);

                value = _godSacriExp.ToString();

                value += string.Format("<color=#00ff00>{0}</color>", "+" + Exp.ToString());

                value += "/" + _godSacriInfo.exp.ToString();

                ExpText.text = value;

                return;
            }

            // With nothing pending only the preview slider is cleared; ExpText keeps whatever
            // ShowSacriInfo last wrote.
            AddSlider.value = 0;
        }


        /// <summary>
        /// 显示神石信息以及描述信息
        /// </summary>
        private void ShowSacriInfo()
        {
            TopNameText.text = string.Format("{0} <color={1}>Lv.{2}</color>", _godSacriInfo.name, "#57F10B", _godSacriInfo.lv);
            GodStoneIcon.overrideSprite = Resources.Load<Sprite>("icon/Sacrifice/shenshi_" + _godSacriInfo.data_type);
            // Stones below level 1 are drawn with the grey material; any other level clears it.
            if (_godSacriInfo.lv < 1)
            {
                var material = Resources.Load<Material>("Materials/Grey Material");
                GodStoneIcon.material = material;
            }
            else
            {
                GodStoneIcon.material = null;
            }
            // The description uses a literal slash-n as its line break, converted here to a real
            // newline.
            DescText.text = _godSacriInfo.desc.Replace("/n", "\n");
            ExpSlider.value = (float)_godSacriExp / _godSacriInfo.exp;
            ExpText.text = _godSacriExp + "/" + _godSacriInfo.exp;
            if (Exp == 0)
            {
                ExpText.text = _godSacriExp + "/" + _godSacriInfo.exp;
            }
        }

        /// <summary>
        /// 显示网格
        /// </summary>
        private void SetAllGrid()
        {
            // The number of slots comes from the grid's child count, not from the selection, so
            // chosen items beyond that count have no slot.
            for (int i = 0; i < ItemGrid.transform.childCount; i++)
            {
                SetGridItem(i);
            }
        }

        /// <summary>
        /// 设置每个格子（找出是已放加号或者是展示已选的装备，并点击的时候弹出背包装备选择）
        /// </summary>
        /// <param name="i"></param>
        private void SetGridItem(int i)
        {
            var icon = ItemGrid.transform.GetChild(i).GetComponent<ItemIconView>();

            // Empty slots show an add icon only while something is still selectable; otherwise
            // they show an empty icon.
            if (_chooseList.Count <= i)
            {
                if (GetCanChooseList().Count > 0)
                    icon.InitAddIcon(SetItemClick);
                else
                    icon.SetNoneIcon();
            }
            else
            {
                var chosen = _chooseList[i];
                icon.Init(chosen, (info, slot) =>
                {
                    // The chosen item is captured when the grid is built, so removing it stays
                    // correct after other items are removed.
                    _chooseList.Remove(chosen);
                    ChangeExp();
                    SetItemClick(slot);
                });
            }

            // SetItemClick casts its argument back to int as the child index, so each icon carries
            // its own slot index.
            icon.SetExtraData(i);
        }

        /// <summary>
        /// 根据已选的物品计算祭祀经验
        /// </summary>
        private void ChangeExp()
        {
            Exp = 0;
            foreach (var item in _chooseList)
            {
                // Each unit of the sacrifice item gives 1000; equipment gives quality times level
                // regardless of count, so three sacrifice items plus one quality 4, level 20 item
                // total 3080.
                if (item.itemId == ItemIdEnum.SacrificeItem)
                {
                    Exp += (1000 * item.num);
                    continue;
                }
                Exp += (PackageModel.Instance.GetItemByItemId(item.itemId).ItemVO.quality *
                       (PackageModel.Instance.GetItemByItemId(item.itemId).ItemVO.level));
            }

        }

        /// <summary>
        /// 点击装备按钮之后弹出所有的装备
        /// </summary>
        /// <param name="obj"></param>
        private void SetItemClick(object obj)
        {
            List<PackageInfoVO> canClick = GetCanChooseList();

            // A pick re-initialises only the clicked slot rather than the whole grid; its removal
            // callback drops that item and reopens the picker for the same slot.
            if (canClick.Count > 0)
                DialogSystem.Instance.ShowBagWeaponList(canClick, choose =>
                {
                    _chooseList.Add(choose);
                    ChangeExp();
                    ItemGrid.transform.GetChild((int)obj).GetComponent<ItemIconView>().Init(choose, (info, slot) =>
                    {
                        _chooseList.Remove(choose);
                        ChangeExp();
                        SetItemClick(slot);
                    });
                });

            else
                SetAllGrid();
        }

        /// <summary>
        /// 点击全部时让它自动加入，并刷新祭祀值
        /// </summary>
        private void FullBtnClick()
        {
            List<PackageInfoVO> canClick = GetCanChooseList();

            if (canClick.Count > 0)
                DialogSystem.Instance.ShowSacrificeEquips(canClick, _chooseList, choose =>
                {
                    _chooseList.Add(choose);
                    ChangeExp();
                    SetAllGrid();
                }, choose =>
                {
                    _chooseList.Remove(choose);
                    ChangeExp();
                    SetAllGrid();
                });
            else
                SetAllGrid();
        }

        private void SacrificeBtnClick()
        {
            // Requiring at least one item also keeps GetSacriString from trimming an empty string.
            if (_chooseList.Count < 1)
                return;

            WWWForm form = new WWWForm();

            form.AddField("id", _godSacriInfo.id);
            form.AddField("userItemIds", GetSacriString());

            Debug.Log("ffffffffffff" + GetSacriString());

            HTTP.JsonAct("?act=Equip.sacrifice", form, (ret =>
            {
                var exp = (int)ret.data["addExp"];

                SetExpChange(exp);

                // The selection is cleared and Exp recomputed to 0 before rebuilding, so every
                // slot returns to the add or empty state.
                _chooseList.Clear();
                ChangeExp();

                SetAllGrid();

                if (ret.Data.Contains("packageChange"))
                {
                    PackageChangeVO packageChangeVO = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(packageChangeVO);
                }


                
            }));
        }

        private void SetExpChange(int addExp)
        {


            // Overflow with no next level fills the slider and removes the sacrifice listener,
            // leaving _godSacriExp unchanged. Otherwise the excess carries over: 1800 owned plus
            // 500 against 2000 required leaves 300 on the next level, and the slider fills before
            // animating to the new fraction.
            if (_godSacriExp + addExp >= _godSacriInfo.exp)
            {
                if (_godSacriInfo.next_id == 0)
                {
                    ExpSlider.DOValue(1, 0.2f);
                    SacrificeButton.onClick.RemoveAllListeners();
                }
                else
                {
                    _godSacriExp = _godSacriExp + addExp - _godSacriInfo.exp;
                    _godSacriInfo = StaticHttpData.Instance.GetGodSacrificeById(_godSacriInfo.next_id);
                    ExpSlider.DOValue(1, 0.2f).OnComplete(() =>
                    {

                        ExpSlider.DOValue((float)_godSacriExp / _godSacriInfo.exp, 0.2f);
                    });
                }
            }
            else
            {
                _godSacriExp += addExp;
                ExpSlider.DOValue((float)_godSacriExp / _godSacriInfo.exp, 0.4f);
            }

            // Redraws the title, icon and text for the possibly new level before notifying the
            // caller.
            ShowSacriInfo();
            _callback(_godSacriInfo, _godSacriExp);

        }

        private string GetSacriString()
        {
            string id = string.Empty;

            foreach (var item in _chooseList)
            {
                // Joins user item ids with underscores and trims the trailing one: ids 12 and 34
                // give 12_34.
                id += item.userItemId + "_";
            }

            return id.Substring(0, id.Length - 1);
        }

        /// <summary>
        /// 取得可加入到祭祀队伍的装备等级或额外奖励的物品
        /// </summary>
        /// <returns></returns>
        private List<PackageInfoVO> GetCanChooseList()
        {
            List<PackageInfoVO> choose = new List<PackageInfoVO>();

            // The sacrifice item stack is one entry, so choosing it uses the whole stack, and a
            // chosen stack is removed from the candidates like any equipment.
            var item = PackageModel.Instance.GetItemByItemId(ItemIdEnum.SacrificeItem);

            if (item != null)
                choose.Add(PackageModel.Instance.GetItemByItemId(ItemIdEnum.SacrificeItem));

            // Adds every equipment entry the package model returns for quality argument 3; entries
            // already in _chooseList are taken out below.
            choose.AddRange(PackageModel.Instance.GetItemsByQuality(ItemType.Equipment,3));

            foreach (PackageInfoVO itemVO in _chooseList)
            {
                if (choose.Contains(itemVO))
                    choose.Remove(itemVO);
            }

            return choose;
        }

        protected override void Awake()
        {
            // Set before the base Awake runs.
            isClickMaskClose = true;
            base.Awake();
            CachedTransform.Find("TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("martial","godSacrifactTips");
            CachedTransform.Find("Btns/sacrifice_btn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button","zi-xianji");
            CachedTransform.Find("Btns/full_btn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button","zi-ziyoutianchong");
            AddSliderFill = AddSlider.transform.Find("Fill Area").Find("Fill").GetComponent<Image>();
            // The preview slider's fill fades to transparent over one second and back, looping
            // forever, so pending experience pulses.
            AddSliderFill.DOFade(0, 1).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
