/*
 * Drives a tabbed character panel. Its top bar switches between an equipment attribute page, three
 * artifact pages (ArtifactType.likewise, eternal and mount), a god-head page and a skill page.
 * Show stores an AttrUserInfoVO and starting browse positions, and the bar's SelectedChanged
 * routes every tab change into ShowChild. ShowChild and OnShow hide the other pages and fill the
 * chosen one from _data, from StaticHttpData config and from the shared UI3DCamera model preview.
 * The last displayed power of each page is cached in _typeNum, so a change can flash a plus or
 * minus delta. Server actions write results back to _data, UserModel or GodHeadController and then
 * redraw. In GameStatusMode.ShowOtherUser the same views render another user's data with the
 * editing buttons hidden.
 */
namespace Galletor.Hunter.View.Attribute
{
    using DG.Tweening;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using Galletor.Framework.Log;
    using Galletor.Hunter.Config;
    using Galletor.Hunter.Controller.Attribute;
    using Galletor.Hunter.Controller.Equipment;
    using Galletor.Hunter.Controller.Forge;
    using Galletor.Hunter.Controller.Package;
    using Galletor.Hunter.Controller.Props;
    using Galletor.Hunter.Framework;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Framework.Dialog;
    using Galletor.Hunter.Framework.Event;
    using Galletor.Hunter.Framework.GameTime;
    using Galletor.Hunter.Framework.Language;
    using Galletor.Hunter.Framework.Net;
    using Galletor.Hunter.Manager;
    using Galletor.Hunter.Model.Attribute;
    using Galletor.Hunter.Model.Equipment;
    using Galletor.Hunter.Model.Package;
    using Galletor.Hunter.Model.User;
    using Galletor.Hunter.Model.VO.Common;
    using Galletor.Hunter.Model.VO.User;
    using Galletor.Hunter.Platform;
    using Galletor.Hunter.Platform.VO;
    using Galletor.Hunter.Util;
    using Galletor.Hunter.View.Activity;
    using Galletor.Hunter.View.Common;
    using Galletor.Hunter.View.Equipment;
    using Galletor.Hunter.View.Martial;
    using Galletor.Hunter.View.Package;
    using Galletor.Hunter.View.Shop;
    using Galletor.Hunter.Controller.WeaponList;
    using Galletor.Hunter.Controller.Martial;

    [RequirePrefab("GUI/Attribute/AttributeView")]
    public partial class AttributeView : SceneBase
    {
        /// <summary>
        /// Main power figure. SetPower, SetArtifactPower, SetGodHeadPower and SetUI each overwrite
        /// it with the current page's value, and pass true as the second argument when that value
        /// differs from the cached one.
        /// </summary>
        public ImgStrView Isv_power;
        /// <summary>
        /// Delta popup. It is shown when a power value differs from its _typeNum entry, has its
        /// Front/Plus or Front/Reduce child chosen by the sign of the change, and is hidden again
        /// by a one-second DelayExecute callback.
        /// </summary>
        public GameObject PlusNumGO;
        /// <summary>
        /// Shows the absolute size of the latest power change inside PlusNumGO, so a drop of 120
        /// displays 120 with the Reduce child active.
        /// </summary>
        public ImgStrView Isv_addPower;
        public GameObject power;
        /// <summary>
        /// Root objects of the three center pages. showAttribte, ShowArtifact/HideArtifact and
        /// ShowGodHead/HideGodHead switch them, and each page switch turns the unused ones off.
        /// </summary>
        public GameObject Tran_Attribute;
        public GameObject Tran_Artifact;
        public GameObject Tran_GodHead;

        /// <summary>
        /// Header with guild, name, level, portrait and VIP of the viewed player. Show activates
        /// and fills it only in ShowOtherUser mode and hides it otherwise.
        /// </summary>
        public GameObject GO_OtherUser;
        /// <summary>
        /// Shared singleton. It is asked for the worn item of a part (EquipmentByPart) and the
        /// recommended item of a part (CommendEquipmentsByPart), and it performs equip and unload
        /// requests.
        /// </summary>
        private EquipmentModel _equipmentModel = Singleton<EquipmentModel>.Instance;
        public Button Btn_Close;
		/// <summary>
		/// The tab index is cast straight to ArtifactType in SelectedChanged and ValidateType, and
		/// OnShow writes (int)_type back into SelectedIndex. The order of the bar's tabs must
		/// therefore match the enum values.
		/// </summary>
		public SelectBar SB_TopBar;
		/// <summary>
		/// The user snapshot being displayed. After the local user changes equipment or title it is
		/// replaced with UserModel.AttrUserInfoVO, and RequestChangeArtifact and the god-head
		/// handlers edit it in place.
		/// </summary>
		private AttrUserInfoVO _data;
		/// <summary>
		/// The page currently shown. It is also the index into _typeNum, and it decides which
		/// cursor the artifact arrows move.
		/// </summary>
		private ArtifactType _type;
        /// <summary>
        /// The last slot view passed to SetGodHeadEquip. It is overwritten once per slot during
        /// UpdateGodHead.
        /// </summary>
        private ItemIconView _itemPart;
        /// <summary>
        /// Position within _godheadList for the god-head arrows. ShowGodHead resets it to 0
        /// whenever it receives a fresh list, and the arrow handlers wrap it around both ends.
        /// </summary>
        private int GodHeadViewPageIndex;

        public ArtifactType CurType
        {
            get { return this._type; }
        }

        public AttrUserInfoVO Data
        {
            get { return this._data; }
        }

        /// <summary>
        /// Sets up static visuals once. It loads the shared advance-level texture into both level
        /// displays, fills localized button labels found by transform path, initializes the top bar
        /// and attaches its handlers. Each Find path must exist in the prefab, or the chained
        /// GetComponent call throws before the bar is wired.
        /// </summary>
        protected override void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Attribute/advanceLevel");
            // Both level displays get the texture from the same sprite path. UVImage.SetCur later
            // chooses which level is displayed on each of them.
            UVI_ArtifactAdvanceLevel.GetComponent<RawImage>().texture = ResourcesUtil.LoadSprite(path).texture;
            UVI_GodHeadAdvanceLevel.GetComponent<RawImage>().texture = ResourcesUtil.LoadSprite(path).texture;
            CachedTransform.Find("Center/GodHead/UnlockGO/UnlockBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi_jiefeng");
            CachedTransform.Find("Top/Scroll/Grid/GodHeadBtn/Text").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi_shenge");
            CachedTransform.Find("Top/Scroll/Grid/MountBtn/Text").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-zuoqi");
            CachedTransform.Find("Top/Scroll/Grid/AttributeBtn/Text").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-shuxing");
            CachedTransform.Find("Top/Scroll/Grid/EternalBtn/Text").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-wuhun");
            CachedTransform.Find("Top/Scroll/Grid/ArtifactBtn/Text").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-shenbing");
            CachedTransform.Find("Top/Scroll/Grid/SkillBtn/Text").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-wuxue");
            CachedTransform.Find("OtherUser/Button/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-fanhui");
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
            CachedTransform.Find("Pwoer/Label").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);
                
            CachedTransform.Find("Center/GodHead/UseGO/Advance/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi_shengxing");
            CachedTransform.Find("Center/Attribute/Bottom/Best/BestAttriBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi_yjhz");
            CachedTransform.Find("Center/Attribute/Bottom/All/AllAttriBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-xiangxishuxing");
            CachedTransform.Find("Center/Attribute/Bottom/Rein/ReincarnationBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-juesezhuansheng");
            CachedTransform.Find("Center/Artifact/Bottom/All/AllAttriBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-xiangxishuxing");
            CachedTransform.Find("Center/GodHead/UseGO/attrBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-xiangqing");
            // The bar is initialized before handlers are attached. Every later selection redraws
            // through ShowChild with the new index cast to ArtifactType. ValidateType is
            // registered as the validation callback and returns false for a tab the viewed user's
            // level has not unlocked.
            this.SB_TopBar.Init();
            this.SB_TopBar.SelectedChanged += delegate
            {
                this.ShowChild((ArtifactType) this.SB_TopBar.SelectedIndex);
            };
            this.SB_TopBar.ValidateAction += this.ValidateType;
        }

        /// <summary>
        /// Entry point for opening the panel on a page with a user snapshot. Type and data are
        /// stored before base.Show() because SetTopBtn and every renderer read _data. It then picks
        /// the power label for the page and configures the other-user header.
        /// </summary>
        public void Show(ArtifactType type, AttrUserInfoVO data)
        {
            this._type = type;
            this._data = data;
            // The browse cursors start at the ids currently in use, so the first artifact page
            // shows the equipped item rather than a previously browsed one.
            currentEternal = this._data.user.eternalCurrent;
            currentMount = this._data.user.mountCurrent;
            currentLikewise = this._data.user.likewiseCurrent;
            base.Show();
            // Greys locked tabs using _data.user.lv, so it must run after _data is assigned.
            SetTopBtn();
            // The Attribute page shows the total-power label with the Fire effect, and every other
            // page shows the plain power label. ShowChild repeats the same choice on each tab
            // change.
            if(type==ArtifactType.Attribute)
            {
                string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
                CachedTransform.Find("Pwoer/Label").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);
                CachedTransform.Find("Pwoer/Fire").gameObject.SetActive(true);
            }
            else
            {
                string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zhanli");
                CachedTransform.Find("Pwoer/Label").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);
                CachedTransform.Find("Pwoer/Fire").gameObject.SetActive(false);
            }
            // For another player's profile, the header and the skill tab are turned on. In the
            // local user's view, both are turned off in the else branch.
            if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                this.GO_OtherUser.SetActive(true);
                this.SB_TopBar.transform.Find("SkillBtn").gameObject.SetActive(true);
                // Initializes the bar again when it reports not initialized, then attaches the
                // handlers that Awake attaches. Removing ValidateType before adding it keeps that
                // method registered once.
                if (!this.SB_TopBar.IsInited)
                {
                    this.SB_TopBar.Init();
                    this.SB_TopBar.SelectedChanged -= delegate {this.ShowChild((ArtifactType)this.SB_TopBar.SelectedIndex);};
                    this.SB_TopBar.SelectedChanged += delegate { this.ShowChild((ArtifactType)this.SB_TopBar.SelectedIndex); };
                    this.SB_TopBar.ValidateAction -= this.ValidateType;
                    this.SB_TopBar.ValidateAction += this.ValidateType;
                }
                Transform transform = this.GO_OtherUser.transform;
                string sociatyName = this._data.user.sociatyName;
                // An empty guild name falls back to the localized "no society" text. Both forms
                // are wrapped in the 【 】 brackets.
                transform.Find("PlayerBar/Society").GetComponent<Text>().text = (sociatyName == string.Empty) ? ("【" + Singleton<LanguageSystem>.Instance.getText("common", "no society") + "】") : ("【" + sociatyName + "】");
                transform.Find("PlayerBar/Name").GetComponent<Text>().text = this._data.user.name;
                transform.Find("PlayerBar/Level").GetComponent<Text>().text = string.Format("{0}级", this._data.user.lv);
                string resourceName = string.Empty;
                // The portrait is chosen by sex code: 1, 2 and 3 each have an icon, and any other
                // value uses the same icon as 1.
                switch (this._data.user.sex)
                {
                    case 1:
                        resourceName = "icon/man_74";
                        break;

                    case 2:
                        resourceName = "icon/woman_74";
                        break;

                    case 3:
                        resourceName = "icon/barbarian_74";
                        break;

                    default:
                        resourceName = "icon/man_74";
                        break;
                }
                transform.Find("PlayerBar/Photo/Image").GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite(resourceName);
                // The VIP level is drawn as an image-digit number through ImgStrView.
                transform.Find("PlayerBar/Vip/Num").GetComponent<ImgStrView>().SetValue(this._data.user.viplv);
            }
            else
            {
                this.SB_TopBar.transform.Find("SkillBtn").gameObject.SetActive(false);
                this.GO_OtherUser.SetActive(false);
            }
        }

        /// <summary>
        /// Replaces the snapshot without redrawing anything. The caller must trigger a page refresh
        /// for the new data to appear.
        /// </summary>
        public void SetData(AttrUserInfoVO data)
        {
            this._data = data;
        }

        /// <summary>
        /// Tab-change handler. It sets the power label, records one analytics event per page, then
        /// shows the chosen page and hides the others. It closes the three detail popups and
        /// finishes with OnRefreshOfSeverData.
        /// </summary>
        public void ShowChild(ArtifactType type)
        {
            this._type = type;
            // The Top container is re-enabled on every switch.
            CachedTransform.Find("Top").gameObject.SetActive(true);
            if (type == ArtifactType.Attribute)
            {
                string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
                CachedTransform.Find("Pwoer/Label").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);
                CachedTransform.Find("Pwoer/Fire").gameObject.SetActive(true);
            }
            else
            {
                string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zhanli");
                CachedTransform.Find("Pwoer/Label").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);
                CachedTransform.Find("Pwoer/Fire").gameObject.SetActive(false);
            }
            // ArtifactType.skill has no case here, so opening the skill page records no analytics
            // event.
            switch (type)
            {
                case ArtifactType.Attribute:
                    {
                        AnalySDKManager.TrackEvent(AnalySdkKey.AttributeView, AnalySdkValue.AttributeView_AttributeShow);
                        break;
                    }
                case ArtifactType.eternal:
                    {
                        AnalySDKManager.TrackEvent(AnalySdkKey.AttributeView, AnalySdkValue.AttributeView_EternalShow);
                        break;
                    }
                case ArtifactType.godhead:
                    {
                        AnalySDKManager.TrackEvent(AnalySdkKey.AttributeView, AnalySdkValue.AttributeView_GodHeadShow);
                        break;
                    }
                case ArtifactType.likewise:
                    {
                        AnalySDKManager.TrackEvent(AnalySdkKey.AttributeView, AnalySdkValue.AttributeView_ArtifactShow);
                        break;
                    }
                case ArtifactType.mount:
                    {
                        AnalySDKManager.TrackEvent(AnalySdkKey.AttributeView, AnalySdkValue.AttributeView_MountShow);
                        break;
                    }
            }
            // Attribute page: showAttribte(true) redraws the equipment slots and places the role
            // model in the 3D camera, while the other pages are hidden.
            if (type == ArtifactType.Attribute)
            {
                HideOthersSkills();
                this.showAttribte(true);
                HideArtifact();
                HideGodHead();
            }
            else if (type == ArtifactType.godhead)
            {
                HideOthersSkills();
                this.showAttribte(false);
                HideArtifact();
                // The god-head page waits for the full list from the server. If the snapshot has
                // no god head, the callback fills it from GodHeadController, sorts the list and
                // shows the first sorted entry.
                AttributeController.Instance.RequestAllGodHeadInfo(delegate (GodHeadVO[] list)
                {
                    Debug.LogError(">>>>>>>>"+list.Length);
                    if (_data.godHoodInfo == null)
                    {
                        _data.godHoodInfo = GodHeadController.Instance.GodHead;
                    }
                    List<GodHeadVO> orderList = SortGodHead(list);
                    // orderList[0] is the fight god head when one is set and present, otherwise
                    // the strongest unlocked one (see SortGodHead). The list must contain at least
                    // one entry for this index to exist.
                    ShowGodHead(orderList[0], list);
                    // Debug output listing the items equipped in each of the six god-head slots,
                    // for every head returned.
                    for (int i = 0; i < list.Length; i++)
                    {
                        Debug.Log("神格:" + list[i].godHood.ini_id + " ,装备weapon:" + list[i].equip.weapon
                            + " ,装备clothe:" + list[i].equip.clothe + " ,装备shoe:" + list[i].equip.shoe + " ,装备ring:" + list[i].equip.ring
                            + " ,装备necklace:" + list[i].equip.necklace + " ,装备helmet:" + list[i].equip.helmet);
                    }
                });
            }
            else if (type == ArtifactType.skill)
            {
                // Skill page: everything else is hidden, and ShowOthersSkills fills the skill
                // slots.
                HideGodHead();
                this.showAttribte(false);
                HideArtifact();
                this.ShowOthersSkills();
            }
            else
            {
                // Artifact pages: the browse cursors are reset to the ids in use on every tab
                // switch, so arrow browsing from an earlier visit does not carry over.
                HideOthersSkills();
                currentEternal = this._data.user.eternalCurrent;
                currentMount = this._data.user.mountCurrent;
                currentLikewise = this._data.user.likewiseCurrent;
                ShowArtifact();
                HideGodHead();
                this.showAttribte(false);
            }
            // All three detail popups are closed on every switch, whichever page was chosen.
            HideUserInfo();
            HideGodInfo();
            HideArtifactInfo();
            OnRefreshOfSeverData();
        }

        /// <summary>
        /// Guards the four lockable tabs. It maps likewise to ModuleEnum.Likewise, eternal to
        /// Understand, mount to Mount and godhead to GodHead. If the viewed user's lv is below that
        /// module's unlock_lv, it shows the lock dialog and returns false. Example: lv 29 against
        /// unlock_lv 30 gives false, while lv 30 passes. Attribute and skill pass without a check.
        /// </summary>
        private bool ValidateType(int index)
        {
            int lv = this._data.user.lv;
            ArtifactType type = (ArtifactType)index;
            if (type == ArtifactType.likewise)
            {
                UnlockSystemVO unlockSystem = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Likewise);
                if (lv < unlockSystem.unlock_lv)
                {
                    // The lock tip is built from the "lock system tips" template, filled with the
                    // module's system name and its required level.
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "lock system tips", new object[] { unlockSystem.system, unlockSystem.unlock_lv }), null, null);
                    return false;
                }
            }
            else if (type == ArtifactType.eternal)
            {
                UnlockSystemVO unlockSystem = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Understand);
                if (lv < unlockSystem.unlock_lv)
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "lock system tips", new object[] { unlockSystem.system, unlockSystem.unlock_lv }), null, null);
                    return false;
                }
            }
            else if (type == ArtifactType.mount)
            {
                UnlockSystemVO unlockSystem = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Mount);
                if (lv < unlockSystem.unlock_lv)
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "lock system tips", new object[] { unlockSystem.system, unlockSystem.unlock_lv }), null, null);
                    return false;
                }
            }
            else if (type == ArtifactType.godhead)
            {
                UnlockSystemVO unlockSystem = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.GodHead);
                if (lv < unlockSystem.unlock_lv)
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "lock system tips", new object[] { unlockSystem.system, unlockSystem.unlock_lv }), null, null);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// One-time wiring after start. It binds the equipment slots, finds the UI3DCamera, seeds
        /// the _typeNum power baselines from the snapshot, attaches the button listeners and fills
        /// the localized labels of the detail popups.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            // All ten slot views share EquipClick. Each GameObject's name is later used as the key
            // into EquipmentPartEntity.Entitys, so slot object names must match those keys.
            AttrEquipItem[] collection = new AttrEquipItem[] { this.helmet, this.clothe, this.pant, this.shoe, this.belt, this.necklace, this.ring1, this.ring2, this.jade, this.weapon };
            foreach (AttrEquipItem item in collection)
            {
                EventTriggerListener.Get(item.gameObject).onClick = new EventTriggerListener.VoidDelegate(this.EquipClick);
            }
            // Found once by type and reused by every 3D display call in this class. HideRoleCamera
            // and DestoryArtifact test it before use.
            this._ui3dCamera = UnityEngine.Object.FindObjectOfType<UI3DCamera>();
            // The lambdas read the counters at click time, so the dialogs show whatever
            // CheckAddition counted last. Mode 1 passes the purple and gold quality counts, and
            // mode 2 passes the forge-7 and forge-10 counts.
            EventTriggerListener.Get(this.AdditionQualityBtn.gameObject).onClick = go => DialogSystem.Instance.ShowAttrAdditionDialog(1, this._qualityPurple, this._qualityGold);
            EventTriggerListener.Get(this.AdditionForgeBtn.gameObject).onClick = go => DialogSystem.Instance.ShowAttrAdditionDialog(2, this._forgeAdd7, this._forgeAdd10);
            // Sets the initial power text. SetPower returns early while Isv_power.value is empty,
            // so this line is what enables later attribute power updates.
            this.Isv_power.SetValue(this._data.user.MilitaryPower, true, ImgStrView.PivotType.Middle);
            // Attribute baseline: military power plus 10 per reforge. Example: 5000 power with 3
            // reforges gives 5030, and SetPower later compares against this value.
            this._typeNum[0] = this._data.user.MilitaryPower + (this._data.equip.reforgeNum * 10);
            // Artifact baselines are seeded only when a current id is nonzero. They use the power
            // of the highest owned id (user.likewise, eternal, mount), not of the one in use.
            if (this._data.user.likewiseCurrent != 0)
            {
                this._typeNum[(int)ArtifactType.likewise] = Singleton<StaticHttpData>.Instance.GetArtifact(this._data.user.likewise).MilitaryPower;
            }
            if (this._data.user.eternalCurrent != 0)
            {
                this._typeNum[(int)ArtifactType.eternal] = Singleton<StaticHttpData>.Instance.GetArtifact(this._data.user.eternal).MilitaryPower;
            }
            if (this._data.user.mountCurrent != 0)
            {
                this._typeNum[(int)ArtifactType.mount] = Singleton<StaticHttpData>.Instance.GetArtifact(this._data.user.mount).MilitaryPower;
            }
            this.TitleButton.onClick.AddListener(new UnityAction(this.TitleClick));
            // The best-attribute button has two listeners: the equipping walk and an analytics
            // log.
            this.BestAttributeBtn.onClick.AddListener(new UnityAction(this.SetEquipBestAttri));
            this.BestAttributeBtn.onClick.AddListener(new UnityAction(this.SetEquipBestAttriLog));
            this.AllAttributeBtn.onClick.AddListener(new UnityAction(this.ShowUserInfo));
            this.ReincarnationBtn.onClick.AddListener(new UnityAction(this.ShowReinInfo));
            // Another player's profile cannot be changed, so the best-attribute and reincarnation
            // buttons are hidden for it.
            if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                this.BestAttributeBtn.gameObject.SetActive(false);
                this.ReincarnationBtn.gameObject.SetActive(false);
            }
            else
            {
                this.BestAttributeBtn.gameObject.SetActive(true);
                this.ReincarnationBtn.gameObject.SetActive(true);
            }
            // Localized labels for the stat rows of the user and god detail popups. The
            // "GodDetailnfo" spelling is the path Find looks up.
            CachedTransform.Find("Bottom/Fighting/Intro/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute", "fightingIntro");
            CachedTransform.Find("Bottom/Defense/Intro/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute", "defenseIntro");
            CachedTransform.Find("Bottom/Life/Intro/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute", "lifeIntro");
            CachedTransform.Find("UserDetailInfo/Left/Uncrit").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "uncrit");
            CachedTransform.Find("UserDetailInfo/Left/Crit").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "crit");
            CachedTransform.Find("UserDetailInfo/Left/Dodge").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "dodge");
            CachedTransform.Find("UserDetailInfo/Left/Hit").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "hit");
            CachedTransform.Find("UserDetailInfo/Left/Def").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "armor");
            CachedTransform.Find("UserDetailInfo/Left/Atk").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "attack");
            CachedTransform.Find("UserDetailInfo/Left/Mp").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "mp");
            CachedTransform.Find("UserDetailInfo/Left/Hp").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "hp");
            CachedTransform.Find("UserDetailInfo/Left/Exp").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "exp");
            CachedTransform.Find("GodDetailnfo/Left/Uncrit").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "uncrit");
            CachedTransform.Find("GodDetailnfo/Left/Crit").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "crit");
            CachedTransform.Find("GodDetailnfo/Left/Dodge").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "dodge");
            CachedTransform.Find("GodDetailnfo/Left/Hit").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "hit");
            CachedTransform.Find("GodDetailnfo/Left/Def").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "armor");
            CachedTransform.Find("GodDetailnfo/Left/Atk").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "attack");
            CachedTransform.Find("GodDetailnfo/Left/Mp").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "mp");
            CachedTransform.Find("GodDetailnfo/Left/Hp").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "hp");
        }
        //展示修罗转生
        private void ShowReinInfo()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.AttributeView, AnalySdkValue.AttributeView_ReincarnationBtn);
            HTTP.JsonAct("?act=User.getReincarnation", null, ret =>
            {
                UserVO userReinVo;
                // When the response has no "reincarnation" entry, userReinVo stays null and is
                // passed to Show as null.
                if (ret.data["reincarnation"] != null)
                {
                    userReinVo = ret.data["reincarnation"].GetType<UserVO>();
                }
                else
                {
                    userReinVo = null;
                }
                if (Singleton<UserModel>.Instance.Reincarnation != null && Singleton<UserModel>.Instance.Reincarnation != string.Empty && int.Parse(Singleton<UserModel>.Instance.Reincarnation.Split('_')[0]) != 0)
                {
                    string[] sp = Singleton<UserModel>.Instance.Reincarnation.Split('_');
                    ReincarnationController.Instance.Show(Singleton<StaticHttpData>.Instance.GetReincarnation(int.Parse(sp[0]) + 1), userReinVo);
                }
                else
                {
                    ReincarnationController.Instance.Show(Singleton<StaticHttpData>.Instance.GetReincarnation(1), userReinVo);
                }

            }, true, false);
        }
        /// <summary>
        /// For each of the four lockable tabs, greys the Bg and Image with the grey material and
        /// greys the text when the viewed user's level is below the unlock level. Otherwise it
        /// clears the material to null. It is recomputed on every Show, so a tab unlocked since the
        /// last opening is drawn normally.
        /// </summary>
        private void SetTopBtn()
        {
            int lv = this._data.user.lv;
 
            if (lv < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Likewise).unlock_lv)
            {
                Transform com = SB_TopBar.transform.Find("ArtifactBtn");
                Material mat = Resources.Load<Material>("Materials/Grey Material");
                com.Find("Bg").GetComponent<Image>().material = mat;
                com.Find("Image").GetComponent<Image>().material = mat;
                com.Find("Text").GetComponent<MyText>().SetGrey(true);
            }
            else
            {
                Transform com = SB_TopBar.transform.Find("ArtifactBtn");
                com.Find("Bg").GetComponent<Image>().material = null;
                com.Find("Image").GetComponent<Image>().material = null;
                com.Find("Text").GetComponent<MyText>().SetGrey(false);
            }

            if (lv < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Understand).unlock_lv)
            {
                Transform com = SB_TopBar.transform.Find("EternalBtn");
                Material mat = Resources.Load<Material>("Materials/Grey Material");
                com.Find("Bg").GetComponent<Image>().material = mat;
                com.Find("Image").GetComponent<Image>().material = mat;
                com.Find("Text").GetComponent<MyText>().SetGrey(true);
            }
            else
            {
                Transform com = SB_TopBar.transform.Find("EternalBtn");
                com.Find("Bg").GetComponent<Image>().material = null;
                com.Find("Image").GetComponent<Image>().material = null;
                com.Find("Text").GetComponent<MyText>().SetGrey(false);
            }

            if (lv < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Mount).unlock_lv)
            {
                Transform com = SB_TopBar.transform.Find("MountBtn");
                Material mat = Resources.Load<Material>("Materials/Grey Material");
                com.Find("Bg").GetComponent<Image>().material = mat;
                com.Find("Image").GetComponent<Image>().material = mat;
                com.Find("Text").GetComponent<MyText>().SetGrey(true);
            }
            else
            {
                Transform com = SB_TopBar.transform.Find("MountBtn");
                com.Find("Bg").GetComponent<Image>().material = null;
                com.Find("Image").GetComponent<Image>().material = null;
                com.Find("Text").GetComponent<MyText>().SetGrey(false);
            }

            if (lv < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.GodHead).unlock_lv)
            {
                Transform com = SB_TopBar.transform.Find("GodHeadBtn");
                Material mat = Resources.Load<Material>("Materials/Grey Material");
                com.Find("Bg").GetComponent<Image>().material = mat;
                com.Find("Image").GetComponent<Image>().material = mat;
                com.Find("Text").GetComponent<MyText>().SetGrey(true);
            }
            else
            {
                Transform com = SB_TopBar.transform.Find("GodHeadBtn");
                com.Find("Bg").GetComponent<Image>().material = null;
                com.Find("Image").GetComponent<Image>().material = null;
                com.Find("Text").GetComponent<MyText>().SetGrey(false);
            }
        }
        /// <summary>
        /// Ignored for another player's profile. After the title dialog's callback, the snapshot is
        /// reloaded from UserModel and the attribute page redrawn, so SetTitle shows the newly
        /// chosen title.
        /// </summary>
        private void TitleClick()
        {
            if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                return;
            }
            DialogSystem.Instance.ShowTitleDialog((i) =>
            {
                _data = Singleton<UserModel>.Instance.AttrUserInfoVO;
                UpdateAttribte();
            });
        }

        /// <summary>
        /// Slot click, ignored for another player. An empty slot goes straight to the equipment
        /// picker. A filled slot opens the item tips dialog, with type 2 when a recommended item
        /// exists whose ItemId differs from the worn one. The slot is remembered in _currentClickGo
        /// so OnEquipTipsClick knows which part to act on.
        /// </summary>
        private void EquipClick(GameObject go)
        {
            if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                return;
            }
            this._currentClickGo = go;
            EquipmentPart part = EquipmentPartEntity.Entitys[go.name].Part;
            AttrEquipItem item = go.GetComponent<AttrEquipItem>();
            PackageInfoVO packageVo = item.GetData();
            if (packageVo == null)
            {
                this.OnClickEquip(this._currentClickGo);
            }
            else
            {
                AudioManager.Instance.PlayClick();
                int type = 0;
                if ((this._equipmentModel.CommendEquipmentsByPart(part) != null) && (this._equipmentModel.CommendEquipmentsByPart(part).ItemId != packageVo.itemId))
                {
                    type = 2;
                }
                PropsController.PropsButton btn = MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser ? PropsController.PropsButton.NullBtn : PropsController.PropsButton.AttrUser;
                DialogSystem.Instance.ShowItemTipsDialog(packageVo, new Action<GameObject>(this.OnEquipTipsClick), btn, null, type);
            }
        }

        /// <summary>
        /// Dispatches the tips dialog's buttons by GameObject name to change, unload or forge;
        /// other names are ignored. It acts on _currentClickGo, so it depends on EquipClick having
        /// run first.
        /// </summary>
        public void OnEquipTipsClick(GameObject go)
        {
            switch (go.name)
            {
                case "change_Btn":
                    OnClickEquip(_currentClickGo);
                    break;

                case "disboard_Btn":
                    this.UnloadEquip(this._currentClickGo);
                    break;

                case "forge_Btn":
                    OnForgeEquip(_currentClickGo);
                    break;
            }
        }

        /// <summary>
        /// Opens the equipment dialog only when the part has a worn or a recommended item, and does
        /// nothing otherwise. Picking an item calls EquipFixup, then reloads the snapshot from
        /// UserModel and redraws the attribute page.
        /// </summary>
        private void OnClickEquip(GameObject go)
        {
            EquipmentPart part = EquipmentPartEntity.Entitys[go.name].Part;
            if ((this._equipmentModel.EquipmentByPart(part) != null) || (this._equipmentModel.CommendEquipmentsByPart(part) != null))
            {
                EquipmentVO vo = this._equipmentModel.EquipmentByPart(part);
                // The click sound plays only for an empty slot. A worn slot reaches here through
                // the tips dialog, and EquipClick already played the sound on that path.
                if (vo == null)
                {
                    AudioManager.Instance.PlayClick();
                }
                DialogSystem.Instance.Show(EquipmentDialog.CreateEquip(part, delegate (EquipmentVO v)
                {
                    this._equipmentModel.EquipFixup(part, v.ItemId, v.UserItemId, delegate
                    {
                        this._data = Singleton<UserModel>.Instance.AttrUserInfoVO;
                        this.UpdateAttribte();
                    });
                }
                ));
            }
        }


        #region 神格穿脱逻辑
        /// <summary>
        /// Forwards a god-head equipment forge request, with slot name, god-head ini_id and item,
        /// to ForgeController.
        /// </summary>
        public void GodHeadForgeEquip(string sPos, int ini_id, PackageInfoVO ItemInfo)
        {
            Debug.Log(ini_id + " 点击了锻造神格装备按钮" + sPos);
            ForgeController.Instance.GodHeadAdvanceChooseEndView(sPos, ini_id, ItemInfo);
        }
        /// <summary>
        /// Builds a single-count PackageInfoVO from the worn item's ids and level and opens the
        /// strengthen view for that part. It expects a worn item, which holds when it is reached
        /// from the tips dialog of a filled slot.
        /// </summary>
        private void OnForgeEquip(GameObject go)
        {
            EquipmentPart part = EquipmentPartEntity.Entitys[go.name].Part;
            EquipmentVO vo = this._equipmentModel.EquipmentByPart(part);
            PackageInfoVO packageVo = new PackageInfoVO();
            packageVo.userItemId = vo.UserItemId;
            packageVo.itemId = vo.ItemId;
            packageVo.level = vo.Level;
            packageVo.num = 1;
            ForgeController.Instance.StrengChooseEndView(part,packageVo,0);
        }

        /// <summary>
        /// Unloads the part's item through EquipmentModel. On completion it reloads the snapshot
        /// and redraws the slots, power and light.
        /// </summary>
        private void UnloadEquip(GameObject go)
        {
            EquipmentPart part = EquipmentPartEntity.Entitys[go.name].Part;
            Singleton<EquipmentModel>.Instance.UnloadEquip(part, delegate
            {
                this._data = Singleton<UserModel>.Instance.AttrUserInfoVO;
                this.UpdateAttribte();
            });
        }
        #endregion



        /// <summary>
        /// Analytics only. It is the second listener on the best-attribute button.
        /// </summary>
        private void SetEquipBestAttriLog()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.AttributeView, AnalySdkValue.AttributeView_BestAttriBtn);
        }

        /// <summary>
        /// Walks AllPartName one part per call, using currentPartNum as a cursor that survives the
        /// asynchronous equip callbacks. EquipBestAttri calls back here after each part. Trace:
        /// cursor 0 becomes 1 and handles helmet, and so on up to 10 for weapon. The next call sees
        /// 10 &gt;= 10, reloads the snapshot, redraws once and resets the cursor to 0.
        /// </summary>
        private void SetEquipBestAttri()
        {
            if (this.currentPartNum >= this.AllPartName.Length)
            {
                this._data = Singleton<UserModel>.Instance.AttrUserInfoVO;
                UpdateAttribte();
                this.currentPartNum = 0;
            }
            else
            {
                this.currentPartNum++;
                this.EquipBestAttri(this.AllPartName[this.currentPartNum - 1]);
            }
        }

        /// <summary>
        /// A part is changed only when a recommended item exists and the slot is empty or holds a
        /// different UserItemId. The walk continues either after the server confirms the change or
        /// immediately.
        /// </summary>
        private void EquipBestAttri(EquipmentPart part)
        {
            EquipmentVO commend = this._equipmentModel.CommendEquipmentsByPart(part);
            EquipmentVO worn = this._equipmentModel.EquipmentByPart(part);
            if ((commend != null) && ((worn == null) || (commend.UserItemId != worn.UserItemId)))
            {
                //只请求一次
                this._equipmentModel.EquipFixup(part, commend.ItemId, commend.UserItemId, ()=>SetEquipBestAttri());
            }
            else
            {
                this.SetEquipBestAttri();
            }
        }

        /// <summary>
        /// Re-renders the current _type when the panel is shown, after moving the bar's selection
        /// to match. Unlike ShowChild it records no analytics and does not call
        /// OnRefreshOfSeverData. The god-head branch shows the controller's current head instead of
        /// the first sorted one.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();
            this.SB_TopBar.SelectedIndex = (int) this._type;
            if (this._type == ArtifactType.Attribute)
            {
                HideOthersSkills();
                this.HideArtifact();
                this.HideGodHead();
                this.showAttribte(true);
            }
            else if (this._type == ArtifactType.godhead)
            {
                HideOthersSkills();
                this.HideArtifact();
                this.showAttribte(false);
                AttributeController.Instance.RequestAllGodHeadInfo(delegate (GodHeadVO[] list)
                {
                    // A controller head with ini_id 0 counts as no choice, so the first entry as
                    // returned by the server is shown; ShowGodHead still sorts the list for the
                    // item column. Otherwise the head last shown, kept in
                    // GodHeadController.GodHead, is shown again.
                    if (GodHeadController.Instance.GodHead != null && GodHeadController.Instance.GodHead.godHood.ini_id == 0)
                    {
                        ShowGodHead(list[0], list);
                    }
                    else
                    {
                        ShowGodHead(GodHeadController.Instance.GodHead, list);
                    }
                });
            }
            else if (this._type == ArtifactType.skill)
            {
                this.HideArtifact();
                this.HideGodHead();
                this.showAttribte(false);
            }
            else
            {
                ShowArtifact();
                HideOthersSkills();
                this.HideGodHead();
            }
            HideUserInfo();
            HideGodInfo();
            HideArtifactInfo();
        }

        /// <summary>
        /// Removes the role, the god head and the artifact model from the shared 3D camera when the
        /// panel hides.
        /// </summary>
        protected override void OnHide()
        {
            base.OnHide();
            this.HideRoleCamera();
            this.DestoryArtifact();
        }

        /// <summary>
        /// With true, the slots are redrawn before the role is shown. UpdateAttribte itself also
        /// calls ShowRoleCamera. With false, the role is removed from the camera, and the page root
        /// follows the flag.
        /// </summary>
        public void showAttribte(bool show)
        {
            if (show)
            {
                this.UpdateAttribte();
                this.ShowRoleCamera();
            }
            else
            {
                this.HideRoleCamera();
            }
            Tran_Attribute.SetActive(show);
        }

        /// <summary>
        /// Recounts the quality and forge tiers over the ten worn items, then updates the addition
        /// icons, the light color and the best-attribute and reincarnation buttons. The counters
        /// are zeroed first because GetEquipAdd only increments them.
        /// </summary>
        private void CheckAddition()
        {
            this._qualityPurple = 0;
            this._qualityGold = 0;
            this._forgeAdd10 = 0;
            this._forgeAdd7 = 0;
            this.GetEquipAdd(this._data.equip.belt);
            this.GetEquipAdd(this._data.equip.clothe);
            this.GetEquipAdd(this._data.equip.helmet);
            this.GetEquipAdd(this._data.equip.jade);
            this.GetEquipAdd(this._data.equip.necklace);
            this.GetEquipAdd(this._data.equip.pant);
            this.GetEquipAdd(this._data.equip.ring1);
            this.GetEquipAdd(this._data.equip.ring2);
            this.GetEquipAdd(this._data.equip.shoe);
            this.GetEquipAdd(this._data.equip.weapon);
            this.SetAdditonIcon();
            this.SetEquipLight();
            SetBestAtrriButton();
        }

        /// <summary>
        /// Puts the new-icon badge on the best-attribute button when
        /// AttributeController.showBestAttriBtn is set and the profile is the user's own, and shows
        /// the button in both cases. The final block hides both buttons for another player's
        /// profile, overriding the activations above.
        /// </summary>
        private void SetBestAtrriButton()
        {
            if (AttributeController.Instance.showBestAttriBtn && MpassportController.Instance().CurGameStatusMode!=GameStatusMode.ShowOtherUser)
            {
                this.BestAttributeBtn.gameObject.SetActive(true);
                this.BestAttributeBtn.transform.Find("newIcon").gameObject.SetActive(true);
            }
            else
            {
                this.BestAttributeBtn.gameObject.SetActive(true);
                this.BestAttributeBtn.transform.Find("newIcon").gameObject.SetActive(false);
            }
            //转生控制
            if (MpassportController.Instance().CurGameStatusMode != GameStatusMode.ShowOtherUser)
            {
                this.ReincarnationBtn.gameObject.SetActive(true);
                if (!string.IsNullOrEmpty(Singleton<UserModel>.Instance.Reincarnation) && int.Parse(Singleton<UserModel>.Instance.Reincarnation.Split('_')[0]) != 0)
                {
                    if (Singleton<StaticHttpData>.Instance.GetReincarnation(int.Parse(Singleton<UserModel>.Instance.Reincarnation.Split('_')[0]) + 1) != null)
                    {
                        if (Singleton<UserModel>.Instance.Level == Singleton<StaticHttpData>.Instance.GetReincarnation(int.Parse(Singleton<UserModel>.Instance.Reincarnation.Split('_')[0]) + 1).level)
                        {
                            this.ReincarnationBtn.transform.Find("newIcon").gameObject.SetActive(true);
                        }
                        else
                        {
                            this.ReincarnationBtn.transform.Find("newIcon").gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        this.ReincarnationBtn.transform.Find("newIcon").gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (Singleton<UserModel>.Instance.Level == Singleton<StaticHttpData>.Instance.GetReincarnation(1).level)
                    {
                        this.ReincarnationBtn.transform.Find("newIcon").gameObject.SetActive(true);
                    }
                    else
                    {
                        this.ReincarnationBtn.transform.Find("newIcon").gameObject.SetActive(false);
                    }
                }
            }
            if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                this.BestAttributeBtn.gameObject.SetActive(false);
                this.ReincarnationBtn.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// Counts one worn item into the tiers. Quality 5 counts gold, and quality 4 or more other
        /// than 5 counts purple. Level 400 counts forge-10, and any other level of 200 or more
        /// counts forge-7. Example: quality 5 at level 250 adds one gold and one forge-7. A null
        /// slot adds nothing.
        /// </summary>
        private void GetEquipAdd(PackageInfoVO EquipNow)
        {
            if (EquipNow != null)
            {
                if (EquipNow.EquipmentVO.Quality == 5)
                {
                    this._qualityGold++;
                }
                else if (EquipNow.EquipmentVO.Quality >= 4)
                {
                    this._qualityPurple++;
                }
                if (EquipNow.EquipmentVO.Level == 400)
                {
                    this._forgeAdd10++;
                }
                else if (EquipNow.EquipmentVO.Level >= 200)
                {
                    this._forgeAdd7++;
                }
            }
        }

        /// <summary>
        /// The light starts black. It gets a color only when all ten items fall in one forge tier
        /// (ten at 7 or ten at 10) and all ten fall in one quality tier. Example: 6 forge-7 items
        /// plus 4 forge-10 items keep the light black.
        /// </summary>
        private void SetEquipLight()
        {
            this._ui3dCamera.SetLightColor(Color.black);
            if ((this._forgeAdd7 == 10) || (this._forgeAdd10 == 10))
            {
                if (this._qualityPurple == 10)
                {
                    this._ui3dCamera.SetLightColor(new Color(0.75f, 0.3f, 1f));
                }
                else if (this._qualityGold == 10)
                {
                    this._ui3dCamera.SetLightColor(new Color(1f, 0.65f, 0.44f));
                }
            }
        }

        /// <summary>
        /// Each addition button is drawn without the grey material only when its two counters sum
        /// to 10, meaning every one of the ten slots reached at least the lower tier. Otherwise it
        /// is greyed.
        /// </summary>
        private void SetAdditonIcon()
        {
            Material mat = Resources.Load<Material>("Materials/Grey Material");
            if ((this._qualityPurple + this._qualityGold) == 10)
            {
                this.AdditionQualityBtn.GetComponent<Image>().material = null;
            }
            else
            {
                this.AdditionQualityBtn.GetComponent<Image>().material = mat;
            }
            if ((this._forgeAdd7 + this._forgeAdd10) == 10)
            {
                this.AdditionForgeBtn.GetComponent<Image>().material = null;
            }
            else
            {
                this.AdditionForgeBtn.GetComponent<Image>().material = mat;
            }
        }

        /// <summary>
        /// Hides the user detail popup found by path and sets _showUserInfo to true; the next two
        /// methods do the same for the god and artifact popups.
        /// </summary>
        private void HideUserInfo()
        {
            this._showUserInfo = true;
            CachedTransform.Find("UserDetailInfo").gameObject.SetActive(false);
        }

        private void HideGodInfo()
        {
            this._showUserInfo = true;
            CachedTransform.Find("GodDetailnfo").gameObject.SetActive(false);
        }

        private void HideArtifactInfo()
        {
            this._showUserInfo = true;
            CachedTransform.Find("ArtifactDetailInfo").gameObject.SetActive(false);
        }

        /// <summary>
        /// Title id 0 shows the placeholder sprite. Any other id is looked up in the title config,
        /// and its sprite name is appended to "icon/". SetNativeSize resizes the button to the new
        /// sprite.
        /// </summary>
        private void SetTitle(int titleId)
        {
            Image image = this.TitleButton.GetComponent<Image>();
            if (titleId == 0)
            {
                image.sprite = ResourcesUtil.LoadSprite("icon/title_00");
                image.SetNativeSize();
            }
            else
            {
                TitleVo vo = Singleton<StaticHttpData>.Instance.getTitleById(titleId);
                image.sprite = ResourcesUtil.LoadSprite("icon/" + vo.title);
                image.SetNativeSize();
            }
        }

        /// <summary>
        /// Redraws the attribute page from _data: ten slots, power, tier counts, role model and
        /// title. CheckAddition must run before ShowRoleCamera because the role's final flag reads
        /// the gold and forge counters.
        /// </summary>
        private void UpdateAttribte()
        {
            this.helmet.SetData(_data.equip.helmet);
            this.clothe.SetData(_data.equip.clothe);
            this.belt.SetData(_data.equip.belt);
            this.jade.SetData(_data.equip.jade);
            this.necklace.SetData(_data.equip.necklace);
            this.pant.SetData(_data.equip.pant);
            this.ring1.SetData(_data.equip.ring1);
            this.ring2.SetData(_data.equip.ring2);
            this.shoe.SetData(_data.equip.shoe);
            this.weapon.SetData(_data.equip.weapon);
            SetPower();
            this.CheckAddition();
            this.ShowRoleCamera();
            this.SetTitle(this._data.user.currTitle);
        }

        /// <summary>
        /// Skipped until OnStart has set an initial value. The new value is military power plus 10
        /// per reforge. The delta popup and the baseline update happen only when the value changed
        /// and the snapshot's uid is the local user's. Example: baseline 5030 and a new 5000 + 4×10
        /// = 5040 give a +10 popup and a new baseline of 5040.
        /// </summary>
        private void SetPower()
        {
            if (string.IsNullOrEmpty(this.Isv_power.value))
            {
                return;
            }
            int i = _typeNum[0];
            int powerChange = (this._data.user.MilitaryPower + (this._data.equip.reforgeNum * 10)) - i;
            this.Isv_power.SetValue(this._data.user.MilitaryPower + (this._data.equip.reforgeNum * 10), (powerChange != 0)
                && (this._data.user.uid == Singleton<UserModel>.Instance.Uid), ImgStrView.PivotType.Middle);
            if (powerChange != 0 && this._data.user.uid == Singleton<UserModel>.Instance.Uid)
            {
                this._typeNum[0] = this._data.user.MilitaryPower + (this._data.equip.reforgeNum * 10);
                this.PlusNumGO.gameObject.SetActive(true);
                if (powerChange > 0)
                {
                    this.PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(true);
                    this.PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(false);
                }
                else if (powerChange < 0)
                {
                    this.PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(false);
                    this.PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(true);
                }
                this.Isv_addPower.SetValue(Math.Abs(powerChange));
                // The delta popup is hidden one second later.
                M6Main.Instance.DelayExecute(1f, delegate
                {
                    this.PlusNumGO.gameObject.SetActive(false);
                });
            }
        }

        /// <summary>
        /// Sends the role to the camera with sex, the eternal and likewise ids in use, the weapon's
        /// item id (0 for an empty slot) and a flag. The flag is true only when all ten items are
        /// gold and all ten share one forge tier.
        /// </summary>
        private void ShowRoleCamera()
        {
            UserVO user = this._data.user;
            int weaponId = this._data.equip.weapon == null ? 0 : this._data.equip.weapon.itemId;
            this._ui3dCamera.ShowRole(user.sex, this, user.eternalCurrent, user.likewiseCurrent, weaponId, true, false, (this._qualityGold == 10) && ((this._forgeAdd7 == 10) || (this._forgeAdd10 == 10)));
        }

        /// <summary>
        /// The Unity object null test skips hiding when no UI3DCamera was found.
        /// </summary>
        private void HideRoleCamera()
        {
            if (this._ui3dCamera)
            {
                this._ui3dCamera.HideRole(this);
                this._ui3dCamera.HideGodHead(this);
            }
        }

        /// <summary>
        /// Opening the page renders the browsed artifact with move direction 1 before the root is
        /// shown.
        /// </summary>
        private void ShowArtifact()
        {
            this.UpdateArtifact(1);
            Tran_Artifact.SetActive(true);
        }

        private void HideArtifact()
        {
            Tran_Artifact.SetActive(false);
        }

        /// <summary>
        /// Renders the browsed artifact of the current type. It sets up the change button, the
        /// name, the level image and the arrows, then calls SetUI, builds the model key from type
        /// and level, and places the model in the 3D camera. moveTo is forwarded to ShowArtifact: 2
        /// from the left arrow, 1 otherwise.
        /// </summary>
        private void UpdateArtifact(int moveTo = 1)
        {
            this.HideArtifactInfo();
            AttributeController controller = this.Controller as AttributeController;
            int num;
            Vector3 point;
            Quaternion rotate;
            int browsedVsOwned = 0;
            bool isComplete = false;
            bool show;
            int maxId;
            string artifactStr;
            // num is the browsed id, and maxId is the highest id the user owns. browsedVsOwned is
            // 1 when the browsed id is below the owned maximum and 2 when it is above, and 2 greys
            // out the rank display. isComplete means the browsed id is the one already in use.
            switch (this._type)
            {
                case ArtifactType.eternal:
                    //永恒
                    num = this.currentEternal;
                    artifactStr = "wing_rank";
                    if (num == this._data.user.eternalCurrent)
                    {
                        isComplete = true;
                    }
                    // Each family has its own model rotation: 270° about x for eternal, 230° about
                    // y for mount and none for the default branch.
                    rotate = Quaternion.AngleAxis(270, Vector3.right);
                    show = controller.ValidateShowEternal();
                    maxId = this._data.user.eternal;
                    if (num < this._data.user.eternal)
                    {
                        browsedVsOwned = 1;
                    }
                    else if (num > this._data.user.eternal)
                    {
                        browsedVsOwned = 2;
                    }
                    break;

                case ArtifactType.mount:
                    //坐骑
                    num = this.currentMount;
                    rotate = Quaternion.AngleAxis(230, Vector3.up);
                    artifactStr = "horse_rank";
                    if (num == this._data.user.mountCurrent)
                    {
                        isComplete = true;
                    }
                    show = controller.ValidateShowMount();
                    maxId = this._data.user.mount;
                    if (num < this._data.user.mount)
                    {
                        browsedVsOwned = 1;
                    }
                    else if (num > this._data.user.mount)
                    {
                        browsedVsOwned = 2;
                    }
                    break;

                // The default branch covers likewise and any other type value, using the
                // weapon-rank key and likewise fields.
                default:
                    //自身武器
                    num = this.currentLikewise;
                    rotate = Quaternion.identity;
                    artifactStr = "weapon_rank";
                    if (num == this._data.user.likewiseCurrent)
                    {
                        isComplete = true;
                    }
                    show = controller.ValidateShowLikewise();
                    maxId = this._data.user.likewise;
                    if (num < this._data.user.likewise)
                    {
                        browsedVsOwned = 1;
                    }
                    else if (num > this._data.user.likewise)
                    {
                        browsedVsOwned = 2;
                    }
                    break;
            }
            Debug.Log("当前三神ID" + num);
            ArtifactVO curArtifact = Singleton<StaticHttpData>.Instance.GetArtifact(num);
            Material mat = Resources.Load<Material>("Materials/Grey Material");
            // Listeners are cleared before one is conditionally added back, so at most the
            // currently browsed id is bound.
            Btn_ChangeAtrifact.onClick.RemoveAllListeners();
            // The change button has three states. The id in use shows the "overchange" text greyed
            // without a listener. An id above the owned maximum is greyed without a listener.
            // Anything else is active and requests a change to curArtifact.sid. Example: owned
            // maximum 1005 while browsing 1007 gives the greyed state.
            if (isComplete)
            {
                Btn_ChangeAtrifact.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "overchange");
                Btn_ChangeAtrifact.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
                Btn_ChangeAtrifact.GetComponent<Image>().material = mat;
            }
            else if (curArtifact.sid > maxId)
            {
                // The button text key is "change_" plus the enum's integer value, so each artifact
                // type has its own label.
                string info = "change_" + (int)this._type;
                Btn_ChangeAtrifact.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", info);
                Btn_ChangeAtrifact.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
                Btn_ChangeAtrifact.GetComponent<Image>().material = mat;
            }
            else
            {
                string info = "change_" + (int)this._type;
                Btn_ChangeAtrifact.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", info);
                Btn_ChangeAtrifact.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
                Btn_ChangeAtrifact.GetComponent<Image>().material = null;
                Btn_ChangeAtrifact.onClick.AddListener(() => RequestChangeArtifact(this._type, curArtifact.sid));
            }
            //显示神器等级名称
            string name = "name_" + curArtifact.sid;
            // The name key is "name_" plus the artifact's sid, looked up in the button text group.
            Img_ArtifactName.text = Singleton<LanguageSystem>.Instance.getText("button", name);
            UVI_ArtifactAdvanceLevel.SetCur(curArtifact.level);
            CheckLRBtn();
            // A browsed id above the owned one greys the level image. Lower or equal ids display
            // normally.
            if (browsedVsOwned == 2)
            {
                UVI_ArtifactAdvanceLevel.GetComponent<RawImage>().material = mat;
            }
            else
            {
                UVI_ArtifactAdvanceLevel.GetComponent<RawImage>().material = null;
            }
            this.SetUI();
            // The level is appended to the family key, for example "horse_rank" with level 3
            // becomes "horse_rank3". The key picks a camera point below and is passed to
            // ShowArtifact.
            artifactStr += curArtifact.level;

            // One camera point per family and level. Keys not listed, including levels above 10,
            // use the default point shared with weapon_rank1.
            switch (artifactStr)
            {
                case "weapon_rank1"://战神lv1
                default:
                    point = new Vector3(0, -0.76f, 7f);
                    break;
                case "weapon_rank2":
                    point = new Vector3(0, -0.88f, 8f);
                    break;
                case "weapon_rank3":
                    point = new Vector3(0, -1, 9.6f);
                    break;
                case "weapon_rank4":
                    point = new Vector3(0, -1.14f, 11.4f);
                    break;
                case "weapon_rank5":
                    point = new Vector3(0, -1.3f, 12.8f);
                    break;
                case "weapon_rank6":
                    point = new Vector3(0, -1.3f, 14.4f);
                    break;
                case "weapon_rank7":
                    point = new Vector3(0, -1.56f, 15.6f);
                    break;
                case "weapon_rank8":
                    point = new Vector3(0, -1.6f, 17.2f);
                    break;
                case "weapon_rank9":
                    point = new Vector3(0, -1.8f, 19f);
                    break;
                case "weapon_rank10":
                    point = new Vector3(0, -2f, 20f);//战神lv10
                    break;
                case "wing_rank1"://永恒lv1
                    point = new Vector3(0, -0.2f, 15f);
                    break;
                case "wing_rank2":
                    point = new Vector3(0, 0f, 18f);
                    break;
                case "wing_rank3":
                    point = new Vector3(0, -0.2f, 15f);
                    break;
                case "wing_rank4":
                    point = new Vector3(0, 0f, 24f);
                    break;
                case "wing_rank5":
                    point = new Vector3(0, 0f, 23f);
                    break;
                case "wing_rank6":
                    point = new Vector3(0, 0f, 21f);
                    break;
                case "wing_rank7":
                    point = new Vector3(0, 0f, 20f);
                    break;
                case "wing_rank8":
                    point = new Vector3(0, 0f, 21f);
                    break;
                case "wing_rank9":
                    point = new Vector3(0, 0f, 24f);
                    break;
                case "wing_rank10":
                    point = new Vector3(0, 0f, 24f);//永恒lv10
                    break;
                case "horse_rank1"://金纹烈焰豹lv1
                    point = new Vector3(0, -1.54f, 10.7f);
                    break;
                case "horse_rank2":
                    point = new Vector3(0, -1.88f, 13.2f);
                    break;
                case "horse_rank3":
                    point = new Vector3(0, -1.48f, 10.7f);
                    break;
                case "horse_rank4":
                    point = new Vector3(0, -2.3f, 10.46f);
                    break;
                case "horse_rank5":
                    point = new Vector3(0, -1.9f, 13.97f);
                    break;
                case "horse_rank6":
                    point = new Vector3(0, -1.4f, 14f);
                    break;
                case "horse_rank7":
                    point = new Vector3(0, -1.7f, 12);
                    break;
                case "horse_rank8":
                    point = new Vector3(0, -2, 10.6f);
                    break;
                case "horse_rank9":
                    point = new Vector3(0, -2.42f, 13.8f);
                    break;
                case "horse_rank10":
                    point = new Vector3(0, -1.6f, 13.8f);//金纹烈焰豹lv10
                    break;
            }

            // The model key, point, rotation and direction are passed to the shared camera with
            // this view as owner.
            this._ui3dCamera.ShowArtifact(artifactStr, point, rotate, this, moveTo);
            this.OnRefreshOfSeverData();
        }

        /// <summary>
        /// Posts the type name (enum ToString) and the id. The callback stores the id as current
        /// for eternal, likewise or mount, confirms, and redraws with move direction 1. Other types
        /// leave the snapshot unchanged but still confirm and redraw.
        /// </summary>
        public void RequestChangeArtifact(ArtifactType type, int currentid)
        {
            WWWForm args = new WWWForm();
            args.AddField("type", type.ToString());
            args.AddField("value", currentid);
            HTTP.JsonAct(UrlConfig.ChangeArtifact, args, delegate(GameResponse ret)
            {
                Debug.Log(type.ToString() + currentid);
                switch (type)
                {
                    case ArtifactType.eternal:
                        this._data.user.eternalCurrent = currentid;
                        break;

                    case ArtifactType.likewise:
                        this._data.user.likewiseCurrent = currentid;
                        break;

                    case ArtifactType.mount:
                        this._data.user.mountCurrent = currentid;
                        break;
                }
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("attribute", "change succ"), null, null);
                this.UpdateArtifact(1);
            }, true);
        }

        /// <summary>
        /// Configures the buttons and power for the artifact in use, not the browsed one. The id
        /// comes from the local UserModel's Likewise, Mount or Eternal. It binds the detail popup,
        /// the skill icon and tip, and the advance button, and updates power. The other-user mode
        /// check at the end hides the change and advance buttons.
        /// </summary>
        private void SetUI()
        {
            AttributeController controller = this.Controller as AttributeController;
            int eternalCurrent;
            bool isShow;
            int num2 = 0;
            switch (this._type)
            {
                case ArtifactType.eternal:
                    eternalCurrent = Singleton<UserModel>.Instance.Eternal;
                    isShow = controller.ValidateShowEternal();
                    if (eternalCurrent < this._data.user.eternal)
                    {
                        num2 = 1;
                    }
                    else if (eternalCurrent > this._data.user.eternal)
                    {
                        num2 = 2;
                    }
                    break;

                case ArtifactType.mount:
                    eternalCurrent = Singleton<UserModel>.Instance.Mount;
                    isShow = controller.ValidateShowMount();
                    if (eternalCurrent < this._data.user.mount)
                    {
                        num2 = 1;
                    }
                    else if (eternalCurrent > this._data.user.mount)
                    {
                        num2 = 2;
                    }
                    break;

                default:
                    eternalCurrent = Singleton<UserModel>.Instance.Likewise;
                    isShow = controller.ValidateShowLikewise();
                    if (eternalCurrent < this._data.user.likewise)
                    {
                        num2 = 1;
                    }
                    else if (eternalCurrent > this._data.user.likewise)
                    {
                        num2 = 2;
                    }
                    break;
            }
            // Every button bound below captures this artifact, so detail, skill and power reflect
            // the owned item even while the arrows browse other ids.
            ArtifactVO userArtifact = Singleton<StaticHttpData>.Instance.GetArtifact(eternalCurrent);
            Material material = Resources.Load<Material>("Materials/Grey Material");
            this.Btn_ShowArtiAttr.onClick.RemoveAllListeners();
            this.Btn_ShowArtiAttr.onClick.AddListener(() => ShowArtifactInfo(userArtifact));

            Debug.Log("skills"+userArtifact.skill_id);
            SkillVO userSkillVO = Singleton<StaticHttpData>.Instance.GetSkill(userArtifact.skill_id);
            this.SkillImg.overrideSprite = ResourcesUtil.LoadSprite("icon/Skills/" + userSkillVO.GetIcon);
            this.SkillBtn.onClick.RemoveAllListeners();
            this.SkillBtn.onClick.AddListener(() => ClickSkill(userArtifact.skill_id));

            this.Btn_Advance.onClick.RemoveAllListeners();
            // && binds tighter than ||, so each type is checked against its own next_id. A next_id
            // of 0 greys the advance button and binds no listener.
            if(_type==ArtifactType.likewise && Singleton<StaticHttpData>.Instance.GetArtifact(Singleton<UserModel>.Instance.Likewise).next_id==0 || _type == ArtifactType.mount && Singleton<StaticHttpData>.Instance.GetArtifact(Singleton<UserModel>.Instance.Mount).next_id == 0
                || _type == ArtifactType.eternal && Singleton<StaticHttpData>.Instance.GetArtifact(Singleton<UserModel>.Instance.Eternal).next_id == 0)
            {

                string info = "advance_" + (int)this._type;
                Btn_Advance.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", info);
                Btn_Advance.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
                Btn_Advance.GetComponent<Image>().material = material;
            }
            else
            {
                Btn_Advance.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
                Btn_Advance.GetComponent<Image>().material = null;
                Btn_Advance.onClick.AddListener(AttributeController.Instance.ShowArtifactAdvance);
                this.Btn_Advance.gameObject.SetActive(true);
                string info = "advance_" + (int)this._type;
                Btn_Advance.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", info);
                // The notice badge follows the controller's ValidateShow result for the type.
                Btn_Advance.GetComponent<ShowTipsIconItem>().Notice(isShow);
            }
            // Trace: cached 0 and artifact power 800. SetArtifactPower flashes +800 and caches
            // 800, so the following SetValue gets false as its second argument.
            if (_typeNum[(int)this._type] != userArtifact.MilitaryPower)
            {
                SetArtifactPower(userArtifact);
            }
            this.Isv_power.SetValue((long) userArtifact.MilitaryPower, !(_typeNum[(int) this._type] == userArtifact.MilitaryPower), ImgStrView.PivotType.Middle);
            if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                this.Btn_ChangeAtrifact.gameObject.SetActive(false);
                this.Btn_Advance.gameObject.SetActive(false);
            }
            else
            {
                this.Btn_ChangeAtrifact.gameObject.SetActive(true);
                this.Btn_Advance.gameObject.SetActive(true);
            }

        }

        /// <summary>
        /// Builds a rich-text tip: colored name, level, description and, when next_id resolves to a
        /// skill, the next level's description. It is shown in a 500-wide tips dialog.
        /// </summary>
        private void ClickSkill(int skillid)
        {
            SkillVO vo = Singleton<StaticHttpData>.Instance.GetSkill(skillid);
            SkillVO nextSkillVO = Singleton<StaticHttpData>.Instance.GetSkill(vo.next_id);
            string msg = string.Empty;
            msg = msg + string.Format("<color=#E30BFD>{0}</color>", vo.GetName);
            msg += "  <color=#57F10B> " + vo.level + "级</color>\n";
            msg += Singleton<LanguageSystem>.Instance.getText("AttributeView", "jnsm") + vo.GetDesc;
            if (nextSkillVO != null)
            {
                msg += Singleton<LanguageSystem>.Instance.getText("AttributeView", "xjxg") + nextSkillVO.GetDesc;
            }
            DialogSystem.Instance.ShowTipsDialog(msg, 500, null);
        }

        /// <summary>
        /// The cursor modulo 1000 gives the tier within a family. Left is hidden below 2 and right
        /// above 9, so tiers 1 to 10 can be browsed. Example: 1001 hides left and 1010 hides right.
        /// Types without a case keep 0 and hide left. Listeners are replaced, not stacked.
        /// </summary>
        private void CheckLRBtn()
        {
            int curArifactLevel = 0;
            switch (this._type)
            {
                case ArtifactType.eternal:
                    curArifactLevel = this.currentEternal;
                    break;

                case ArtifactType.mount:
                    curArifactLevel = this.currentMount;
                    break;

                case ArtifactType.likewise:
                    curArifactLevel = this.currentLikewise;
                    break;
            }
            curArifactLevel %= 1000;
            if (curArifactLevel < 2)
            {
                this.ArtifactLeftBtn.gameObject.SetActive(false);
            }
            else
            {
                this.ArtifactLeftBtn.gameObject.SetActive(true);
            }
            if (curArifactLevel > 9)
            {
                this.ArtifactRightBtn.gameObject.SetActive(false);
            }
            else
            {
                this.ArtifactRightBtn.gameObject.SetActive(true);
            }
            this.ArtifactLeftBtn.onClick.RemoveAllListeners();
            this.ArtifactLeftBtn.onClick.AddListener(new UnityAction(this.ArtifactLeftBtnClick));
            this.ArtifactRightBtn.onClick.RemoveAllListeners();
            this.ArtifactRightBtn.onClick.AddListener(new UnityAction(this.ArtifactRightBtnClick));
        }

        /// <summary>
        /// Steps the browsed cursor of the current type down by one and redraws with move direction
        /// 2.
        /// </summary>
        private void ArtifactLeftBtnClick()
        {
            switch (this._type)
            {
                case ArtifactType.eternal:
                    this.currentEternal--;
                    break;

                case ArtifactType.mount:
                    this.currentMount--;
                    break;

                case ArtifactType.likewise:
                    this.currentLikewise--;
                    break;
            }
            this.UpdateArtifact(2);
        }

        /// <summary>
        /// Steps the browsed cursor up by one and redraws with move direction 1.
        /// </summary>
        private void ArtifactRightBtnClick()
        {
            switch (this._type)
            {
                case ArtifactType.eternal:
                    this.currentEternal++;
                    break;

                case ArtifactType.mount:
                    this.currentMount++;
                    break;

                case ArtifactType.likewise:
                    this.currentLikewise++;
                    break;
            }
            this.UpdateArtifact(1);
        }

        /// <summary>
        /// Flashes the artifact power delta and stores the new baseline. delayTime counts pending
        /// hide timers, so the popup hides only when the last one fires. Example: two changes half
        /// a second apart raise it to 2, the first timer drops it to 1 and keeps the popup, and the
        /// second drops it to 0 and hides it.
        /// </summary>
        private void SetArtifactPower(ArtifactVO curArtifact)
        {
            int num = _typeNum[(int)this._type];
            int powerChange = curArtifact.MilitaryPower - num;
            this.Isv_power.SetValue(curArtifact.MilitaryPower, (powerChange != 0), ImgStrView.PivotType.Middle);
            if (powerChange != 0)
            {
                this._typeNum[(int)this._type] = curArtifact.MilitaryPower;
                this.delayTime++;
                this.PlusNumGO.gameObject.SetActive(true);
                if (powerChange > 0)
                {
                    this.PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(true);
                    this.PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(false);
                }
                else if (powerChange < 0)
                {
                    this.PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(false);
                    this.PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(true);
                }
                this.Isv_addPower.SetValue(Math.Abs(powerChange));
                M6Main.Instance.DelayExecute(1f, delegate
                {
                    this.delayTime--;
                    if (this.delayTime < 1)
                    {
                        this.PlusNumGO.gameObject.SetActive(false);
                    }
                });
            }
        }

        /// <summary>
        /// Asks the camera to remove the artifact model owned by this view, if a camera was found.
        /// </summary>
        private void DestoryArtifact()
        {
            if (this._ui3dCamera)
            {
                this._ui3dCamera.DestoryArtifact(this);
            }
        }

        /// <summary>
        /// Displays one god head. A new list is sorted into _godheadList and the page index reset.
        /// The item column is rebuilt with the shown head marked by ini_id, and each item re-enters
        /// here with a null list so the current list is kept. The model is then placed with the
        /// config's angle and scale, and InitGodHeadView fills the page.
        /// </summary>
        public void ShowGodHead(GodHeadVO godHeadInfo, GodHeadVO[] godheadList = null, int moveTo = 1)
        {
            if (godHeadInfo == null)
            {
                MLogger.LogError("ShowGodHead Is Null");
            }

            // A null list reuses _godheadList and requires that a head has been shown before.
            if (godheadList == null)
            {
                if (this._godHeadInfo == null)
                {
                    MLogger.LogError("godHeadList Is Null");
                    return;
                }
            }
            else
            {
                _godheadList = godheadList.ToList();
            }

            if (godheadList != null)
            {
                GodHeadViewPageIndex = 0;
                this._godheadList = SortGodHead(godheadList);
            }

            // Old list items are destroyed before the new ones are created, so repeated calls do
            // not accumulate entries.
            DisplayUtils.DestoryAllChildren(List.transform);

            foreach (var vo in _godheadList)
            {
                GameObject item = DisplayUtils.CreateUiToParent("GUI/WeaponList/WeaponItem", List.transform);
                if (vo.godHood.ini_id == godHeadInfo.godHood.ini_id)
                {
                    item.GetComponent<WeaponItem>().SetGodHead(godHeadInfo, () => {
                        ShowGodHead(godHeadInfo,null, 1);
                    });
                    item.gameObject.transform.Find("WeaponBack/choose").gameObject.SetActive(true);
                }
                else
                {
                    item.GetComponent<WeaponItem>().SetGodHead(vo, () => {
                        ShowGodHead(vo, null, 1);
                    });
                    item.gameObject.transform.Find("WeaponBack/choose").gameObject.SetActive(false);
                }
            }

            Debug.Log("ShowGodHead vo.id="+ godHeadInfo.godHood.ini_id);
            this.Tran_GodHead.gameObject.SetActive(true);
            // The position is fixed for every god head. The 180° rotation and scale 1 are defaults
            // that the config values replace.
            Vector3 point = new Vector3(0, -2, 12.3f);
            Quaternion rotate = Quaternion.AngleAxis(180, Vector3.up);
            double scale = 1;
            GodHeadConfVO godHeadConf = Singleton<StaticHttpData>.Instance.GetGodHeadByIniId(godHeadInfo.godHood.ini_id);
            rotate = Quaternion.AngleAxis(godHeadConf.angle, Vector3.up);
            scale = godHeadConf.scale;
            this.HideGodInfo();
            GodHeadStar godHeadStar = Singleton<StaticHttpData>.Instance.GetGodHeadStarByIniId(godHeadInfo.godHood.ini_id, 1, 1);
            this._ui3dCamera.ShowGodhead(godHeadConf.model, point, rotate, scale, this, moveTo);
            this.InitGodHeadView(godHeadInfo);
        }

        /// <summary>
        /// Orders heads for display. Unlocked heads (deblockct &gt; 0) come first, by Power
        /// descending. Locked heads follow, by godHood.id ascending. If
        /// GodHeadController.fightGodHead has a positive ini_id found in the list, it is moved to
        /// the front with the rest in sorted order. Example: A(unlocked, 500), B(unlocked, 900),
        /// C(locked, id 3), D(locked, id 1) give B, A, D, C, and with A as fight head they give A,
        /// B, D, C.
        /// </summary>
        private List<GodHeadVO> SortGodHead(GodHeadVO[] godheadList)
        {
            //排序
            List<GodHeadVO> ret1 = godheadList.ToList();
            ret1.Sort(delegate (GodHeadVO vo1, GodHeadVO vo2)
            {
                if (vo1.godHood.deblockct > 0 && vo2.godHood.deblockct == 0)
                {
                    return -1;
                }
                if (vo2.godHood.deblockct > 0 && vo1.godHood.deblockct == 0)
                {
                    return 1;
                }
                if (vo1.godHood.deblockct > 0 && vo2.godHood.deblockct > 0 && (vo1.Power > vo2.Power))
                {
                    return -1;
                }
                if (vo1.godHood.deblockct > 0 && vo2.godHood.deblockct > 0 && (vo1.Power < vo2.Power))
                {
                    return 1;
                }
                if (vo1.godHood.deblockct == 0 && vo2.godHood.deblockct == 0 && (vo1.godHood.id < vo2.godHood.id))
                {
                    return -1;
                }
                if (vo1.godHood.deblockct == 0 && vo2.godHood.deblockct == 0 && (vo1.godHood.id > vo2.godHood.id))
                {
                    return 1;
                }
                return 0;
            });
            List<GodHeadVO> ret = new List<GodHeadVO>();
            foreach(GodHeadVO vo in ret1)
            {
               
                if(GodHeadController.Instance.fightGodHead != null && GodHeadController.Instance.fightGodHead.godHood.ini_id > 0 && vo.godHood.ini_id == GodHeadController.Instance.fightGodHead.godHood.ini_id)
                {
                    ret.Add(vo);
                    foreach (GodHeadVO vos in ret1)
                    {
                        if(vos.godHood.ini_id != GodHeadController.Instance.fightGodHead.godHood.ini_id)
                        {
                            ret.Add(vos);
                        }
                    }
                }
            }
            if (ret != null && ret.Count > 0)
            {
                return ret;
            }
                return ret1;
        }

        /// <summary>
        /// Hiding the god-head page also re-shows the power bar, which the unlock panel hides.
        /// </summary>
        private void HideGodHead()
        {
            this.Tran_GodHead.gameObject.SetActive(false);
            this.ShowPowerView();
        }

        /// <summary>
        /// Hides both the power bar and Bottom. ShowPowerView re-enables only the power bar.
        /// </summary>
        private void HidePowerView()
        {
            this.transform.Find("Pwoer").gameObject.SetActive(false);
            this.transform.Find("Bottom").gameObject.SetActive(false);
        }

        private void ShowPowerView()
        {
            this.transform.Find("Pwoer").gameObject.SetActive(true);
        }

        /// <summary>
        /// Wraps around: stepping left from index 0 in a list of 4 goes to 3. The head is shown
        /// with move direction 2 while the list is kept.
        /// </summary>
        private void GodHeadLeftBtnClick()
        {
            GodHeadViewPageIndex--;
            if (GodHeadViewPageIndex < 0)
            {
                GodHeadViewPageIndex = _godheadList.Count - 1;
            }
            ShowGodHead(this._godheadList[GodHeadViewPageIndex], null, 2);
        }

        /// <summary>
        /// Wraps from the last index back to 0 and shows with move direction 1.
        /// </summary>
        private void GodHeadRightBtnClick()
        {
            GodHeadViewPageIndex++;
            if (GodHeadViewPageIndex > _godheadList.Count - 1)
            {
                GodHeadViewPageIndex = 0;
            }
            ShowGodHead(this._godheadList[GodHeadViewPageIndex], null, 1);
        }

        private GodHeadVO GetCurrentGodHead()
        {
            return this._godheadList[this.GodHeadViewPageIndex];
        }

        /// <summary>
        /// Replaces the first cached entry with the same ini_id by the updated head. A null or
        /// empty list, or no match, leaves the cache unchanged.
        /// </summary>
        public void UpdateGodHeadList(GodHeadVO updateGodHead)
        {
            if (this._godheadList != null && this._godheadList.Count > 0)
            {
                for (int i = 0; i < this._godheadList.Count; i++)
                {
                    if (this._godheadList[i].godHood.ini_id == updateGodHead.godHood.ini_id)
                    {
                        this._godheadList[i] = updateGodHead;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Makes this head current both here and in GodHeadController and reads its seal time. ttl
        /// 0 means locked: it shows the unlock panel, stars and level, and the material count, then
        /// returns. ttl above 1 shows the countdown banner and still continues to the use page, as
        /// does any other value.
        /// </summary>
        private void InitGodHeadView(GodHeadVO godHeadInfo)
        {
            GodHeadTipsGO.gameObject.SetActive(false);
            this._godHeadInfo = godHeadInfo;
            GodHeadController.Instance.GodHead = this._godHeadInfo;
            this._cdTime = _godHeadInfo.godHood.ttl;
            Text godName = CachedTransform.Find("Center/GodHead/AdvanceLevel/name").GetComponent<Text>();
            godName.text = GodHeadController.Instance.GetGodHeadTopName(_godHeadInfo.godHood.ini_id);
            if (this._cdTime > 1)
            {
                SetGodHeadCountDown();
            }
            else if (this._cdTime == 0)
            {
                this.SetUnlockPanel();
                this.SetStarAndLv();
                // Default requirement of 2, replaced by the level-0 unlock entry's num when a head
                // is present.
                int num = 2;
                if (this._godHeadInfo != null)
                {
                    GodHeadUP godHeadUp = Singleton<StaticHttpData>.Instance.GetGodHeadLvById(this._godHeadInfo.godHood.ini_id, 0);
                    num = godHeadUp.num;
                    ItemVO item = Singleton<StaticHttpData>.Instance.GetItem(godHeadUp.item_id);
                    Debug.Log("解封需要的东西ID是多少" + godHeadUp.item_id + item.name);
                    long itemNumById = Singleton<PackageModel>.Instance.GetItemNumById(godHeadUp.item_id);
                    this.transform.Find("Center/GodHead/UnlockGO/UnlockItem/Text").GetComponent<Text>().text = item.name;
                    this.transform.Find("Center/GodHead/UnlockGO/UnlockItem/Text").GetComponent<Text>().color = TreasureAwardDialog.QualityColor[item.quality];
                    // Shown as (owned/needed), for example (1/2) in red and (2/2) in green.
                    this.transform.Find("Center/GodHead/UnlockGO/UnlockInfo/materialText").GetComponent<Text>().text = string.Format("({0}/{1})", itemNumById, num);
                    if (itemNumById < num)
                    {
                        this.transform.Find("Center/GodHead/UnlockGO/UnlockInfo/materialText").GetComponent<Text>().color = Color.red;
                    }
                    else
                    {
                        this.transform.Find("Center/GodHead/UnlockGO/UnlockInfo/materialText").GetComponent<Text>().color = Color.green;
                    }
                }
                return;
            }

            // Caching the head's power before ShowUseGodHead makes SetGodHeadPower see no change,
            // so the first display shows no delta popup.
            _typeNum[(int)this._type] = GodHeadController.Instance.GodHead.Power;
            this.ShowPowerView();
            this.ShowUseGodHead();
        }

        /// <summary>
        /// Clears the evolution button's listeners. Only when all six god-head slots are filled
        /// does it bind GodHeadAdvance, with UpdateGodHead as callback, and set the button image.
        /// </summary>
        public void UpdateGodheadEvolutionBtn(GodHeadVO godHeadInfo)
        {
            bool allEquiped = CheckGodHeadEquipAll(godHeadInfo);
            this.transform.Find("Center/GodHead/UseGO/Evolution").GetComponent<Button>().onClick.RemoveAllListeners();
            if (allEquiped)
            {
                this.transform.Find("Center/GodHead/UseGO/Evolution").GetComponent<Button>().onClick.AddListener(
                    () => {
                        GodHeadController.Instance.GodHeadAdvance(UpdateGodHead);
                    }
                );
                this.transform.Find("Center/GodHead/UseGO/Evolution/Image").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite("I18N/ZH_CN/Godhead/zi_shengping");
            }
        }

        /// <summary>
        /// True only when all six god-head equipment slots are non-null.
        /// </summary>
        private bool CheckGodHeadEquipAll(GodHeadVO godHeadInfo)
        {
            bool result = false;
            if (godHeadInfo.equip.clothe != null && godHeadInfo.equip.helmet != null 
                && godHeadInfo.equip.necklace != null && godHeadInfo.equip.ring != null
                && godHeadInfo.equip.shoe != null && godHeadInfo.equip.weapon != null)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Locked-head panel. It hides the power bar and shows the unlock item for the head's
        /// current lv, with a fallback sprite when the icon is "0". The item is shown as available,
        /// framed by quality and clickable, when the owned count reaches the level-0 entry's num or
        /// when viewing another player. Otherwise the item and the unlock button are greyed.
        /// </summary>
        private void SetUnlockPanel()
        {
            this.HidePowerView();
            this.UnlockGO.gameObject.SetActive(true);
            this.UseGO.gameObject.SetActive(false);

            Debug.Log("_godHeadInfo.godHood.ini_id=" + _godHeadInfo.godHood.ini_id + ",_godHeadInfo.godHood.lv=" + _godHeadInfo.godHood.lv);
            GodHeadUP UpGodHead = Singleton<StaticHttpData>.Instance.GetGodHeadLvById(_godHeadInfo.godHood.ini_id, _godHeadInfo.godHood.lv);
            ItemVO item = Singleton<StaticHttpData>.Instance.GetItem(UpGodHead.item_id);
            
            if(item.icon== "0")
            {
                UnlockItemIcon.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                UnlockItemIcon.overrideSprite = ResourcesUtil.Load("icon/" + item.icon, typeof(Sprite)) as Sprite;
            }
            UnlockItemIcon.SetNativeSize();
            if (Singleton<PackageModel>.Instance.GetItemNumById(UpGodHead.item_id) >= Singleton<StaticHttpData>.Instance.GetGodHeadLvById(_godHeadInfo.godHood.ini_id, 0).num || MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                UnlockItemEffect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                if (UnlockItemEffect != null)
                {
                    UnlockItemEffect.DestoryEffect();
                }
                // Quality 1 to 4 picks a frame sprite, and 3 and 4 also start an animated sheet
                // effect. Other qualities keep the empty "icon/0" frame.
                switch (item.quality)
                {
                    case 1:
                        UnlockItemEffect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                        break;
                    case 2:
                        UnlockItemEffect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                        break;
                    case 3:
                        UnlockItemEffect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                        UnlockItemEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                        break;
                    case 4:
                        UnlockItemEffect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                        UnlockItemEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                        break;
                }
                if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
                {
                    UnlockButton.gameObject.SetActive(false);
                }
                else
                {
                    UnlockButton.gameObject.SetActive(true);
                    UnlockButton.GetComponent<Image>().material = null;
                    UnlockButton.transform.GetChild(0).GetComponent<MyText>().SetGrey(false);
                    UnlockButton.interactable = true;
                    UnlockButton.onClick.RemoveAllListeners();
                    UnlockButton.onClick.AddListener(this.UnlockGodHeadBtn);
                }
                UnlockItemIcon.material = null;
                UnlockItemEffect.GetComponent<Button>().onClick.RemoveAllListeners();
                UnlockItemEffect.GetComponent<Button>().onClick.AddListener(delegate {
                    if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
                    {
                        return;
                    }
                    DialogSystem.Instance.ShowItemTipsDialog(Singleton<PackageModel>.Instance.GetItemByItemId(UpGodHead.item_id), null, PropsController.PropsButton.NullBtn, null, 0);
                });
            }
            else
            {
                if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
                {
                    UnlockButton.gameObject.SetActive(false);
                }
                else
                {
                    UnlockButton.gameObject.SetActive(true);
                    UnlockButton.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                    UnlockButton.transform.GetChild(0).GetComponent<MyText>().SetGrey(true);
                    UnlockButton.interactable = false;
                }
                UnlockItemIcon.material = Resources.Load<Material>("Materials/Grey Material");
                UnlockItemEffect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                UnlockItemEffect.DestoryEffect();
                UnlockItemEffect.GetComponent<Button>().onClick.RemoveAllListeners();
            }

        }

        /// <summary>
        /// Sends the unlock for the displayed head. On success it parses the returned "godhead",
        /// stores its ttl, makes it current, restores the power bar, fills the snapshot's god head
        /// if that was empty, and switches to the use page.
        /// </summary>
        private void UnlockGodHeadBtn()
        {
            Debug.Log("UnlockGodHeadBtn 1");
            AttributeController.Instance.UnlockGodHead(_godHeadInfo.godHood.ini_id, (data) =>
            {
                Debug.Log("UnlockGodHeadBtn 2");
                GodHeadVO godHeadVO = GodHeadController.Instance.ParseGodHead(data["godhead"]);
                _cdTime = godHeadVO.godHood.ttl;
                GodHeadController.Instance.GodHead = godHeadVO;
                AttributeController.Instance.View.ShowPowerView();
                if (_data.godHoodInfo== null)
                {
                    _data.godHoodInfo = godHeadVO;
                }
                this.ShowUseGodHead();
            });
        }

        /// <summary>
        /// UpdateGodHead runs before the use page is activated, so the page appears already filled.
        /// Another player's view hides the unlock, star-up and equip buttons.
        /// </summary>
        private void ShowUseGodHead()
        {
            this.UpdateGodHead();
            this.UseGO.SetActive(true);
            this.UnlockGO.SetActive(false);
            if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                this.UnlockButton.gameObject.SetActive(false);
                this.StarLevelUpButton.gameObject.SetActive(false);
                this.GodheadEquipBtn.gameObject.SetActive(false);
            }
            else
            {

                this.UnlockButton.gameObject.SetActive(true);
                this.StarLevelUpButton.gameObject.SetActive(true);
                this.GodheadEquipBtn.gameObject.SetActive(true);

                this.StarLevelUpButton.onClick.RemoveAllListeners();
                this.StarLevelUpButton.onClick.AddListener(()=>AttributeController.Instance.ShowGodHeadAdvance(_godHeadInfo));
            }
        }

        /// <summary>
        /// While at least one second of seal remains, the server time elapsed since the last redraw
        /// is subtracted each frame. SetGodHeadCountDown then stores the new reference time, so
        /// each elapsed span is subtracted once.
        /// </summary>
        private void Update()
        {
            if (this._cdTime >= 1)
            {
                if (TimeManager.NowServer - this._serverTime > 0L)
                {
                    this._cdTime -= (int)(TimeManager.NowServer - this._serverTime);
                    SetGodHeadCountDown();
                }
            }
        }

        /// <summary>
        /// With time remaining, a head above lv 1 cancels the countdown and hides the banner. A
        /// head at lv 1 or below refreshes the banner.
        /// </summary>
        private void SetCountDown()
        {
            if (_cdTime > 0)
            {
                if (_godHeadInfo.godHood.lv > 1)
                {
                    this._cdTime = 0;
                    GodHeadTipsGO.gameObject.SetActive(false);
                }
                else
                {
                    SetGodHeadCountDown();
                }
            }
        }

        /// <summary>
        /// Shows the remaining seal time with days folded into hours. Example: 90061 seconds is 1
        /// day, 1 hour, 1 minute and 1 second, shown as 25, 01, 01. At under one second the
        /// god-head page is reopened through AttributeController.
        /// </summary>
        private void SetGodHeadCountDown()
        {
            GodHeadTipsGO.gameObject.SetActive(true);
            TimeSpan span = new TimeSpan(0, 0, this._cdTime);
            this._serverTime = TimeManager.NowServer;
            GodHeadTipsText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("attribute", "godhead seal", new object[] { (span.Days * 24 + span.Hours).ToString("D2"), span.Minutes.ToString("D2"), span.Seconds.ToString("D2") });
            if (_cdTime < 1)
            {
                AttributeController.Instance.Show(ArtifactType.godhead);
            }
        }

        /// <summary>
        /// Redraws the use page from GodHeadController.GodHead. Above lv 1, _cdTime becomes -1,
        /// which stops Update and SetCountDown. It then draws power, stars, countdown, six slots,
        /// the evolution button, the name, the equip/rest toggle and the detail button.
        /// </summary>
        public void UpdateGodHead()
        {
            this._godHeadInfo = GodHeadController.Instance.GodHead;
            if (_godHeadInfo.godHood.lv > 1)
            {
                this._cdTime = -1;
            }
            SetGodHeadPower();
            SetStarAndLv();
            SetCountDown();
            if (this._godHeadInfo != null && this._godHeadInfo.equip != null)
            {
                SetGodHeadEquip(GodhHead_weapon, this._godHeadInfo.equip.weapon);
                SetGodHeadEquip(GodHead_clothe, this._godHeadInfo.equip.clothe);
                SetGodHeadEquip(GodHead_shoe, this._godHeadInfo.equip.shoe);
                SetGodHeadEquip(Godhead_ring, this._godHeadInfo.equip.ring);
                SetGodHeadEquip(Godhead_necklace, this._godHeadInfo.equip.necklace);
                SetGodHeadEquip(Godhead_helmet, this._godHeadInfo.equip.helmet);
                UpdateGodheadEvolutionBtn(this._godHeadInfo);
                Text godName = CachedTransform.Find("Center/GodHead/AdvanceLevel/name").GetComponent<Text>();
                godName.text = GodHeadController.Instance.GetGodHeadTopName(this._godHeadInfo.godHood.ini_id);
                // The equip button is chosen by comparing ini_id with
                // GodHeadController.fightGodHead. The fight head gets the rest action, and other
                // heads get the equip action. Both call SwithGodHead, and the callbacks set
                // fightGodHead and _data.godHoodInfo (null on rest, the head on equip) and relabel
                // the button.
                if (GodHeadController.Instance.fightGodHead != null && _godHeadInfo.godHood.ini_id == GodHeadController.Instance.fightGodHead.godHood.ini_id)
                {
                    GodHeadController.Instance.fightGodHead = _godHeadInfo;//**********装备神格更新数据

                    GodheadEquipBtn.interactable = true;
                    GodheadEquipBtn.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-xiuxi");
                    GodheadEquipBtn.onClick.RemoveAllListeners();
                    GodheadEquipBtn.onClick.AddListener(delegate
                    {
                        AttributeController.Instance.SwithGodHead(_godHeadInfo.godHood.ini_id, () =>
                        {
                            UpdateGodHead();
                            DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("attribute", "RestGodHead"), null, null);
                            _data.godHoodInfo = null;//***********卸载神格替换成普通模型
                            GodHeadController.Instance.fightGodHead = null;//***********卸载神格替换成普通模型
                            GodheadEquipBtn.interactable = true;
                            GodheadEquipBtn.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-chuxian-blue");
                        });
                    });
                }
                else
                {
                    GodheadEquipBtn.interactable = true;
                    GodheadEquipBtn.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-chuxian-blue");
                    GodheadEquipBtn.onClick.RemoveAllListeners();
                    GodheadEquipBtn.onClick.AddListener(delegate
                    {
                        AttributeController.Instance.SwithGodHead(_godHeadInfo.godHood.ini_id, () =>
                        {
                            UpdateGodHead();
                            DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("attribute", "equipGodHead"), null, null);
                            _data.godHoodInfo = _godHeadInfo;//***********替换成神格模型
                            GodHeadController.Instance.fightGodHead = _godHeadInfo;//***********替换成神格模型
                            GodheadEquipBtn.interactable = true;
                            GodheadEquipBtn.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-xiuxi");
                        });
                    });
                }
                // The detail button is rebound on every redraw, so it opens the god info popup
                // without listeners piling up.
                Button detailAttribute = CachedTransform.Find("Center/GodHead/UseGO/attrBtn").GetComponent<Button>();
                detailAttribute.onClick.RemoveAllListeners();
                detailAttribute.onClick.AddListener(() => ShowGodInfo());
            }
        }

        /// <summary>
        /// The slot object's name picks the god-head item subtype: weapon 1, ring 2, necklace 3,
        /// helmet 4, clothe 5, shoe 6. The candidates are stored in the matching static list. An
        /// empty slot with candidates gets an add icon that opens the picker, an empty slot without
        /// candidates is hidden, and a filled slot opens tips with change and unload.
        /// </summary>
        private void SetGodHeadEquip(ItemIconView itemPart, PackageInfoVO showItem)
        {
            int SkillPos = 0;
            List<PackageInfoVO> ItemList = new List<PackageInfoVO>();
            _itemPart = itemPart;
            switch (itemPart.name)
            {
                case "weapon":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 1);
                    weaponList = ItemList;
                    break;
                case "clothe":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 5);
                    clotheList = ItemList;
                    break;
                case "shoe":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 6);
                    shoeList = ItemList;
                    break;
                case "helmet":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 4);
                    helmetList = ItemList;
                    break;
                case "ring":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 2);
                    ringList = ItemList;
                    break;
                case "necklace":
                    ItemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 3);
                    necklaceList = ItemList;
                    break;
            }
            if (showItem == null)//没有穿戴GodHeadEquip
            {
                if (ItemList.Count != 0)
                //有GodhHeadEquip未穿戴
                {
                    itemPart.InitAddIcon(delegate (object obj)
                    {
                        if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
                        {
                            return;
                        }
                        for (int i = 0; i < ItemList.Count; i++)
                        {
                            Debug.Log("这里会有多少个呢?" + ItemList[i]);
                        }
                        DialogSystem.Instance.ShowAttrWeaponList(ItemList.ToArray(), delegate (PackageInfoVO equip)
                        {
                            PackageInfoVO[] packageVOList = new PackageInfoVO[1];
                            packageVOList[0] = (equip);
                            // The chosen item is equipped on the head that is current when the
                            // picker closes, at position SkillPos.
                            AttributeController.Instance.EquipGodHead(packageVOList, SkillPos, _godHeadInfo.godHood.ini_id, true);
                        });
                    });
                }
                else
                //没有穿戴GodHeadEquip且没有未穿戴的GodhHeadEquip
                {
                    itemPart.hideGodHeadEquipIcon();
                }
            }
            else//已穿戴GodHeadEquip
            {
                itemPart.Init(showItem, delegate (PackageInfoVO equip, object obj)
                {
                    Debug.Log("itemList:" + ItemList.ToString() + " equip:" + equip + " _godHeadInfo.godHood.ini_id" + _godHeadInfo.godHood.ini_id);
                    if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
                    {
                        return;
                    }
                    int btn = 2;
                    bool[] disabled = new bool[] { true, true };
                    DialogSystem.Instance.ShowItemTipsDialog(showItem, click =>
                    {
                        switch (click.name)
                        {
                            case "change_Btn":
                                GodHeadEquipChange(itemPart.name, _godHeadInfo.godHood.ini_id);
                                break;
                            case "disboard_Btn":
                                AttributeController.Instance.UnloadEquipGodHead(itemPart.name, _godHeadInfo.godHood.ini_id);
                                break;
                        }
                    }, PropsController.PropsButton.GodHeadAttrUser, disabled, btn, null, false);
                });
            }
            // The N badge shows when the slot is empty and candidates exist, or when the first
            // candidate's Power exceeds the worn item's. Only ItemList[0] is compared, so the
            // order returned by GetItemsByType decides the result.
            if (ItemList != null && ItemList.Count > 0 && showItem == null)
            {
                Debug.Log("chuxianlebaxhuxianleba");
                itemPart._img_N.gameObject.SetActive(true);
            }
            else if (ItemList != null && ItemList.Count > 0 && showItem != null)
            {
                if (ItemList[0].EquipmentVO.Power > showItem.EquipmentVO.Power)
                {
                    itemPart._img_N.gameObject.SetActive(true);
                }
                else
                {
                    itemPart._img_N.gameObject.SetActive(false);
                }
            }
            else
            {
                itemPart._img_N.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Reached from a filled slot's change button. It maps the slot name to the same subtypes
        /// as SetGodHeadEquip, refreshes that static list, and equips the picked item on
        /// GodHeadController.GodHead at position 0.
        /// </summary>
        public void GodHeadEquipChange(string sPos, int ini_id)
        {
            Debug.Log(ini_id + " 点击了更换神格装备" + sPos);

            List<PackageInfoVO> godHeadEquipItems = new List<PackageInfoVO>();
            switch (sPos)
            {
                case "weapon":
                    godHeadEquipItems = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 1);
                    weaponList = godHeadEquipItems;
                    break;
                case "clothe":
                    godHeadEquipItems = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 5);
                    clotheList = godHeadEquipItems;
                    break;
                case "shoe":
                    godHeadEquipItems = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 6);
                    shoeList = godHeadEquipItems;
                    break;
                case "helmet":
                    godHeadEquipItems = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 4);
                    helmetList = godHeadEquipItems;
                    break;
                case "ring":
                    godHeadEquipItems = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 2);
                    ringList = godHeadEquipItems;
                    break;
                case "necklace":
                    godHeadEquipItems = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.GodHead, 3);
                    necklaceList = godHeadEquipItems;
                    break;
            }
            DialogSystem.Instance.ShowAttrWeaponList(godHeadEquipItems.ToArray(), delegate (PackageInfoVO equip)
            {
                PackageInfoVO[] oldPackageVOList = new PackageInfoVO[1];
                oldPackageVOList[0] = (equip);
                AttributeController.Instance.EquipGodHead(oldPackageVOList, 0, GodHeadController.Instance.GodHead.godHood.ini_id, true);
            });
        }

        /// <summary>
        /// Sets the level frame, then fills the first star-count children with the full star sprite
        /// and the rest up to 10 with the empty one. Example: star 3 fills children 0 to 2 and
        /// empties 3 to 9. GO_StarList needs ten children.
        /// </summary>
        private void SetStarAndLv()
        {
            this.UVI_GodHeadAdvanceLevel.SetCur(this._godHeadInfo.godHood.lv);
            for (int i = 0; i < this._godHeadInfo.godHood.star; i++)
            {
                this.GO_StarList.transform.GetChild(i).GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("icon/icon_star");
            }
            for (int i = this._godHeadInfo.godHood.star; i < 10; i++)
            {
                this.GO_StarList.transform.GetChild(i).GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("icon/icon_noStar");
            }
        }

        /// <summary>
        /// Same delta pattern as SetPower, without the uid check: the head's Power is compared with
        /// the _typeNum entry for the current type, and the baseline is updated on change.
        /// </summary>
        private void SetGodHeadPower()
        {
            int num = _typeNum[(int)this._type];
            int powerChange = this._godHeadInfo.Power - num;
            this.Isv_power.SetValue(this._godHeadInfo.Power, (powerChange != 0), ImgStrView.PivotType.Middle);
            if (powerChange != 0)
            {
                this._typeNum[(int)this._type] = this._godHeadInfo.Power;
                this.PlusNumGO.gameObject.SetActive(true);
                if (powerChange > 0)
                {
                    this.PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(true);
                    this.PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(false);
                }
                else if (powerChange < 0)
                {
                    this.PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(false);
                    this.PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(true);
                }
                this.Isv_addPower.SetValue(Math.Abs(powerChange));
                M6Main.Instance.DelayExecute(1f, delegate
                {
                    this.PlusNumGO.gameObject.SetActive(false);
                });
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// The ten equipment slot views. OnStart wires them to EquipClick and UpdateAttribte fills
        /// them from _data.equip.
        /// </summary>
        public AttrEquipItem helmet;
        public AttrEquipItem clothe;
        public AttrEquipItem pant;
        public AttrEquipItem shoe;
        public AttrEquipItem belt;
        public AttrEquipItem necklace;
        public AttrEquipItem ring1;
        public AttrEquipItem ring2;
        public AttrEquipItem jade;
        public AttrEquipItem weapon;
        /// <summary>
        /// The slot last clicked. OnEquipTipsClick and its change, unload and forge handlers act on
        /// it.
        /// </summary>
        private GameObject _currentClickGo;
        private UI3DCamera _ui3dCamera;
        public Button TitleButton;
        public Button AdditionQualityBtn;
        public Button AdditionForgeBtn;
        public Button BestAttributeBtn;
        public Button AllAttributeBtn;
        public Button ReincarnationBtn;
        private bool _showUserInfo;
        /// <summary>
        /// Tier counters filled by GetEquipAdd. They drive the addition icons, the light color and
        /// the role flag.
        /// </summary>
        private int _qualityPurple;
        private int _qualityGold;
        private int _forgeAdd7;
        private int _forgeAdd10;
        /// <summary>
        /// Cursor of the best-equipment walk, from 0 to 10.
        /// </summary>
        private int currentPartNum;
        /// <summary>
        /// Last displayed power per page, indexed by (int)ArtifactType. It holds five entries and
        /// is compared against by every delta popup.
        /// </summary>
        private int[] _typeNum = new int[5];
        public MyText Img_ArtifactName;
        public Button Btn_Advance;
        public Button Btn_ShowArtiAttr;
        public Button Btn_ChangeAtrifact;
        public UVImage UVI_ArtifactAdvanceLevel;
        public Button ArtifactLeftBtn;
        public Button ArtifactRightBtn;
        /// <summary>
        /// Browse cursors of the three artifact families. The arrows move them, and Show or
        /// ShowChild reset them to the ids in use.
        /// </summary>
        private int currentEternal;
        private int currentMount;
        private int currentLikewise;
        public Button SkillBtn;
        public Image SkillImg;
        /// <summary>
        /// Number of artifact delta-popup timers still pending.
        /// </summary>
        private int delayTime;
        /// <summary>
        /// The god head currently displayed. InitGodHeadView and UpdateGodHead set it, and the
        /// button callbacks read its ini_id.
        /// </summary>
        private GodHeadVO _godHeadInfo;
        /// <summary>
        /// Sorted god heads backing the item column and the left/right arrows.
        /// </summary>
        private List<GodHeadVO> _godheadList;
        public Image GodheadNameImg;
        public GameObject UnlockGO;
        public GameObject UseGO;
        public Image UnlockItemIcon;
        public UIUVEffectItem UnlockItemEffect;
        public Button UnlockButton;
        public Button StarLevelUpButton;
        public Button GodheadEquipBtn;
        public Button EvolutionButton;
        public GameObject GO_StarList;
        public UVImage UVI_GodHeadAdvanceLevel;
        public Button Godhead_LeftBtn;
        public Button Godhead_RightBtn;
        public ItemIconView GodHead_clothe;
        public ItemIconView GodHead_shoe;
        public ItemIconView GodhHead_weapon;
        public ItemIconView Godhead_helmet;
        public ItemIconView Godhead_ring;
        public ItemIconView Godhead_necklace;
        /// <summary>
        /// Parts in the order the best-equipment walk visits them; its length ends the walk.
        /// </summary>
        private EquipmentPart[] AllPartName = new EquipmentPart[]
{
    EquipmentPart.helmet,
    EquipmentPart.clothe,
    EquipmentPart.pant,
    EquipmentPart.shoe,
    EquipmentPart.belt,
    EquipmentPart.necklace,
    EquipmentPart.ring1,
    EquipmentPart.ring2,
    EquipmentPart.jade,
    EquipmentPart.weapon,
};
        public GameObject GodHeadTipsGO;
        public Text GodHeadTipsText;
        public GameObject List;
        /// <summary>
        /// Server time of the last countdown redraw. Update measures elapsed time from it.
        /// </summary>
        private long _serverTime;
        /// <summary>
        /// Remaining seal time in seconds. 0 sends InitGodHeadView to the unlock panel, and -1
        /// marks a head above lv 1 with no countdown.
        /// </summary>
        private int _cdTime;
        /// <summary>
        /// Static candidate lists, shared by every instance and overwritten each time
        /// SetGodHeadEquip or GodHeadEquipChange handles the matching slot.
        /// </summary>
        public static List<PackageInfoVO> weaponList;
        public static List<PackageInfoVO> clotheList;
        public static List<PackageInfoVO> shoeList;
        public static List<PackageInfoVO> helmetList;
        public static List<PackageInfoVO> ringList;
        public static List<PackageInfoVO> necklaceList;



        //战斗技能

        public RawImage backgroud;
        public GameObject skillview;
        public OtherMartialPanel partent;
        /// <summary>
        /// Ids of the viewed user's skills whose config type is 1, rebuilt by SetSkill.
        /// </summary>
        public List<int> skilla;

        //携带技能
        public GameObject BringSkillList;

        /// <summary>
        /// Slot index and skill id selected by default after SetSkill. The id is 0 when no skill
        /// qualifies.
        /// </summary>
        public int chooseBringSkill;
        public int chooseskillId;

        /// <summary>
        /// Hides the skill page's background and skill view.
        /// </summary>
        public void HideOthersSkills()
        {
            backgroud.gameObject.SetActive(false);
            skillview.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the skill page after hiding the power bar and Bottom, then fills the slots.
        /// </summary>
        public void ShowOthersSkills()
        {
            HidePowerView();
            this.backgroud.gameObject.SetActive(true);
            this.skillview.gameObject.SetActive(true);
            SetSkill();
        }

        /// <summary>
        /// Keeps the viewed user's skills whose config exists and has type 1, then fills the five
        /// slots found under BringSkillList by the names "0" to "4". Skills beyond the fifth are
        /// not shown, and unused slots get state 0 with null. Slot 0 is then selected through
        /// ClickSkill.
        /// </summary>
        public void SetSkill()
        {
            skilla = new List<int>();
            for (int i = 0; i < this._data.user.skills.Length; i++)
            {
                if (Singleton<StaticHttpData>.Instance.GetSkill(_data.user.skills[i]) != null)
                {
                    if (Singleton<StaticHttpData>.Instance.GetSkill(_data.user.skills[i]).type == 1)
                    {
                        skilla.Add(_data.user.skills[i]);
                    }
                }
            }
            List<SkillVO> skillList = skilla.Select((skillId => Singleton<StaticHttpData>.Instance.GetSkill(skillId))).Where(skill => skill != null).ToList();
            for (int i = 0; i < 5; i++)
            {
                GameObject go = BringSkillList.transform.Find(i.ToString()).gameObject;

                if (i < skillList.Count)
                {
                    go.GetComponent<MartialItem>().SetOtherMartialItem(partent, i, 1, skillList[i]);
                }
                else
                {
                    go.GetComponent<MartialItem>().SetOtherMartialItem(partent, i, 0, null);
                }

                if (i == 0)
                {
                    chooseBringSkill = i;
                    if (skillList.Count > 0)
                    {
                        chooseskillId = skillList[i].id;
                    }
                    else
                    {
                        chooseskillId = 0;
                    }
                    go.GetComponent<MartialItem>().ClickSkill(0, true);
                }
            }
        }

    }
}
