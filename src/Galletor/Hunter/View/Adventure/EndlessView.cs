/*
 * Drives the panel for an endless floor-by-floor challenge: it shows the current floor, its
 * neighbours and the fight, reset and sweep buttons, using floor configs from StaticHttpData and
 * state in the shared EndlessModel. SetData stores the floor data and redraws, and a negative
 * floor switches to a finished view built around floor 400. A fight goes through
 * EndlessModel.RequestFight and CombatUIController; after each win the model is re-read with
 * RequestMain, the reward totals advance and, while continueEndlessFight stays set, the next floor
 * is fought automatically. SetEndlessFightBtnImg derives the fight button's state from that flag
 * and currFloor.
 */
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Adventure
{
    public class EndlessView : MonoBehaviour
    {
        public Text Txt_Title;
        public Text Txt_Info;
        /// <summary>
        /// Five slots in display order: indexes 0 and 1 are the two floors below the current one, 2
        /// is the current floor, and 3 and 4 are the floors ahead.
        /// </summary>
        public Image[] Img_Monsters;
        public ImgStrView ISV_Commend;
        public Text Txt_Bottom;
        public Button Btn_Reset;
        public Button Btn_Fight;
        public Button Btn_MobUp;
        public Image CurFloorClearImg;
        /// <summary>
        /// Parents of the Img_Monsters entries, filled in Awake; a slot is hidden or shown through
        /// its parent, not through the Image itself.
        /// </summary>
        private GameObject[] _goMonsters = new GameObject[5];


        EndlessVO _endlessVO;

        /// <summary>
        /// Static, so every EndlessView instance reads and writes the same model state, including
        /// continueEndlessFight.
        /// </summary>
        static readonly EndlessModel _model = Singleton<EndlessModel>.Instance;

        /// <summary>
        /// Running sums of exp and gold from floors already cleared. FirstGetEndlessInfo rebuilds
        /// them, PassCurFloor adds one floor after each win, and SetEndlessInfo shows them.
        /// </summary>
        private long _totalExp;
        private int _totalGold;

        void Awake()
        {
            Transform tran = transform;
            tran.Find("Content/Btn_Fight/start").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-kaishitiaozhan");
			tran.Find("Content/Btn_MopUp/Text").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-yijiansaodang");
            tran.Find("Content/Btn_Fight/underway").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-tianzhanzhong");
			tran.Find("Content/Btn_Fight/underway").GetComponent<MyText>().SetGrey(true);
            tran.Find("Content/Btn_Fight/continue").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-jixutiaozhan");
            tran.Find("Content/Btn_Reset/Text").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-chongzhiguanqia");

            // Img_Monsters must hold at least five entries, or this loop throws.
            for (int i = 0; i < 5; i++)
            {
                _goMonsters[i] = Img_Monsters[i].transform.parent.gameObject;
            }

            Btn_Fight.onClick.AddListener(() =>
            {
                // The flag is set once the dialog is confirmed, and EndlessFight clears it when
                // special combat cannot start. EndlessFight, SetEndlessFightBtnImg and MopUpBtn all
                // read it, so auto-fight and the sweep block apply from then on.
                DialogSystem.Instance.CombatJumpDialog(Singleton<LanguageSystem>.Instance.getText("EndlessView", "endless"), () =>
                {
                    _model.continueEndlessFight = true;
                    EndlessFight();
                });
                // This runs as soon as CombatJumpDialog returns, apart from the confirm callback,
                // so the info panel is filled even if the player never confirms.
                SetEndlessInfo();
            });
            Btn_Reset.onClick.AddListener(EndlessReset);
            Btn_MobUp.onClick.AddListener(MopUpBtn);

            transform.Find("Content/Recommend/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure", "battlenum limit");
        }

        /// <summary>
        /// Entry point for new floor data. With active false the view is left visible or hidden as
        /// it already is; UpdateView never hides it unless the data is null.
        /// </summary>
        public void SetData(EndlessVO endlessVO, bool active = true)
        {
            _endlessVO = endlessVO;
            UpdateView(active);
        }

        void UpdateView(bool active = true)
        {
            if (_endlessVO == null)
            {
                gameObject.SetActive(false);
                return;
            }

            if (active)
            {
                gameObject.SetActive(true);
            }

            // The cleared badge is hidden on every redraw; only SetClearView turns it back on.
            CurFloorClearImg.gameObject.SetActive(false);

            int curFloor = _endlessVO.currFloor;
            // A negative currFloor means the floors are finished and the finished view is drawn
            // instead.
            if (curFloor < 0)
            {
                SetClearView();
                return;
            }
            EndlessConfig curConfig = _endlessVO.Config;
            int limitQuickNum = Singleton<StaticHttpData>.Instance.GetVipByVipLevel(Singleton<UserModel>.Instance.Viplv).unlimited_quick_num;
            Txt_Title.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("EndlessView", "num", curFloor); ;
            Txt_Info.text = Singleton<LanguageSystem>.Instance.getText("EndlessView", "Txt_Info");
            Txt_Bottom.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("EndlessView", "Txt_Bottom", curConfig.exp, _endlessVO.remainNum);

            ISV_Commend.SetValue(curConfig.power.ToString(), ImgStrView.PivotType.Left);
            // Fills slots 0 and 1 with floors curFloor-2 and curFloor-1. For curFloor 10 that is
            // floors 8 and 9. A slot is hidden where GetEndless returns null.
            for (int i = 0; i < 2; i++)
            {
                EndlessConfig config = Singleton<StaticHttpData>.Instance.GetEndless(curFloor - (2 - i));
                if (config == null)
                {
                    _goMonsters[i].SetActive(false);
                }
                else
                {
                    _goMonsters[i].SetActive(true);
                    Img_Monsters[i].sprite = ResourcesUtil.LoadSprite("icon/head/74X74/" + config.NpcVO.icon);
                }
            }
            _goMonsters[2].SetActive(true);
            Img_Monsters[2].sprite = ResourcesUtil.LoadSprite("icon/head/126X126/" + curConfig.NpcVO.icon);
            // Slots 3 and 4 look up floors curFloor and curFloor+1, greyed. For curFloor 10 that
            // is floors 10 and 11.
            for (int i = 0; i < 2; i++)
            {
                EndlessConfig config = Singleton<StaticHttpData>.Instance.GetEndless(curFloor + i);
                if (config == null)
                {
                    _goMonsters[i + 3].SetActive(false);
                }
                else
                {
                    _goMonsters[i + 3].SetActive(true);
                    Img_Monsters[i + 3].sprite = ResourcesUtil.LoadSprite("icon/head/74X74/" + config.NpcVO.icon);
                    Img_Monsters[i + 3].color = Color.grey;
                }
            }
        }

        /// <summary>
        /// Treats floor 400 as the last floor: slots 0 and 1 show floors 398 and 399, the forward
        /// slots are hidden and the cleared badge is shown. GetEndless(400) is used without a null
        /// check, so that config must exist.
        /// </summary>
        void SetClearView()
        {
            EndlessConfig curConfig = Singleton<StaticHttpData>.Instance.GetEndless(400);
            Txt_Title.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("EndlessView", "num", 400); ;
            Txt_Info.text = Singleton<LanguageSystem>.Instance.getText("EndlessView", "Txt_Info");
            Txt_Bottom.text = Singleton<LanguageSystem>.Instance.getText("EndlessView", "ended");
            ISV_Commend.SetValue(curConfig.power.ToString(), ImgStrView.PivotType.Left);
            for (int i = 0; i < 2; i++)
            {
                EndlessConfig config = Singleton<StaticHttpData>.Instance.GetEndless(400 - (2 - i));
                if (config == null)
                {
                    _goMonsters[i].SetActive(false);
                }
                else
                {
                    _goMonsters[i].SetActive(true);
                    Img_Monsters[i].sprite = ResourcesUtil.LoadSprite("icon/head/74X74/" + config.NpcVO.icon);
                }
            }
            for (int i = 0; i < 2; i++)
            {
                _goMonsters[i + 3].SetActive(false);
            }
            _goMonsters[2].SetActive(true);
            Img_Monsters[2].sprite = ResourcesUtil.LoadSprite("icon/head/126X126/" + curConfig.NpcVO.icon);
            CurFloorClearImg.gameObject.SetActive(true);

            // Applies the grey material to every child Image of the fight button, not only the one
            // named Image as SetEndlessFightBtnImg does.
            for (int i = 0; i < Btn_Fight.transform.childCount; i++)
            {
                if (Btn_Fight.transform.GetChild(i).GetComponent<Image>() != null)
                {
                    Btn_Fight.transform.GetChild(i).GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                }
            }
            SetEndlessFightBtnImg();
            // Set after SetEndlessFightBtnImg, so the button stays disabled whatever that method
            // chose.
            Btn_Fight.interactable = false;
        }

        void EndlessFight(bool ishide = false)
        {
            // When combat cannot start a special fight, nothing starts and auto-fight stops; the
            // button is left as it was.
            if (!CombatUIController.Instance.CanCombatSpecial)
            {
                _model.continueEndlessFight = false;
                return;
            }
			AnalySDKManager.TrackEvent(AnalySdkKey.AdventureDetail_Endless,AnalySdkValue.AdventureDetail_Endless_FightClick);

            // Puts the button into its in-progress state before the request, so it cannot be
            // pressed again while the fight is pending.
            Btn_Fight.transform.Find("start").gameObject.SetActive(false);
            Btn_Fight.transform.Find("continue").gameObject.SetActive(false);
            Btn_Fight.transform.Find("underway").gameObject.SetActive(true);
            Btn_Fight.interactable = false;
            Btn_Fight.transform.Find("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            // The floor being fought, captured before the request. After a win it is compared with
            // the refreshed CurConfig to confirm progress, and after a loss it is passed to the
            // loss dialog.
            EndlessConfig ec = _model.CurConfig;


            _model.RequestFight((efv) =>
            {
                // The coroutine belongs to M6Main, not to this component, so it is not stopped if
                // this view's GameObject is deactivated. The ishide argument is true only on the
                // automatic repeat below.
                M6Main.Instance.StartCoroutine( CombatUIController.Instance.GiveEndlessData(efv, () => {
                    bool isCombat = CombatUIController.Instance.IsShowingCombat;
                    if (efv.win == 1) //胜利
                    {
                        _model.RequestMain(() => {
                            SetData(_model._endlessVO,gameObject.activeSelf);
                            PassCurFloor();
                            // The chain continues only if a next config exists, its id is higher
                            // than the floor just fought and the flag is still set. Otherwise the
                            // button is restored and normal combat resumes.
                            if (_model.CurConfig != null && ec.id < _model.CurConfig.id && Singleton<EndlessModel>.Instance.continueEndlessFight)
                            {
                                EndlessFight(true);
                            }
                            else
                            {
                                SetEndlessFightBtnImg();
                                CombatUIController.Instance.ContinueNormalCombat();
                            }
                        },true);
                    }
                    else if (isCombat)//失败
                    {
                        SetEndlessFightBtnImg();
                        Singleton<EndlessModel>.Instance.continueEndlessFight = false;
                        DialogSystem.Instance.Show(TowerLosDialog.Create(ec));
                    }
                }, ishide));

            });
        }

        /// <summary>
        /// Reset runs at once while remainNum is above zero. At zero or below it first asks for
        /// confirmation, quoting resetDiamond.
        /// </summary>
        void EndlessReset()
        {
            if (_model._endlessVO.remainNum <= 0)
            {
                DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("EndlessView", "reset_confirm"
                                                        , _model._endlessVO.resetDiamond), Singleton<LanguageSystem>.Instance.getText("EndlessView", "reset"), EndlessResetExcute);
            }
            else
            {
                EndlessResetExcute();
            }
         }

        /// <summary>
        /// A sweep is refused while auto-fight is set. Otherwise it is free while the used count is
        /// below the VIP limit, and confirmed with a diamond cost after that. With a limit of 2, a
        /// used count of 1 sweeps at once and 2 asks first.
        /// </summary>
        void MopUpBtn()
        {
            int limitQuickNum = Singleton<StaticHttpData>.Instance.GetVipByVipLevel(Singleton<UserModel>.Instance.Viplv).unlimited_quick_num;

            if (_model.continueEndlessFight)
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("EndlessView", "can_not_sweep"), null);
            }
            else if (_endlessVO.userd_unlimited_quick_num < limitQuickNum)
            {
                MopUpExcute();
            }
            else
            {
                DialogSystem.Instance.ShowAffirmDialog(string.Format(Singleton<LanguageSystem>.Instance.getText("EndlessView", "sweep_confirm"), Singleton<StaticHttpData>.Instance.GetConstantByKey("unlimited_boss_sweep_diamond")), Singleton<LanguageSystem>.Instance.getText("EndlessView", "sweep"), MopUpExcute);
            }
        }

        void MopUpExcute()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.AdventureDetail_Endless, AnalySdkValue.AdventureDetail_Endless_MopUpTheCard);
            _model.GetMopUp(() =>
            {
                _model.RequestMain(() =>
                {
                    // SetData runs before the dialog, so _endlessVO.currFloor below is already the
                    // post-sweep floor. The dialog shows floor currFloor-1, or floor 400 when that
                    // config is null.
                    SetData(_model._endlessVO,true);
                    DialogSystem.Instance.Show(TowerWinDialog.Create(Singleton<StaticHttpData>.Instance.GetEndless(_endlessVO.currFloor - 1) != null ? Singleton<StaticHttpData>.Instance.GetEndless(_endlessVO.currFloor - 1) : Singleton<StaticHttpData>.Instance.GetEndless(400)));
                },true);
            });

        }

        void EndlessResetExcute()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.AdventureDetail_Endless, AnalySdkValue.AdventureDetail_Endless_ResetTheCard);
            _model.RequestReset(() =>
            {
                // Reset ends any auto-fight chain.
                _model.continueEndlessFight = false;
                // ShowResetSuccess runs FirstGetEndlessInfo while _endlessVO still holds the old
                // data. The call after SetData recomputes the totals from the reset floor.
                ShowResetSuccess();
                SetData(_model._endlessVO);
                FirstGetEndlessInfo();
            });
        }

        /// <summary>
        /// The overlay is parented to this view and removed two seconds later by DelayRemove.
        /// </summary>
        public void ShowResetSuccess()
        {
            var pre = Resources.Load<GameObject>("GUI/Adventure/EndlessResetSuccesView");
            GameObject view = GameObject.Instantiate(pre);
            DisplayUtils.SetParentTo(view.transform, transform);
            // Started on M6Main so the timed removal is not tied to this view's own coroutines.
            M6Main.Instance.StartCoroutine(DelayRemove(view.transform));

            FirstGetEndlessInfo();
        }

        IEnumerator DelayRemove(Transform tran)
        {
            yield return new WaitForSeconds(2f);
		    // Unity's overloaded null check is true when the overlay was already destroyed, for
		    // example together with its parent, so Destroy is skipped.
		    if (tran == null){
			    yield break;
		    }
		    Destroy(tran.gameObject);
        }

        /// <summary>
        /// Sums exp and gold of floors currFloor-1 down to 1. For currFloor 4 it adds floors 3, 2
        /// and 1. For currFloor 1 or less, negative included, the loop never runs and the totals
        /// stay zero. Each floor in that range must have a config, as there is no null check.
        /// </summary>
        public void FirstGetEndlessInfo()
        {
            _totalExp = 0;
            _totalGold = 0;
            for (int i = _endlessVO.currFloor - 1; i > 0; i--)
            {
                EndlessConfig curConfig = Singleton<StaticHttpData>.Instance.GetEndless(i);
                _totalExp += curConfig.exp;
                _totalGold += curConfig.gold;
            }
            SetEndlessFightBtnImg();
        }

        /// <summary>
        /// Picks one of five button states. If the flag is set, it shows in progress and is
        /// disabled. Floor 0 shows start and is disabled, floor 1 shows start and is enabled, and
        /// floor -1 shows a greyed continue and is disabled. Any other floor shows continue and is
        /// enabled. The flag is checked first, so it overrides the floor.
        /// </summary>
        private void SetEndlessFightBtnImg()
        {
            if (_model.continueEndlessFight)
            {
                Btn_Fight.transform.Find("start").gameObject.SetActive(false);
                Btn_Fight.transform.Find("continue").gameObject.SetActive(false);
                Btn_Fight.transform.Find("underway").gameObject.SetActive(true);
                Btn_Fight.interactable = false;
                Btn_Fight.transform.Find("continue").gameObject.GetComponent<MyText>().SetGrey(false);
                Btn_Fight.transform.Find("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else if (_endlessVO.currFloor == 0)
            {
                Btn_Fight.transform.Find("start").gameObject.SetActive(true);
                Btn_Fight.transform.Find("continue").gameObject.SetActive(false);
                Btn_Fight.transform.Find("underway").gameObject.SetActive(false);
                Btn_Fight.interactable = false;
                Btn_Fight.transform.Find("continue").gameObject.GetComponent<MyText>().SetGrey(false);
                Btn_Fight.transform.Find("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else if (_endlessVO.currFloor == 1)
            {
                Btn_Fight.transform.Find("start").gameObject.SetActive(true);
                Btn_Fight.transform.Find("continue").gameObject.SetActive(false);
                Btn_Fight.transform.Find("underway").gameObject.SetActive(false);
                Btn_Fight.interactable = true;
                Btn_Fight.transform.Find("continue").gameObject.GetComponent<MyText>().SetGrey(false);
                // A null material returns the Image to Unity's default UI material, undoing the
                // grey.
                Btn_Fight.transform.Find("Image").GetComponent<Image>().material = null;
            }
            else if (_endlessVO.currFloor == -1)
            {
                Btn_Fight.transform.Find("start").gameObject.SetActive(false);
                Btn_Fight.transform.Find("continue").gameObject.SetActive(true);
                Btn_Fight.transform.Find("continue").gameObject.GetComponent<MyText>().SetGrey(true);
                Btn_Fight.transform.Find("underway").gameObject.SetActive(false);
                Btn_Fight.interactable = false;
                Btn_Fight.transform.Find("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else
            {
                Btn_Fight.transform.Find("start").gameObject.SetActive(false);
                Btn_Fight.transform.Find("continue").gameObject.SetActive(true);
                Btn_Fight.transform.Find("underway").gameObject.SetActive(false);
                Btn_Fight.interactable = true;
                Btn_Fight.transform.Find("continue").gameObject.GetComponent<MyText>().SetGrey(false);
                Btn_Fight.transform.Find("Image").GetComponent<Image>().material = null;
            }
        }


        /// <summary>
        /// Called after a win once the data is refreshed, so currFloor-1 is the floor just cleared.
        /// Clearing floor 5 with currFloor now 6 adds floor 5's exp and gold.
        /// </summary>
        private void PassCurFloor()
        {
            EndlessConfig curConfig = Singleton<StaticHttpData>.Instance.GetEndless(_endlessVO.currFloor - 1);
            if (curConfig != null)
            {
                _totalExp += curConfig.exp;
                _totalGold += curConfig.gold;
            }

            // The info panel is refreshed only when the new current floor has a config, because
            // SetEndlessInfo reads it without a null check.
            if (Singleton<StaticHttpData>.Instance.GetEndless(_endlessVO.currFloor) != null)
            {
                SetEndlessInfo();
            }
        }

        private void SetEndlessInfo()
        {
            EndlessConfig curConfig = Singleton<StaticHttpData>.Instance.GetEndless(_endlessVO.currFloor);
            Debug.LogError("_endlessVO.currFloor" + _endlessVO.currFloor);

            // Combines the current floor's exp and gold with the running totals from _totalExp and
            // _totalGold.
            string str = Singleton<LanguageSystem>.Instance.getReplaceTxt("EndlessView", "endlessText", curConfig.exp, curConfig.gold, _totalExp, _totalGold);

            string color;
            // The recommended power uses one colour when the player's MilitaryPower is below the
            // floor's power and the other colour when it is equal or higher.
            if (Singleton<UserModel>.Instance.MilitaryPower < curConfig.power)
            {
                color = "#E41401";
            }
            else
            {
                color = "#57F10B";
            }

            str += Singleton<LanguageSystem>.Instance.getReplaceTxt("EndlessView", "recommend_power", color, curConfig.power);
            str += Singleton<LanguageSystem>.Instance.getReplaceTxt("EndlessView", "cur_power", Singleton<UserModel>.Instance.MilitaryPower);
            CombatUIController.Instance.SetInfoPanel(Singleton<LanguageSystem>.Instance.getText("EndlessView", "reward"), str);
        }
    }
}
