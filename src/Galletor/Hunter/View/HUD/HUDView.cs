/*
 * Drives the main heads-up display: it fills the player name, society, level, currency, portrait,
 * VIP and experience widgets from the shared UserModel. It also greys out three feature buttons
 * until the player's level reaches each module's unlock level. Awake localizes the button labels
 * once. OnShow redraws everything and subscribes updateUserInfo to userVOChanged, so later model
 * changes redraw the panel; OnHide removes that subscription. SetExpProgress remembers the last
 * maximum it saw in _maxExp, so it can tell a plain experience gain from a change of maximum and
 * animate the slider differently.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Galletor.Hunter.Framework;
using DG.Tweening;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Controller.Adventure;

namespace Galletor.Hunter.View.HUD
{
    [RequirePrefab("GUI/HUD/HUDView")]
    public partial class HUDView : MonoView
    {
        public Button Btn_Index;
        public Button Btn_BazaarBtn;
        public Button Btn_Attribut;
        public Button Btn_Martial;
        public Button Btn_Package;
        public Button Btn_Leaderboard;
        public Button Btn_Store;
        public Button Btn_Activity;
        public Button Btn_Adventure;
        public Button Btn_Society;
        public Button Btn_Recharge;
        public Button Btn_Recharge2;
        public Button Btn_VipGiftBtn;
        public Button Btn_MonthCard;
        public Button Btn_Head;

        public GameObject OtherPanel;
        public GameObject GO_TopBtns;
        public GameObject GO_PlayerBar;
        public GameObject GO_Bottom;
        public GameObject Go_TopMask;
        public GiftWaveView GO_Gift;

        public Button FirstRechargeBtn;
        public Button SpecialBtn;
        public Button LuckBtn;
        public Text LuckBtnTxt;
        public Button TurnTableBtn;
        public Button GodheadRoomBtn;
        public Button RedBagButton;
        public ImageDownloader PlatIcon;

        public Text Txt_PlayerName;
        public Text Txt_SocietyName;
        public Image VipIcon;

        //经验值控件
        public Text Txt_Level;

        public Text Txt_Coin;
        public Text Txt_Diamond;

        public Image HeadIcon;

        public Slider Slider_Exp;
        public Text Txt_ExpProgress;

        public Common.ImgStrView ISV_Vip;
        public Image Img_HeadIcon;

        /// <summary>
        /// Cached UserModel singleton that supplies the values drawn by updateUserInfo and raises
        /// the userVOChanged event this view listens to.
        /// </summary>
        private readonly UserModel _userModel = Singleton<UserModel>.Instance;

        public Text NoticeText;
        /// <summary>
        /// Last nonzero maximum passed to SetExpProgress. It starts at 0, so the first call with a
        /// nonzero maximum always takes the fill-to-full animation.
        /// </summary>
        private double _maxExp = 0;

        public HUDView()
             : base()
        {
        }

        /// <summary>
        /// Draws the current state before subscribing, so the panel is correct even if no change
        /// event follows. Each OnShow adds one handler, and the matching OnHide removes it.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();
            updateUserInfo();
            SetHudBtn();
            _userModel.userVOChanged += updateUserInfo;
            TopMuiController.Instance.Bangding();
        }

        protected override void OnHide()
        {
            base.OnHide();
            _userModel.userVOChanged -= updateUserInfo;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Broadcasts OnViewShowEvent carrying this view whenever the GameObject becomes
            // active; OnDisable sends the matching close event.
            EventManager.Instance.TriggerEvent(EventKey.OnViewShowEvent, this);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            EventManager.Instance.TriggerEvent(EventKey.OnViewCloseEvent, this);
        }

        public object EndlessView { get; internal set; }

        //更新玩家信息
        private void updateUserInfo()
        {
            // Only an exactly empty society name uses the localized HUDView/SocietyName text; any
            // other value is wrapped in 【】.
            Txt_SocietyName.text = (_userModel.SocietyName == string.Empty) ?
                Singleton<LanguageSystem>.Instance.getReplaceTxt("HUDView", "SocietyName", _userModel.SocietyName) : "【" + _userModel.SocietyName + "】";
            Txt_PlayerName.text = _userModel.UserName;

            // Reincarnation is read as the integer before its first underscore. For example, "2_7"
            // with Level 45 formats hudturntolv with 2 and 45, and a null or empty value uses 0. A
            // first segment that is not an integer makes int.Parse throw.
            if (_userModel.Reincarnation != null && _userModel.Reincarnation != string.Empty)
            {
                string[] r = _userModel.Reincarnation.Split('_');
                Txt_Level.text = string.Format(Singleton<LanguageSystem>.Instance.getText("common", "hudturntolv"), int.Parse(r[0]), _userModel.Level);

            }
            else
            {
                Txt_Level.text = string.Format(Singleton<LanguageSystem>.Instance.getText("common", "hudturntolv"), 0, _userModel.Level);

            }
            Txt_Coin.text = _userModel.Gold.ToString();
            Txt_Diamond.text = _userModel.Diamond.ToString();
            string headstr = string.Empty;
            // Sex 1, 2 and 3 pick the man, woman and barbarian portraits; any other value falls
            // back to the man portrait.
            switch (Singleton<UserModel>.Instance.Sex)
            {
                case 1:
                    headstr =  "icon/man_74";
                    break;
                case 2:
                    headstr =  "icon/woman_74";
                    break;
                case 3:
                    headstr = "icon/barbarian_74";
                    break;
                default:
                    headstr =  "icon/man_74";
                    break;
            }

            HeadIcon.overrideSprite = ResourcesUtil.Load(headstr,typeof(Sprite)) as Sprite;
            // The frame index is clamped: Viplv 0 becomes 1 and anything above 10 becomes 10. So
            // Viplv 13 loads icon/headIcon/10, while ISV_Vip below still shows the raw 13.
            int _viplv = Singleton<UserModel>.Instance.Viplv == 0 ? 1 : Singleton<UserModel>.Instance.Viplv;
            _viplv = _viplv > 10 ? 10 : _viplv;
            Img_HeadIcon.overrideSprite = ResourcesUtil.LoadSprite("icon/headIcon/" + _viplv.ToString());
            SetExpProgress(_userModel.Exp, _userModel.MaxExp);
            ISV_Vip.SetValue(_userModel.Viplv.ToString(), Common.ImgStrView.PivotType.Left);
        }

        /// <summary>
        /// Sets the top mask and Btn_Recharge2 to opposite states, so this call leaves exactly one
        /// of them active.
        /// </summary>
        public void SetTopMaskEnable(bool isShow)
        {
            Btn_Recharge2.gameObject.SetActive(!isShow);
            Go_TopMask.SetActive(isShow);
        }

        /// <summary>
        /// 设置目前进度及百分比
        /// </summary>
        /// <param name="current">当前经验值</param>
        /// <param name="max">满级经验值</param>
        public void SetExpProgress(double current, double max)
        {
            string res = string.Empty;
            // A maximum of 0 snaps the slider to 0 and shows 0% without touching _maxExp. An
            // unchanged maximum tweens straight to current/max over 1 s.
            if (max == 0)
            {
                Slider_Exp.value = 0;
                res = "0%";
            }
            else if (_maxExp == max)
             {
                //单纯经验增加
                Slider_Exp.DOValue((float)(current / max), 1, false).OnUpdate(() => { });
            }
            else
            {
                // A changed maximum runs the slider to full in 0.3 s, then resets it to 0 and
                // tweens to current/max in 0.7 s. That is 1 s in total, matching the
                // unchanged-maximum branch.
                _maxExp = max;
                int lastlv = Singleton<UserModel>.Instance.Level;
                Slider_Exp.DOValue(1, 0.3f, false).OnComplete(() =>
                {
                    Slider_Exp.value = 0;
                    Slider_Exp.DOValue((float)(current / max), 0.7f, false).OnUpdate(() => { });

                });
            }

            // The label uses two decimals; for example, current 250 and max 1000 gives 25.00%.
            if (max != 0)
                res = string.Format("{0:f2}%", (current / max) * 100);
            Txt_ExpProgress.text = res;

        }

        /// <summary>
        /// 升级特效
        /// </summary>
        public void ShowLevelUpEffect(Action callback)
        {
            // Spawns the effect under this view with a reset local transform. It reads the
            // ParticleSystem duration from the prefab root, which must carry one, and passes that
            // duration to M6Main.DelayExecute. The scheduled action destroys the effect and then
            // invokes the callback if one was given.
            var res = ResourcesUtil.Load("VFX/u_lvup");
            var ui = UnityEngine.Object.Instantiate(res) as GameObject;
            ui.transform.SetParent(this.transform);
            ui.transform.localScale = Vector3.one;
            ui.transform.localPosition = Vector3.zero;
            ui.transform.localEulerAngles = Vector3.zero;
            var time = ui.GetComponent<ParticleSystem>().duration;
            M6Main.Instance.DelayExecute(time, () =>
            {
                UnityEngine.Object.Destroy(ui);
                if (callback != null)
                    callback();
            }
                );
        }
        /// <summary>
        /// A level of 0, the default, means the player's current level is used. Any other value is
        /// compared instead; for example, SetHudBtn(20) tests the unlocks as if the player were
        /// level 20.
        /// </summary>
        public void SetHudBtn(int level =  0)
        {
            int currentvalue = 0;
            if (level != 0)
            {
                currentvalue = level;
            }
            else
            {
                currentvalue = Singleton<UserModel>.Instance.Level;
            }
            
            //处理按钮状态
            int _adventureValue = Singleton<StaticHttpData>.Instance.GetUnlockSystem(Config.ModuleEnum.HuanJin).unlock_lv;
            // All three gated buttons follow the same pattern. Below the module's unlock_lv, the
            // grey material goes on every Image under the button and its MyText is greyed. At or
            // above it, the materials are cleared to null and the text is restored. Only visuals
            // change here; interactable state is not touched.
            if (currentvalue < _adventureValue)
            {
                Image[] children = Btn_Adventure.GetComponentsInChildren<Image>();
                Material grey = Resources.Load<Material>("Materials/Grey Material");
                foreach (Image image in children)
                {
                    image.material = grey;
                }
                MyText childr = Btn_Adventure.GetComponentInChildren<MyText>();
                childr.SetGrey(true);
                Btn_Adventure.GetComponent<Image>().material = grey;
            }
            else
            {
                // When AdventureController's huanjing_guide flag is set, the unlocked Adventure
                // button also shows its AlfaImage child through HUDclick, so that child and
                // component must exist.
                if (AdventureController.Instance.huanjing_guide)
                {
                    Btn_Adventure.GetComponent<HUDclick>().ShowAlfaImage(Btn_Adventure.transform.Find("AlfaImage").GetComponent<Image>());
                }
                Image[] children = Btn_Adventure.GetComponentsInChildren<Image>();
                foreach (Image image in children)
                {
                    image.material = null;
                }
                Btn_Adventure.GetComponent<Image>().material = null;
                MyText childr = Btn_Adventure.GetComponentInChildren<MyText>();
                childr.SetGrey(false);
            }
            // Btn_Leaderboard is gated by the DuanZao module's unlock level.
            int _createEquipment = Singleton<StaticHttpData>.Instance.GetUnlockSystem(Config.ModuleEnum.DuanZao).unlock_lv;
            if (currentvalue < _createEquipment)
            {
                Image[] children = Btn_Leaderboard.GetComponentsInChildren<Image>();
                Material grey = Resources.Load<Material>("Materials/Grey Material");
                foreach (Image image in children)
                {
                    image.material = grey;
                }
                MyText childr = Btn_Leaderboard.GetComponentInChildren<MyText>();
                childr.SetGrey(true);
                Btn_Leaderboard.GetComponent<Image>().material = grey;
            }
            else
            {
                Image[] children = Btn_Leaderboard.GetComponentsInChildren<Image>();
                foreach (Image image in children)
                {
                    image.material = null;
                }
                MyText childr = Btn_Leaderboard.GetComponentInChildren<MyText>();
                childr.SetGrey(false);
                Btn_Leaderboard.GetComponent<Image>().material = null;
            }
            // Btn_Martial is gated by the Skill module's unlock level.
            int _skillValue = Singleton<StaticHttpData>.Instance.GetUnlockSystem(Config.ModuleEnum.Skill).unlock_lv;
            if (currentvalue < _skillValue)
            {
                Image[] children = Btn_Martial.GetComponentsInChildren<Image>();
                Material grey = Resources.Load<Material>("Materials/Grey Material");
                foreach (Image image in children)
                {
                    image.material = grey;
                }
                MyText childr = Btn_Martial.GetComponentInChildren<MyText>();
                childr.SetGrey(true);
                Btn_Martial.GetComponent<Image>().material = grey;
            }
            else
            {
                Image[] children = Btn_Martial.GetComponentsInChildren<Image>();
                foreach (Image image in children)
                {
                    image.material = null;
                }
                MyText childr = Btn_Martial.GetComponentInChildren<MyText>();
                childr.SetGrey(false);
                Btn_Martial.GetComponent<Image>().material = null;
            }
        }

        /// <summary>
        /// Resets the slider before any SetExpProgress tween, then writes localized labels into
        /// MyText components at fixed hierarchy paths. A renamed or missing child makes Find return
        /// null and the chained call throw.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Slider_Exp.value = 0;
            LanguageSystem lang = Singleton<LanguageSystem>.Instance;
            CachedTransform.Find("HUDTopBtns/TopGrid/RechargeBtn/Image").GetComponent<MyText>().text = lang.getText("button", "zi-chongzhi");
            CachedTransform.Find("HUDTopBtns/TopGrid/FactionBtn/Image").GetComponent<MyText>().text = lang.getText("button", "zi-bangpai");
            CachedTransform.Find("HUDTopBtns/TopGrid/AdventureBtn/Image").GetComponent<MyText>().text = lang.getText("button", "zi-huanjing");
            CachedTransform.Find("HUDTopBtns/TopGrid/ActivityBtn/Image").GetComponent<MyText>().text = lang.getText("button", "zi-huodong");
            CachedTransform.Find("Bottom/MartialBtn/Image").GetComponent<MyText>().text = lang.getText("button", "zi-wuxue");
            CachedTransform.Find("Bottom/IndexBtn/Image").GetComponent<MyText>().text = lang.getText("button", "zi-shouye");
            CachedTransform.Find("Bottom/PakageBtn/Image").GetComponent<MyText>().text = lang.getText("button", "zi-baoguo");
            CachedTransform.Find("Bottom/StoreBtn/Image").GetComponent<MyText>().text = lang.getText("button", "zi-shangcheng");
            CachedTransform.Find("Bottom/LeaderboardBtn/Image").GetComponent<MyText>().text = lang.getText("button", "zi-tianbang");
            CachedTransform.Find("Bottom/AttributBtn/Image").GetComponent<MyText>().text = lang.getText("button", "zi-juese");
            CachedTransform.Find("OtherGiftPanel/RechargeGiftIcon/Text").GetComponent<MyText>().text = lang.getText("button", "icon_shouchong");
            CachedTransform.Find("HUDTopBtns/TopGrid/BazaarBtn/Image").GetComponent<MyText>().text = lang.getText("button", "zi_jishi");
            CachedTransform.Find("HUDTopBtns/TopGrid/VipBtn/Image").GetComponent<MyText>().text = lang.getText("button", "zi_guizulibao");
        }
    }
}
