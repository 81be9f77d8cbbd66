/*
 * Runs the forge screen. Open shows the view and calls SwitchPanel. SwitchPanel loads the tab's
 * panel once into mPanels and then calls BuildList. BuildList fills the grid and passes the chosen
 * tile through ChooseEndView to that tab's setup method, which records mChoosePart and
 * mChooseItem. OnBtnClick turns that recorded state, together with mPanelType and mGodHeadAdvance,
 * into a request. Its reply updates the package and equipment models, plays the effect (which
 * blocks further requests while isShowEffect is true), rebuilds the grid through InitWeaponList
 * and refreshes the tip icons, which the Validate methods compute. mPanelType must be set before
 * BuildList runs, because it decides both what is listed and which panel gets the choice.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.WeaponList;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Forge;

namespace Galletor.Hunter.Controller.Forge
{
    /// <summary>
    /// 锻造. The forge screen: a tab for each kind of work (strengthen, star, gems, refine,
    /// compose), the equipment (or gems) to choose from in the grid, and the panel of the tab
    /// for the piece chosen. Strengthening and raising stars go through this controller; the
    /// other panels send their own acts and hand the changed piece back to InitWeaponList.
    /// </summary>
    public class ForgeController : BasicSceneController<ForgeView>
    {
        #region 单例模式
        public static ForgeController Instance { get { return mInstance; } }

        private static readonly ForgeController mInstance = new ForgeController();
        #endregion

        /// <summary>
        /// The order of these values must match the button array in SwitchPanel, which casts the
        /// tab to an int index to disable the current tab's button.
        /// </summary>
        public enum ForgePanelType
        {
            Streng,             //强化
            Advance,            //升星
            Mosaic,             //镶嵌
            Sophistication,     //洗练
            Compose,            //合成
        }

        private const string WEAPON_ITEM_PATH = "GUI/WeaponList/WeaponItem";
        /// <summary>
        /// Joined with the panel's prefab name in GetPanel, for example "GUI/Forge/ShowEquipView".
        /// </summary>
        private const string PANEL_PATH = "GUI/Forge/";
        private const string EFFECT_PATH = "VFX/u_qianghua";
        /// <summary>
        /// How long the effect of a strengthen or star plays; no other request goes out meanwhile.
        /// </summary>
        private const float EFFECT_TIME = 1f;

        /// <summary>
        /// 强化上限. A piece strengthened this far advances instead.
        /// </summary>
        public int nMaxLev = 10;

        /// <summary>
        /// True while the effect of the last work plays.
        /// </summary>
        public bool isShowEffect;

        /// <summary>
        /// Ends the effect; ForgeView drives it from its frames.
        /// </summary>
        public Timer _Timer;

        /// <summary>
        /// The god head piece being advanced: its slot and the god head's ini_id.
        /// </summary>
        public string sPos;
        public int ini_id;

        /// <summary>
        /// The tab shown now. BuildList, ChooseEndView and OnBtnClick all read it, so it must be
        /// set before any of them run.
        /// </summary>
        private ForgePanelType mPanelType;
        /// <summary>
        /// Slot of the chosen piece, sent as the "type" field of every request except the god head
        /// one.
        /// </summary>
        private EquipmentPart mChoosePart;
        /// <summary>
        /// Null means nothing is chosen, and OnBtnClick then does nothing.
        /// </summary>
        private PackageInfoVO mChooseItem;
        /// <summary>
        /// Set only by GodHeadAdvanceChooseEndView. SwitchPanel and Choose reset it, so choosing
        /// any tile leaves god head mode.
        /// </summary>
        private bool mGodHeadAdvance;
        /// <summary>
        /// The effect object of the last work. EndEffect destroys it.
        /// </summary>
        private GameObject mEffect;
        /// <summary>
        /// One panel per tab, loaded lazily by GetPanel and reused while the view lives.
        /// </summary>
        private readonly Dictionary<ForgePanelType, GameObject> mPanels = new Dictionary<ForgePanelType, GameObject>();

        #region 入口

        /// <summary>
        /// Opens the forge on strengthening.
        /// </summary>
        public void ChooseWeapon()
        {
            Open(ForgePanelType.Streng, true);
        }

        public void MosaicBtn()
        {
            Open(ForgePanelType.Mosaic, true);
        }

        public void ComposeBtn()
        {
            Open(ForgePanelType.Compose, true);
        }

        /// <summary>
        /// Opens the forge on raising stars, with no piece chosen yet.
        /// </summary>
        public void InitAdvanceWithOutWeapon()
        {
            // chooseFirst false makes BuildList match against userItemId -1, so no tile is chosen
            // unless a listed piece carries -1.
            Open(ForgePanelType.Advance, false);
        }

        private void Open(ForgePanelType type, bool chooseFirst)
        {
            // Show comes first because SwitchPanel and BuildList use View.
            Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
            SwitchPanel(type, chooseFirst);
        }

        protected override void OnBind(ForgeView view)
        {
            base.OnBind(view);
            // Tabs switched by hand always choose the first tile of the new list.
            view.Streng_Btn.onClick.AddListener(() => SwitchPanel(ForgePanelType.Streng, true));
            view.Advance_Btn.onClick.AddListener(() => SwitchPanel(ForgePanelType.Advance, true));
            view.Mosaic_Btn.onClick.AddListener(() => SwitchPanel(ForgePanelType.Mosaic, true));
            view.Change_Btn.onClick.AddListener(() => SwitchPanel(ForgePanelType.Sophistication, true));
            view.Compose_Btn.onClick.AddListener(() => SwitchPanel(ForgePanelType.Compose, true));
        }

        protected override void OnUnbind(ForgeView view)
        {
            base.OnUnbind(view);
            // The cached panels were children of the unbound view, so a later bind has to load
            // them again.
            mPanels.Clear();
            // Clears isShowEffect and the effect object, so a reopened forge accepts work at once.
            EndEffect();
        }

        #endregion

        #region 面板

        /// <summary>
        /// Shows the tab's panel and lists what it works on; a tab the player's level has not
        /// opened yet says so and stays closed.
        /// </summary>
        private void SwitchPanel(ForgePanelType type, bool chooseFirst)
        {
            ModuleEnum module;
            // Compose has no module, because TryGetModule returns false for it, so it is never
            // refused here. A tab whose unlock data is missing counts as locked.
            if (TryGetModule(type, out module) && !IsUnlocked(module))
            {
                UnlockSystemVO unlockSys = StaticHttpData.Instance.GetUnlockSystem(module);
                // The message shows only when unlock data exists; either way the tab, the list and
                // the choice stay as they were.
                if (unlockSys != null)
                    DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getReplaceTxt("common", "lock system tips", unlockSys.system, unlockSys.unlock_lv), null);
                return;
            }

            mPanelType = type;
            // Switching tab always leaves god head mode.
            mGodHeadAdvance = false;
            // Hides every cached panel except the new tab's. The new panel may have been loaded
            // only just now by GetPanel, so it is activated explicitly below.
            foreach (KeyValuePair<ForgePanelType, GameObject> pair in mPanels)
            {
                pair.Value.SetActive(pair.Key == type);
            }
            GameObject panel = GetPanel(type);
            panel.SetActive(true);
            // Strengthen and star panels get their content only when a piece is chosen; the other
            // three reset themselves here first.
            switch (type)
            {
                case ForgePanelType.Mosaic:
                    panel.GetComponent<MosaicView>().Init();
                    break;
                case ForgePanelType.Sophistication:
                    panel.GetComponent<SophisticationView>().Init();
                    break;
                case ForgePanelType.Compose:
                    panel.GetComponent<ComposeView>().InitChooseView();
                    break;
            }

            Button[] buttons = { View.Streng_Btn, View.Advance_Btn, View.Mosaic_Btn, View.Change_Btn, View.Compose_Btn };
            for (int i = 0; i < buttons.Length; i++)
            {
                // Example: on Mosaic (index 2), only Mosaic_Btn is disabled.
                buttons[i].interactable = i != (int)type;
            }

            // The old choice is dropped before listing. If BuildList chooses no tile, mChooseItem
            // stays null.
            mChooseItem = null;
            BuildList(chooseFirst ? null : new PackageInfoVO { userItemId = -1 });
        }

        private GameObject GetPanel(ForgePanelType type)
        {
            GameObject panel;
            // A panel destroyed with its view compares equal to null in Unity, so it is loaded
            // again rather than reused.
            if (mPanels.TryGetValue(type, out panel) && panel != null)
                return panel;

            // Every panel is placed under ButtomPanel, which is also where PlayEffect puts the
            // effect.
            Transform parent = View.ButtomPanel.transform;
            switch (type)
            {
                case ForgePanelType.Streng:
                    panel = ResourcesUtil.LoadInstantiate<ShowEquipView>(PANEL_PATH + "ShowEquipView", parent).gameObject;
                    break;
                case ForgePanelType.Advance:
                    panel = ResourcesUtil.LoadInstantiate<ShowUpstarView>(PANEL_PATH + "ShowUpstarView", parent).gameObject;
                    break;
                case ForgePanelType.Mosaic:
                    panel = ResourcesUtil.LoadInstantiate<MosaicView>(PANEL_PATH + "MosaicView", parent).gameObject;
                    break;
                case ForgePanelType.Sophistication:
                    panel = ResourcesUtil.LoadInstantiate<SophisticationView>(PANEL_PATH + "SophisticationView", parent).gameObject;
                    break;
                // Only Compose reaches the default branch.
                default:
                    panel = ResourcesUtil.LoadInstantiate<ComposeView>(PANEL_PATH + "ComposeView", parent).gameObject;
                    break;
            }
            mPanels[type] = panel;
            return panel;
        }

        /// <summary>
        /// Lists again what the tab works on, after choose was changed by the work on it, and
        /// chooses it again (the first of the list when it is gone).
        /// </summary>
        public void InitWeaponList(PackageInfoVO choose)
        {
            // A reply can arrive after the forge is closed; it is then ignored instead of touching
            // a missing view.
            if (!IsViewAlive)
                return;
            BuildList(choose);
        }

        /// <summary>
        /// The tiles of the grid: the pieces worn, then those of the bag, or the gems of the bag
        /// on the compose tab. choose null chooses the first; a choose found nowhere chooses none.
        /// </summary>
        private void BuildList(PackageInfoVO choose)
        {
            // The grid is rebuilt from scratch on every call, so tiles never carry over between
            // calls.
            View.Grid.DestoryAllChildren();

            List<KeyValuePair<EquipmentPart, PackageInfoVO>> list = new List<KeyValuePair<EquipmentPart, PackageInfoVO>>();
            // Compose lists the bag's gems from both GetItemsByType calls. The slot key is weapon
            // for every gem because ComposeChooseEndView ignores the part.
            if (mPanelType == ForgePanelType.Compose)
            {
                foreach (PackageInfoVO gem in PackageModel.Instance.GetItemsByType(ItemType.Gem, 1))
                    list.Add(new KeyValuePair<EquipmentPart, PackageInfoVO>(EquipmentPart.weapon, gem));
                foreach (PackageInfoVO gem in PackageModel.Instance.GetItemsByType(ItemType.Gem, 2))
                    list.Add(new KeyValuePair<EquipmentPart, PackageInfoVO>(EquipmentPart.weapon, gem));
            }
            else
            {
                // Worn pieces go first, so with choose null a worn piece is chosen before any
                // piece from the bag.
                foreach (KeyValuePair<EquipmentPart, PackageInfoVO> pair in getUserEquipList(UserModel.Instance.AttrUserInfoVO))
                    list.Add(pair);
                foreach (PackageInfoVO item in PackageModel.Instance.BagSortedItems)
                {
                    // Only bag items of the equipment type are listed. Their slot comes from
                    // EquipmentVO.Part.
                    if (item.ItemVO != null && item.ItemVO.type == (int)ItemType.Equipment)
                        list.Add(new KeyValuePair<EquipmentPart, PackageInfoVO>(item.EquipmentVO.Part, item));
                }
            }

            WeaponItem chosen = null;
            foreach (KeyValuePair<EquipmentPart, PackageInfoVO> pair in list)
            {
                GameObject go = DisplayUtils.CreateUiToParent(WEAPON_ITEM_PATH, View.Grid);
                WeaponItem item = go.GetComponent<WeaponItem>();
                item.ForgrType = mPanelType;
                item.type = pair.Key;
                item.SetWeapon(pair.Value);
                // The first tile whose userItemId matches wins, and choose null picks the very
                // first tile. Example: after strengthening piece 57, the tile holding 57 is chosen
                // again.
                if (chosen == null && (choose == null || choose.userItemId == pair.Value.userItemId))
                    chosen = item;
            }

            // When no tile matches, nothing is marked and mChooseItem keeps its previous value.
            if (chosen != null)
            {
                // The mark that CloseChoose takes off again.
                chosen.transform.Find("WeaponBack/choose").gameObject.SetActive(true);
                ChooseEndView(chosen.type, chosen.WeaponInfo);
            }
        }

        private void ChooseEndView(EquipmentPart part, PackageInfoVO info)
        {
            switch (mPanelType)
            {
                case ForgePanelType.Streng:
                    StrengChooseEndView(part, info);
                    break;
                case ForgePanelType.Advance:
                    AdvanceChooseEndView(part, info);
                    break;
                case ForgePanelType.Mosaic:
                    MosaicChooseEndView(part, info);
                    break;
                case ForgePanelType.Sophistication:
                    SophisticationEndChooseView(part, info);
                    break;
                default:
                    // Compose uses only the item, never the part.
                    ComposeChooseEndView(info);
                    break;
            }
        }

        /// <summary>
        /// Takes the chosen mark off every tile.
        /// </summary>
        public void CloseChoose()
        {
            if (!IsViewAlive)
                return;
            for (int i = 0; i < View.Grid.childCount; i++)
            {
                // Tiles without the mark path are skipped instead of failing.
                Transform choose = View.Grid.GetChild(i).Find("WeaponBack/choose");
                if (choose != null)
                    choose.gameObject.SetActive(false);
            }
        }

        #endregion

        #region 选中装备

        /// <summary>
        /// 强化: the cost of the next level, or the advance to the next piece once the piece is at
        /// nMaxLev. autoBuy 1 buys missing materials with diamonds.
        /// </summary>
        public void StrengChooseEndView(EquipmentPart part, PackageInfoVO info, int autoBuy = 0)
        {
            // Choose also leaves god head mode, so later requests go to the equipment acts.
            Choose(part, info);
            ShowEquipView view = GetPanel(ForgePanelType.Streng).GetComponent<ShowEquipView>();
            AdvanceVO advance = StaticHttpData.Instance.GetAdvance(info.itemId);
            // The piece advances only at nMaxLev or above and only when its advance data names a
            // next piece. Otherwise, even at nMaxLev, the strengthen cost is shown.
            if (info.level >= nMaxLev && advance != null && advance.next_id != 0)
            {
                // RefreshChoose rebuilds the grid once the panel reports the changed piece.
                view.SetAdvanceInfo(info, RefreshChoose, autoBuy);
            }
            else
            {
                view.SetStrengInfo(info, GetStrengInfo(info), autoBuy, nMaxLev);
            }
        }

        /// <summary>
        /// 升星.
        /// </summary>
        public void AdvanceChooseEndView(EquipmentPart part, PackageInfoVO info)
        {
            Choose(part, info);
            GetPanel(ForgePanelType.Advance).GetComponent<ShowUpstarView>().SetAdvanceInfo(info, RefreshChoose, 0);
        }

        public void MosaicChooseEndView(EquipmentPart part, PackageInfoVO info)
        {
            Choose(part, info);
            GetPanel(ForgePanelType.Mosaic).GetComponent<MosaicView>().ChooseItem(part, info);
        }

        public void SophisticationEndChooseView(EquipmentPart part, PackageInfoVO info)
        {
            Choose(part, info);
            GetPanel(ForgePanelType.Sophistication).GetComponent<SophisticationView>().ChooseItem(part, info);
        }

        public void ComposeChooseEndView(PackageInfoVO info)
        {
            // Compose records only the item. mChoosePart keeps its last value, and mGodHeadAdvance
            // was already cleared by SwitchPanel.
            mChooseItem = info;
            GetPanel(ForgePanelType.Compose).GetComponent<ComposeView>().SetChooseEndView(info);
        }

        /// <summary>
        /// 神格装备进阶: the piece in slot sPos of the god head ini_id.
        /// </summary>
        public void GodHeadAdvanceChooseEndView(string sPos, int ini_id, PackageInfoVO info)
        {
            // Open runs first because its SwitchPanel clears mChooseItem and mGodHeadAdvance;
            // setting them before the call would be undone.
            Open(ForgePanelType.Streng, false);
            mChooseItem = info;
            mGodHeadAdvance = true;
            // The panel receives the slot and id as passed here. OnBtnClick reads the fields sPos
            // and ini_id instead.
            GetPanel(ForgePanelType.Streng).GetComponent<ShowEquipView>().SetAdvanceInfo(sPos, ini_id, info);
        }

        private void Choose(EquipmentPart part, PackageInfoVO info)
        {
            mChoosePart = part;
            mChooseItem = info;
            mGodHeadAdvance = false;
        }

        private void RefreshChoose(PackageInfoVO info)
        {
            // Passed to panels as their refresh callback, so work done inside a panel lists and
            // chooses again.
            InitWeaponList(info);
        }

        /// <summary>
        /// The next strengthen of info: every 10 levels cost 1500 gold and 3 strengthen gems more,
        /// and the power is that of the piece one level up.
        /// </summary>
        private StrengInfo GetStrengInfo(PackageInfoVO info)
        {
            // The step grows every ten levels. Example: level 0 gives ceil(1/10) = 1, so 3 gems
            // and 1500 gold; level 9 gives ceil(10/10) = 1; level 10 gives ceil(11/10) = 2, so 6
            // gems and 3000 gold.
            int step = (int)Math.Ceiling((info.level + 1) / 10.0);
            // A copy one level up, so its EquipmentVO.Power is the power after the strengthen
            // while info itself stays unchanged.
            PackageInfoVO next = new PackageInfoVO
            {
                userItemId = info.userItemId,
                itemId = info.itemId,
                level = info.level + 1,
                gem = info.gem,
                reforge = info.reforge,
                attribute = info.attribute,
                currentPercentage = info.currentPercentage,
                nextPercentage = info.nextPercentage,
            };
            // The success rate is always 100.
            return new StrengInfo
            {
                nLevel = info.level,
                nPower = info.EquipmentVO.Power,
                nNewPower = next.EquipmentVO.Power,
                nRate = 100,
                nCostItemId = ItemIdEnum.StrengGem,
                nCostItemNum = step * 3,
                nCostMoney = step * 1500,
            };
        }

        #endregion

        #region 请求

        /// <summary>
        /// Works the chosen piece as its panel shows: strengthens it (ten times with isTen),
        /// advances it, raises its star, or advances the god head piece. autoBuy 1 buys what is
        /// missing with diamonds. callback gets the piece as it is afterwards.
        /// </summary>
        public void OnBtnClick(int autoBuy, Action<PackageInfoVO> callback, bool isTen)
        {
            // Clicks made while nothing is chosen or while the effect still plays are dropped;
            // this is what spaces requests by EFFECT_TIME.
            if (mChooseItem == null || isShowEffect)
                return;

            WWWForm form = new WWWForm();
            form.AddField("userItemId", mChooseItem.userItemId);
            form.AddField("autoBuy", autoBuy);
            string act;
            // The act is picked in this order: god head mode first, then the star tab, then any
            // other tab with the piece at nMaxLev or above, then a plain strengthen. Example: a
            // level 10 piece on the strengthen tab sends Equip.advance.
            if (mGodHeadAdvance)
            {
                act = "?act=Godhead.equipAdvance";
                form.AddField("pos", sPos);
                form.AddField("ini_id", ini_id);
            }
            else if (mPanelType == ForgePanelType.Advance)
            {
                act = "?act=Equip.upStar";
                form.AddField("type", mChoosePart.ToString());
            }
            else if (mChooseItem.level >= nMaxLev)
            {
                act = "?act=Equip.advance";
                form.AddField("type", mChoosePart.ToString());
            }
            else
            {
                act = "?act=Equip.intensify";
                form.AddField("type", mChoosePart.ToString());
                // isTen asks the server for ten levels in one request.
                form.AddField("num", isTen ? 10 : 1);
            }

            // Copies taken at send time, so the reply acts on the piece, slot and mode the request
            // was made for, even if the player has since chosen another.
            bool godHead = mGodHeadAdvance;
            EquipmentPart part = mChoosePart;
            PackageInfoVO before = mChooseItem;
            HTTP.JsonAct(act, form, (GameResponse ret) =>
            {
                // The package change is applied before the item is read, so the models are current
                // when the grid is rebuilt.
                if (ret.data.Contains("packageChange"))
                    PackageModel.Instance.ModifyPackage(ret.data["packageChange"].GetType<PackageChangeVO>());

                // A reply without "item" keeps the piece as it was sent.
                PackageInfoVO after = ret.data.Contains("item") ? ret.data["item"].GetType<PackageInfoVO>() : before;
                // The worn record is replaced only when the slot's worn piece is this piece; bag
                // pieces leave EquipmentModel untouched.
                if (!godHead && EquipmentModel.Instance.EquipmentByPart(part) != null && EquipmentModel.Instance.EquipmentByPart(part).UserItemId == after.userItemId)
                    EquipmentModel.Instance.SetEquipmentByPart(part, after);

                // The effect starts only after a reply, so isShowEffect blocks the next click
                // until EndEffect runs.
                PlayEffect();
                if (godHead)
                {
                    // God head mode refreshes the strengthen panel in place instead of rebuilding
                    // the grid, using the fields sPos and ini_id.
                    mChooseItem = after;
                    GetPanel(ForgePanelType.Streng).GetComponent<ShowEquipView>().SetAdvanceInfo(sPos, ini_id, after);
                }
                else
                {
                    // Rebuilds the grid and chooses the changed piece again by its userItemId.
                    InitWeaponList(after);
                }
                if (callback != null)
                    callback(after);

                // Both icons are checked again after every work, because gold, materials and
                // levels have changed.
                Controller.Common.ShowIconTipsController.Instance.CallNotice(Controller.Common.ShowIconTipsController.ButtonName.Pack_String.ToString(), ValidateShowBuild(null));
                Controller.Common.ShowIconTipsController.Instance.CallNotice(Controller.Common.ShowIconTipsController.ButtonName.HUD_LeaderBoardBtn.ToString(), ValidateShowBulidLeaderBoardBtn(null));
            });
        }

        private void PlayEffect()
        {
            // Any previous effect and its timer are dropped before a new one starts.
            EndEffect();
            isShowEffect = true;
            // With the view gone no effect object is made, but the flag and the timer still run.
            if (IsViewAlive)
                mEffect = DisplayUtils.CreateUiToParent(EFFECT_PATH, View.ButtomPanel.transform);
            // The timer calls EndEffect after EFFECT_TIME.
            _Timer = new Timer(EFFECT_TIME, timer => EndEffect(), 1);
            _Timer.Start();
        }

        private void EndEffect()
        {
            isShowEffect = false;
            _Timer = null;
            if (mEffect != null)
                UnityEngine.Object.Destroy(mEffect);
            mEffect = null;
        }

        #endregion

        #region 提示

        /// <summary>
        /// 可强化或进阶.
        /// </summary>
        public bool ValidateShowBuild(JsonData jd)
        {
            return PackageController.Instance.ValidateShowBuild(jd);
        }

        /// <summary>
        /// 可镶嵌: a worn piece with a free socket while the bag holds a gem.
        /// </summary>
        public bool ValidateShowBulidMosaicBtn(JsonData jd)
        {
            // Returns false while the mosaic module is locked or while the bag holds no gem of the
            // first group.
            if (!IsUnlocked(ModuleEnum.Mosaic))
                return false;
            if (PackageModel.Instance.GetItemsByType(ItemType.Gem, 1).Count == 0)
                return false;
            foreach (PackageInfoVO equip in getUserEquipList(UserModel.Instance.AttrUserInfoVO).Values)
            {
                // Example: a worn piece with quality above 0 and gems {id, 0} has a 0 entry, so it
                // counts. A null gem array counts as well.
                if (equip.ItemVO.quality > 0 && (equip.gem == null || Array.IndexOf(equip.gem, 0) >= 0))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 可合成: a gem of the bag that a recipe starts from, held in the number the recipe takes.
        /// </summary>
        public bool ValidateShowBulidCompoundBtn(JsonData jd)
        {
            List<PackageInfoVO> gems = PackageModel.Instance.GetItemsByType(ItemType.Gem, 1);
            gems.AddRange(PackageModel.Instance.GetItemsByType(ItemType.Gem, 2));
            foreach (PackageInfoVO gem in gems)
            {
                // Recipes are looked up by their first item's id as a string, so a gem that no
                // recipe starts from is skipped.
                ComposeVO compose = StaticHttpData.Instance.GetComposeByFirstItem(gem.itemId.ToString());
                if (compose == null)
                    continue;
                string[] items = { compose.item1_id, compose.item2_id, compose.item3_id, compose.item4_id, compose.item5_id };
                int need = 0;
                // Counts how many of the five recipe slots name this gem. Example: three slots
                // naming it give need 3, so at least three must be held and the recipe's gold must
                // be owned.
                foreach (string id in items)
                {
                    if (id == gem.itemId.ToString())
                        need++;
                }
                if (need > 0 && PackageModel.Instance.GetItemNumById(gem.itemId, true) >= need && UserModel.Instance.Gold >= compose.gold)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 可洗练: a worn piece whose refine the bag and the gold pay for.
        /// </summary>
        public bool ValidateShowBuildSophisticBtn(JsonData jd)
        {
            if (!IsUnlocked(ModuleEnum.Reforge))
                return false;
            foreach (PackageInfoVO equip in getUserEquipList(UserModel.Instance.AttrUserInfoVO).Values)
            {
                // Refine data is chosen by the worn piece's quality and level; a piece with no
                // data can never be refined here.
                RandomResetVO reset = StaticHttpData.Instance.GetRandomResetByTypeAndLevel(equip.ItemVO.quality, equip.ItemVO.level);
                if (reset != null && PackageModel.Instance.GetItemNumById(reset.item_id, true) >= reset.item_num && UserModel.Instance.Gold >= reset.gold)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The forge's button on the HUD: any work of the forge can be done.
        /// </summary>
        public bool ValidateShowBulidLeaderBoardBtn(JsonData jd)
        {
            // The checks run in order and stop at the first true.
            return ValidateShowBuild(jd) || ValidateShowBulidMosaicBtn(jd) || ValidateShowBulidCompoundBtn(jd) || ValidateShowBuildSophisticBtn(jd);
        }

        #endregion

        /// <summary>
        /// The pieces user wears, by slot.
        /// </summary>
        public Dictionary<EquipmentPart, PackageInfoVO> getUserEquipList(AttrUserInfoVO user)
        {
            Dictionary<EquipmentPart, PackageInfoVO> equipList = new Dictionary<EquipmentPart, PackageInfoVO>();
            // A missing user or missing equipment gives an empty map, so every check above sees no
            // worn piece.
            if (user == null || user.equip == null)
                return equipList;
            Add(equipList, EquipmentPart.weapon, user.equip.weapon);
            Add(equipList, EquipmentPart.helmet, user.equip.helmet);
            Add(equipList, EquipmentPart.clothe, user.equip.clothe);
            Add(equipList, EquipmentPart.pant, user.equip.pant);
            Add(equipList, EquipmentPart.shoe, user.equip.shoe);
            Add(equipList, EquipmentPart.belt, user.equip.belt);
            Add(equipList, EquipmentPart.necklace, user.equip.necklace);
            Add(equipList, EquipmentPart.ring1, user.equip.ring1);
            Add(equipList, EquipmentPart.ring2, user.equip.ring2);
            Add(equipList, EquipmentPart.jade, user.equip.jade);
            return equipList;
        }

        private static void Add(Dictionary<EquipmentPart, PackageInfoVO> list, EquipmentPart part, PackageInfoVO item)
        {
            // Empty slots are left out. Each slot is added once, so Add never meets a duplicate
            // key.
            if (item != null)
                list.Add(part, item);
        }

        private static bool TryGetModule(ForgePanelType type, out ModuleEnum module)
        {
            switch (type)
            {
                case ForgePanelType.Streng:
                    module = ModuleEnum.Streng;
                    return true;
                case ForgePanelType.Advance:
                    module = ModuleEnum.Upstar;
                    return true;
                case ForgePanelType.Mosaic:
                    module = ModuleEnum.Mosaic;
                    return true;
                case ForgePanelType.Sophistication:
                    module = ModuleEnum.Reforge;
                    return true;
                default:
                    // The module value for Compose is never read, because false means no lock
                    // check.
                    module = ModuleEnum.Streng;
                    return false;
            }
        }

        private static bool IsUnlocked(ModuleEnum module)
        {
            UnlockSystemVO unlock = StaticHttpData.Instance.GetUnlockSystem(module);
            // Missing unlock data counts as locked. Example: level 30 against unlock_lv 30 is
            // unlocked.
            return unlock != null && UserModel.Instance.Level >= unlock.unlock_lv;
        }
    }
}
