/*
 * Runs the combat HUD. It loads the combat scene additively, shows and hides its canvas, and plays
 * server-supplied combat logs for special fight modes such as leaderboard challenges, world and
 * single bosses, tower, endless, scene copy, society, VIP and map bosses. A typical Give*Data
 * coroutine sets _curCombatType, whose setter calls ShowBtnUse to switch HUD buttons for that
 * mode. It then awaits ShowCombat, which disables PlayLogServer and plays the log, and afterwards
 * decides whether to re-enable PlayLogServer, resets to Normal and invokes its callback. The
 * controller also keeps main-task state (taskid, tasknum, taskstatus) fetched from Task.index,
 * draws it on the MainTask button, and binds every HUD button listener in Init. isShowingCombat
 * records whether the HUD is up; ShowCombat sets it, and hideCombat and Clear reset it.
 */
using System;
using System.Collections;
using UnityEngine;
using Galletor.Hunter.Combat;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View;
using Galletor.Hunter.View.CombatUI;
using Galletor.Framework.Log;
using LitJson;
using Galletor.Hunter.View.Attribute;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.View.Task;
using DG.Tweening;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Controller.Mail;
using Galletor.Hunter.Controller.Social;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Controller.Common;
namespace Galletor.Hunter.Controller.CombatUI
{
    public partial class CombatUIController : BasicSceneController<CombatUIView>
    {
        /// <summary>
        /// Invoked with (taskid, tasknum, taskstatus) after each Task.index response and after
        /// NextTask, so listeners see the same values the MainTask button shows.
        /// </summary>
        public Action<int, int, int> TaskUpdateEvent;

        /// <summary>
        /// Quest id from the server; 0 makes SetMainTaskInfo hide the "Task" child instead of
        /// drawing anything.
        /// </summary>
        public int taskid;
        /// <summary>
        /// Progress count; SetMainTaskInfo clamps it to the quest's target value and writes the
        /// clamped value back here.
        /// </summary>
        public int tasknum;
        /// <summary>
        /// SetMainTaskInfo styles the task for 1 and 2 only; any other value leaves the text as it
        /// was.
        /// </summary>
        public int taskstatus;



        /// <summary>
        /// Called at the start of every ShowCombat run that passes the early-exit guard, before the
        /// scene is loaded.
        /// </summary>
        public Action mShowingCombat;

        /// <summary>
        /// Created by the static initializer, so the constructor's validator registration runs the
        /// first time the type is used.
        /// </summary>
        private static readonly CombatUIController mInstance = new CombatUIController();

        /// <summary>
        /// Registers ValidateShowCombatUIButton under the HUD_CombatBtn key so
        /// ShowIconTipsController can ask whether to flag the combat button.
        /// </summary>
        public CombatUIController()
        {

            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_CombatBtn.ToString(), ValidateShowCombatUIButton);
        }

        #region property

        /// <summary>
        /// Assigning through this property goes through the private setter, so it also refreshes
        /// button visibility via ShowBtnUse.
        /// </summary>
        public CombatType CurCombatType
        {
            get
            {
                return _curCombatType;
            }
            set
            {
                _curCombatType = value;
            }
        }

        private CombatType _tmpCombatType;
        /// <summary>
        /// Every assignment, even of the same value, calls ShowBtnUse, which touches View; the view
        /// must exist before the mode is set.
        /// </summary>
        private CombatType _curCombatType
        {
            get { return _tmpCombatType; }
            set
            {
                _tmpCombatType = value;
                ShowBtnUse();
            }
        }

        /// <summary>
        /// Remaining quick fights. It is checked locally before requesting a quick fight, replaced
        /// by the server's remainNum after one, and shifted by VipLvChange.
        /// </summary>
        public int QuickFightNum;
        /// <summary>
        /// Reading this property has a side effect: when not in Normal mode it shows a top message
        /// as well as returning false.
        /// </summary>
        public bool CanCombatSpecial
        {
            get
            {
                bool canCombat = _curCombatType == CombatType.Normal;
                if (!canCombat)
                {
                    TopMsgController.Instance.showMsg(LanguageSystem.Instance.getText("CombatUIController", "tzz"));
                }
                return canCombat;
            }
        }
        #endregion

        #region interface
        /// <summary>
        /// Leaderboard playback: PlayLogServer is re-enabled whatever the result, unlike the boss
        /// and tower variants.
        /// </summary>
        public IEnumerator GiveChallengeData(CombatLog log, Action callback)
        {
            _curCombatType = CombatType.Leaderboard;
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            M6Main.Instance.PlayLogServer.enabled = true;
            _curCombatType = CombatType.Normal;

            callback();
        }

        /// <summary>
        /// PlayLogServer is re-enabled only when log.win == 1; on a loss it stays disabled as
        /// ShowCombat left it, though the mode still returns to Normal and the callback runs.
        /// </summary>
        public IEnumerator GiveWorldBossData(CombatLog log, Action callback)
        {
            _curCombatType = CombatType.WorldBoss;

            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            if (log.win == 1)
            {
                M6Main.Instance.PlayLogServer.enabled = true;
            }

            _curCombatType = CombatType.Normal;

            callback();
        }

        /// <summary>
        /// Same win-gated rule as the world boss: only log.win == 1 turns PlayLogServer back on.
        /// </summary>
        public IEnumerator GiveSingleBossData(CombatLog log, Action callback)
        {
            _curCombatType = CombatType.SingleBoss;

            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            if (log.win == 1)
            {
                M6Main.Instance.PlayLogServer.enabled = true;
            }

            _curCombatType = CombatType.Normal;
            callback();
        }

        /// <summary>
        /// Tower playback follows the same pattern, re-enabling PlayLogServer only for a win.
        /// </summary>
        public IEnumerator GiveTowerData(CombatLog log, Action callback)
        {
            _curCombatType = CombatType.Tower;
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            if (log.win == 1)// 显示播放下一条
                M6Main.Instance.PlayLogServer.enabled = true;

            _curCombatType = CombatType.Normal;
            callback();
        }

        /// <summary>
        /// With ishide the log is played directly, skipping ShowCombat, so the HUD is not shown,
        /// the scene is not loaded and PlayLogServer is not disabled here. The condition afterwards
        /// is the reverse of the boss modes: PlayLogServer is re-enabled on a loss (win == 0).
        /// </summary>
        public IEnumerator GiveEndlessData(CombatLog log, Action callback,bool ishide)
        {
            _curCombatType = CombatType.Endless;
            if (ishide)
            {
                yield return M6Main.Instance.StartCoroutine(M6Main.Instance.CombatLog.Play(log));
            }
            else
            {
                yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            }

            if (log.win == 0) // 失败了
            {
                M6Main.Instance.PlayLogServer.enabled = true;
            }
            _curCombatType = CombatType.Normal;
            callback();
        }

        /// <summary>
        /// Resumes normal play without a log: PlayLogServer is enabled before the mode change, so
        /// ShowBtnUse's Normal branch runs with the server stream already on.
        /// </summary>
        public void ContinueNormalCombat()
        {
            M6Main.Instance.PlayLogServer.enabled = true;
            _curCombatType = CombatType.Normal;
        }

        /// <summary>
        /// After playback the model is refreshed, then one of three paths runs. If ShowFight(true)
        /// reports another fight, the mode stays SenceCopy and the callback is not run. If
        /// isContinue, it waits for the next fight, again keeping the mode. Otherwise it returns to
        /// Normal and calls the callback only for a win with a non-null callback.
        /// </summary>
        public IEnumerator GiveSenceCopyBossData(CombatLog log, bool isContinue, Action callback)
        {
            _curCombatType = CombatType.SenceCopy;

            // Read before the log is played, and it is this value that decides whether the
            // callback runs.
            var _iswin = log.IsWin;
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            SenceCopyModel.Instance.SetSenceCopyInfo();

            if (SenceCopyModel.Instance.ShowFight(true))
            {
                MLogger.Log("GiveSenceCopyBossData, 播放下一条");
            }
            else if (isContinue)
            {
                // Polls once per second; the loop has no other exit than ShowFight(true) returning
                // true.
                while (!SenceCopyModel.Instance.ShowFight(true))
                {
                    yield return new WaitForSeconds(1f);
                }
            }
            else
            {
                MLogger.Log("GiveSenceCopyBossData, 没有下一条, 切回普通战斗");

                M6Main.Instance.PlayLogServer.enabled = true;
                _curCombatType = CombatType.Normal;

                if (_iswin && callback != null)
                {
                    callback();
                }
            }
        }

        /// <summary>
        /// Shows the society buff icon for the fight, grey when showBuff is false and with its
        /// normal material otherwise. It binds the icon's click to the matching message and hides
        /// the icon again once playback ends.
        /// </summary>
        public IEnumerator GiveSocietySenceData(CombatLog log, bool showBuff, Action callback)
        {
            _curCombatType = CombatType.SocietySence;
            View.SocietyBuffIcon.gameObject.SetActive(true);
            if (!showBuff)
            {
                View.SocietyBuffIcon.transform.Find("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else
            {
                View.SocietyBuffIcon.transform.Find("Image").GetComponent<Image>().material = null;
            }
            SocietyBuffClick(showBuff);

            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            M6Main.Instance.PlayLogServer.enabled = true;
            _curCombatType = CombatType.Normal;
            View.SocietyBuffIcon.gameObject.SetActive(false);

            callback();
        }

        /// <summary>
        /// Clears earlier listeners first so the icon has one handler, whose message is built from
        /// three fixed texts plus an active or inactive suffix chosen by hasBuff.
        /// </summary>
        private void SocietyBuffClick(bool hasBuff)
        {
            View.SocietyBuffIcon.onClick.RemoveAllListeners();
            View.SocietyBuffIcon.onClick.AddListener(() =>
            {
                AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_SocietyBuff);
                string msg = string.Format(LanguageSystem.Instance.getText("CombatUIController", "qzgh"));
                msg += LanguageSystem.Instance.getText("CombatUIController", "xgsm");
                msg += LanguageSystem.Instance.getText("CombatUIController", "cxsj");

                if (hasBuff)
                {
                    msg += string.Format(LanguageSystem.Instance.getText("CombatUIController", "yjh"));
                }
                else
                {
                    msg += string.Format(LanguageSystem.Instance.getText("CombatUIController", "wjh"));
                }
                DialogSystem.Instance.ShowTipsDialog(msg);
            });
        }

        /// <summary>
        /// Same three-way flow as the scene copy variant, but the final branch calls the callback
        /// without a win or null check.
        /// </summary>
        public IEnumerator GiveAbattoirBossData(CombatLog log, bool isContinue, Action callback)
        {
            _curCombatType = CombatType.Abattoir;

            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));

            if (AbattoirModel.Instance.ShowFight(true))
            {
                MLogger.Log("GiveSenceCopyBossData, 播放下一条");
            }
            else if (isContinue)
            {
                while (!AbattoirModel.Instance.ShowFight(true))
                {
                    yield return new WaitForSeconds(1f);
                }
            }
            else
            {
                MLogger.Log("GiveSenceCopyBossData, 没有下一条, 切回普通战斗");

                M6Main.Instance.PlayLogServer.enabled = true;
                _curCombatType = CombatType.Normal;
                callback();
            }
        }

        /// <summary>
        /// VIP scene playback: PlayLogServer is re-enabled unconditionally and the callback runs
        /// afterwards.
        /// </summary>
        public IEnumerator GiveVipSenceData(CombatLog log, Action callback) {
            _curCombatType = CombatType.VipSence;
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            M6Main.Instance.PlayLogServer.enabled = true;
            _curCombatType = CombatType.Normal;

            callback();
        }
        
        /// <summary>
        /// Loads build index 1 additively only when the "Canvas - CombatHud" object cannot be
        /// found. It then polls every 0.1 s until CombatHud resolves, so callers resume once the
        /// scene's canvas exists.
        /// </summary>
        public IEnumerator LoadCombatScene()
        {
            if (CombatHud == null)
                SceneManager.LoadScene(1, LoadSceneMode.Additive);
            while (CombatHud == null)
                yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// With no log and the HUD already showing it returns at once; with a log it proceeds even
        /// if already showing, so repeated log playback reuses the HUD.
        /// </summary>
        public IEnumerator ShowCombat(CombatLog log = null)
        {
            if (isShowingCombat && log == null)
                yield break;

            if (mShowingCombat != null)
            {
                mShowingCombat();
            }

            isShowingCombat = true;
            if (CombatHud == null)
                SceneManager.LoadScene(1, LoadSceneMode.Additive);
            while (CombatHud == null)
                yield return new WaitForSeconds(0.1f);
            // Moves the map back to the origin before the canvas is enabled.
            CombatMap.localPosition = Vector3.zero;

            CombatHud.GetComponent<Canvas>().enabled = true;

            RefreshTeamBtn();
            // Keeps the team button label current while the HUD is up; hideCombat removes this
            // handler.
            UserModel.Instance.userVOChanged += RefreshTeamBtn;

            Show();//此处处理底下control了
            // Turns off the UI 3D camera while combat is shown; hideCombat turns it back on.
            UI3DCamera ui3dCamera = GameObject.FindObjectOfType<UI3DCamera>();
            if (ui3dCamera) ui3dCamera.GetComponent<Camera>().enabled = false;
            // Without a log, PlayLogServer is enabled only in Normal mode. With a log it is
            // disabled for the playback, and the calling Give* method decides afterwards whether
            // to re-enable it.
            if (log == null)
            {
                if (_curCombatType != CombatType.Normal)
                {
                    M6Main.Instance.PlayLogServer.enabled = false;
                }
                else
                {
                    M6Main.Instance.PlayLogServer.enabled = true;
                }
            }
            else
            {
                M6Main.Instance.PlayLogServer.enabled = false;
                yield return M6Main.Instance.StartCoroutine(M6Main.Instance.CombatLog.Play(log));
            }
        }
        /// <summary>
        /// TeamId 0 shows the "invite" label and anything else the "team info" label, matching the
        /// branch ClickTeamBtn takes.
        /// </summary>
        public void RefreshTeamBtn()
        {
            if (UserModel.Instance.TeamId == 0)
            {
                View.InviteBtn.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "yaoqingzudui");
            }
            else
            {
                View.InviteBtn.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "duiwuxinxi");
            }
        }
        /// <summary>
        /// Set by ShowCombat and SetShowingCombat, cleared by hideCombat and Clear; it gates both
        /// ShowCombat's early exit and hideCombat.
        /// </summary>
        private bool isShowingCombat;
        /// <summary>
        /// Does nothing unless the HUD is marked as showing; otherwise it undoes ShowCombat's
        /// canvas, subscription, Show and camera steps.
        /// </summary>
        public void hideCombat()
        {
            if (isShowingCombat)
            {
                isShowingCombat = false;
                CombatHud.GetComponent<Canvas>().enabled = false;

                UserModel.Instance.userVOChanged -= RefreshTeamBtn;
                Hide();
                UI3DCamera ui3dCamera = GameObject.FindObjectOfType<UI3DCamera>();
                if (ui3dCamera) ui3dCamera.GetComponent<Camera>().enabled = true;
            }
        }

        /// <summary>
        /// Changes only the flag; the canvas, camera and RefreshTeamBtn subscription are left as
        /// they are.
        /// </summary>
        public void SetShowingCombat(bool isShow)
        {
            isShowingCombat = isShow;
        }

        /// <summary>
        /// Blocked below the AccelerateFight unlock level with a dialog naming the system and
        /// level. Past the gate, the quick-fight dialog's confirm action first rejects locally when
        /// QuickFightNum is below 1, then requests Fight.quickFight.
        /// </summary>
        public void AccelerateBattle()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_Accelerate);
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.AccelerateFight).unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(string.Format(LanguageSystem.Instance.getText("AdventureController", "gnkq"), StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.AccelerateFight).system,
                                                                      StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.AccelerateFight).unlock_lv));
                return;
            }
            DialogSystem.Instance.ShowQuickFightDlg
            (delegate ()
            {
                if (QuickFightNum < 1)
                {
                    DialogSystem.Instance.ShowNoDiamondDialog(LanguageSystem.Instance.getText("fight", "quick fight end"));
                    return;
                }
                HTTP.json(Galletor.Hunter.Framework.Config.Config.HTTPROOT + "?act=Fight.quickFight", null, delegate (GameResponse ret)
                {

                    // A response without "award" changes nothing; with one, the count is replaced
                    // by the server's remainNum, the items are shown, and the bag is reloaded.
                    if (ret.data["award"] != null)
                    {
                        QuickFightNum = (int)ret.data["award"]["remainNum"];
                        Debug.Log("jainagliajianglia j" + ret.data["award"].ToJson());
                        DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], LanguageSystem.Instance.getText("fight", "quick fight"), LanguageSystem.Instance.getText("common", "get item"), delegate
                        {
                            TopMsgController.Instance.ShowSlide(ret.data["award"]);
                        }, false, false, true);
                        PackageModel.Instance.GetBag();//更新数据
                    }
                });
            });
        }

        /// <summary>
        /// Both conditions must hold to block. For example, with unlock level 10, a level-5 player
        /// with any recharge total above 0 still gets through.
        /// </summary>
        public void WorldChatBtn()
        {
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldChat).unlock_lv && UserModel.Instance.totalRechargeDollar == 0)
            {
                DialogSystem.Instance.ShowConfirmDialog(string.Format(LanguageSystem.Instance.getText("AdventureController", "gnkq"), StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldChat).system,
                                                                      StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldChat).unlock_lv));
                return;
            }
            MainInterfaceController.Instance.Show();
        }

        /// <summary>
        /// Adds changeLv to the quick fight count; a negative change lowers it.
        /// </summary>
        public void VipLvChange(int changeLv)
        {
            QuickFightNum += changeLv;
        }

        /// <summary>
        /// Refused with a message in any non-Normal mode, so the boss list opens only during normal
        /// play.
        /// </summary>
        public void GetBossList()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_FightBoss);
            if (_curCombatType != CombatType.Normal)
            {
                TopMsgController.Instance.showMsg(LanguageSystem.Instance.getText("CombatUIController", "zdz"));
                return;
            }
            DialogSystem.Instance.ShowBossList();
        }

        /// <summary>
        /// Map boss playback has no callback; PlayLogServer is re-enabled regardless of the result.
        /// </summary>
        public IEnumerator BossFight(CombatLog log)
        {
            _curCombatType = CombatType.MapBoss;
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            M6Main.Instance.PlayLogServer.enabled = true;
            _curCombatType = CombatType.Normal;
        }

        /// <summary>
        /// With no team (TeamId 0) it creates one, otherwise it opens the current team's info.
        /// </summary>
        void ClickTeamBtn()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_Invite);
            if (UserModel.Instance.TeamId == 0)
            {
                CreateTeam();
            }
            else
            {
                GetTeamList();
            }
        }
        /// <summary>
        /// After Team.createTeam responds, confirming the success dialog chains into GetTeamList to
        /// show the new team.
        /// </summary>
        void CreateTeam()
        {
            HTTP.JsonAct("?act=Team.createTeam", null, delegate (GameResponse ret)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("fight", "team create success"), delegate
                {
                    GetTeamList();

                });
            });
        }
        void GetTeamList()
        {
            HTTP.JsonAct("?act=Team.showTeamInfo", null, delegate (GameResponse ret)
            {
                // teamAddExp is read as a string and passed with teamInfo to the team list dialog.
                string teamAddExp = ret.data["teamAddExp"].GetType<string>();
                DialogSystem.Instance.ShowTeamList(ret.data["teamInfo"], teamAddExp);
            });
        }

        public void SetInfoPanel(string title, string infotext)
        {
            View.InfoPanelGO.gameObject.SetActive(true);
            View.InfoTitle.text = title;
            View.InfoText.text = infotext;
        }

        /// <summary>
        /// An unlock_lv of 0 on the next unlock entry hides the panel. Otherwise it shows that
        /// system's icon, loaded from icon/Function/ by id, and a text with its level and name.
        /// </summary>
        public void SetUnlockSystemInfo()
        {
            UnlockSystemVO vo = StaticHttpData.Instance.GetNextUnlockSystemByLevel(UserModel.Instance.Level);
            if (vo.unlock_lv != 0)
            {
                View.UnlockSystem.gameObject.SetActive(true);
                View.UnlockSystem.transform.Find("UnlockSystemIcon").GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("icon/Function/" + vo.id);
                View.UnlockSystem.transform.Find("Back/Text").GetComponent<Text>().text = string.Format(LanguageSystem.Instance.getText("fight", "unlock system"), vo.unlock_lv, vo.system);
            }
            else
            {
                View.UnlockSystem.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Removing before adding keeps at most one CloseTowardsText subscription from this method,
        /// however often it is called.
        /// </summary>
        public void SetTowardsText()
        {
            CombatLogPlayer.Instance.SwitchMapBegin -= CloseTowardsText;
            CombatLogPlayer.Instance.SwitchMapBegin += CloseTowardsText;
            View.TowardsText.gameObject.SetActive(true);
        }

        /// <summary>
        /// Unsubscribes itself, so the text is hidden on the first map switch after SetTowardsText
        /// and later switches do nothing here.
        /// </summary>
        public void CloseTowardsText()
        {
            View.TowardsText.gameObject.SetActive(false);
            CombatLogPlayer.Instance.SwitchMapBegin -= CloseTowardsText;
        }

        /// <summary>
        /// Draws the task on the MainTask button from taskid, tasknum and taskstatus. If taskid is
        /// 0 or the quest is unknown, the "Task" child is hidden. Type 7 and 8 quests show only the
        /// name, type 15 shows player level against the target, and other types show tasknum
        /// against the target.
        /// </summary>
        public void SetMainTaskInfo()
        {
            if (taskid != 0)
            {
                QuestVO vo = StaticHttpData.Instance.GetQuest(taskid);
                if (vo != null)
                {
                    // Non-breaking spaces stop Unity's Text from wrapping the quest name at its
                    // spaces.
                    string _questName = vo.name.Replace(" ", "\u00A0");
                    // Example: tasknum 12 with vo.value 10 is stored back as 10, so progress reads
                    // 10/10.
                    if (tasknum > vo.value)
                        tasknum = vo.value;
                    // Status 1 uses the orange rich-text name with the localized progress format
                    // and turns the UV effect and any UIEffect child off.
                    if (taskstatus == 1)
                    {
                        if (vo.type == 7 || vo.type == 8)
                        {
                            View.MainTask.transform.Find("Back/Text").GetComponent<Text>().text = "<color=#E6A20C>" + _questName + "</color>";
                        }
                        else if (vo.type == 15)
                        {
                            View.MainTask.transform.Find("Back/Text").GetComponent<Text>().text = "<color=#E6A20C>" + _questName + "</color>" + string.Format(LanguageSystem.Instance.getText("fight", "main task progress"), UserModel.Instance.Level, vo.value);
                        }
                        else
                        {
                            View.MainTask.transform.Find("Back/Text").GetComponent<Text>().text = "<color=#E6A20C>" + _questName + "</color>" + string.Format(LanguageSystem.Instance.getText("fight", "main task progress"), tasknum, vo.value);
                        }
                        var t = View.MainTask.GetComponent<UIUVEffectItem>();
                        t.enabled = false;
                        if (View.MainTask.transform.Find("UIEffect") != null)
                        {
                            View.MainTask.transform.Find("UIEffect").gameObject.gameObject.SetActive(false);
                        }
                    }
                    else if (taskstatus == 2)
                    {
                        View.MainTask.transform.Find("Back/Text").GetComponent<Text>().color = Color.green;

                        var t = View.MainTask.GetComponent<UIUVEffectItem>();
                        t.enabled = true;
                        t.SetConfig(Resources.Load<Texture2D>("VFX/Textures/output 1")
                            , 4
                            , 2
                            , new Vector3(1.1f, 1.1f, 1.1f)
                            , 8
                            , 10
                            , true
                            , false
                            , new Vector3(45, 0, 0)
                            );

                        if (vo.type == 7 || vo.type == 8)
                        {
                            View.MainTask.transform.Find("Back/Text").GetComponent<Text>().text = _questName;
                        }

                        else if (vo.type == 15)
                        {
                            View.MainTask.transform.Find("Back/Text").GetComponent<Text>().text = _questName + "(" + UserModel.Instance.Level + "/" + vo.value + ")";
                        }
                        else
                        {
                            View.MainTask.transform.Find("Back/Text").GetComponent<Text>().text = _questName + "(" + tasknum + "/" + vo.value + ")";
                        }
                    }
                }
                else
                {
                    View.transform.Find("Task").gameObject.SetActive(false);
                }
            }
            else
            {
                View.transform.Find("Task").gameObject.SetActive(false);
            }
        }
        public void CloseTaskBtn()
        {
            View.MainTask.gameObject.SetActive(false);
        }
        /// <summary>
        /// Repeats Init's Task.index request to refresh the task state, notify TaskUpdateEvent, and
        /// redraw the button.
        /// </summary>
        public void SendMessage()
        {
            HTTP.JsonAct("?act=Task.index", null, delegate(GameResponse ret)
            {
                taskid = (int)ret.data["id"];
                tasknum = (int)ret.data["num"];
                taskstatus = (int)ret.data["status"];
                UserModel.Instance.TaskId = taskid;
                if(TaskUpdateEvent!=null)
                {
                    TaskUpdateEvent(taskid,tasknum,taskstatus);
                }
                SetMainTaskInfo();
            });
        }
        /// <summary>
        /// Advances locally without a server call, assuming the next quest id is taskid + 1 with
        /// progress 0 and status 1. It redraws before notifying listeners, the reverse of the order
        /// used after Task.index.
        /// </summary>
        public void NextTask()
        {
            taskid += 1;
            tasknum = 0;
            taskstatus = 1;
            SetMainTaskInfo();

            if (TaskUpdateEvent != null)
            {
                TaskUpdateEvent(taskid, tasknum, taskstatus);
            }
        }
        /// <summary>
        /// After the player confirms, it posts the chat sender's TeamId to Team.joinTeam; the
        /// response is only logged.
        /// </summary>
        public void ApplyTeam(NormalChatData data)
        {
            DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getReplaceTxt("fight", "apply team", data.UName), LanguageSystem.Instance.getText("fight", "apply team top")
                , delegate
                {
                    Debug.Log("请求了吗");
                    WWWForm fb = new WWWForm();
                    fb.AddField("teamId", data.TeamId);
                    HTTP.JsonAct("?act=Team.joinTeam", fb, delegate (GameResponse ret)
                    {
                        Debug.Log("lolololololololo" + ret.data.ToJson());
                    });
                });
        }
        /// <summary>
        /// The button is visible only when the caller asks for it and the Worship activity switch
        /// is on.
        /// </summary>
        public void ShowRankActiviBtn(bool show)
        {
            View.RankActiviBtn.gameObject.SetActive(show && ActivitySwitch.Instance.GetSwitch(ActivityTypeMenu.Worship));
        }

        /// <summary>
        /// Only clears the continue flags of the world boss and endless models; the HUD and mode
        /// are left for those flows to change.
        /// </summary>
        void ExitSpecialBattle()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_ExitBtn);
            WorldBossModel.Instance.continueBossFight = false;
            EndlessModel.Instance.continueEndlessFight = false;
        }
        /// <summary>
        /// Sets HUD button visibility for the current mode. Special modes hide the boss,
        /// accelerate, invite, task and unlock elements and close other HUD panels. Only WorldBoss
        /// and Endless show ExitBtn and SingleBoss hides it, while the remaining special modes
        /// leave ExitBtn as it was.
        /// </summary>
        void ShowBtnUse()
        {
            switch (_curCombatType)
            {
                case CombatType.Abattoir:
                case CombatType.Leaderboard:
                case CombatType.Tower:
                    View.FightBossBtn.gameObject.SetActive(false);
                    View.AccelerateBtn.gameObject.SetActive(false);
                    View.MainTask.gameObject.SetActive(false);
                    View.UnlockSystem.gameObject.SetActive(false);
                    View.InviteBtn.gameObject.SetActive(false);

                    HUDController.Instance.CloseOtherPanel();
                    break;
                case CombatType.WorldBoss:
                case CombatType.Endless:
                    View.ExitBtn.gameObject.SetActive(true);
                    View.InviteBtn.gameObject.SetActive(false);
                    View.FightBossBtn.gameObject.SetActive(false);
                    View.AccelerateBtn.gameObject.SetActive(false);
                    View.MainTask.gameObject.SetActive(false);
                    View.UnlockSystem.gameObject.SetActive(false);
                    HUDController.Instance.CloseOtherPanel();
                    break;
                case CombatType.SingleBoss:
                    View.ExitBtn.gameObject.SetActive(false);
                    View.InviteBtn.gameObject.SetActive(false);
                    View.FightBossBtn.gameObject.SetActive(false);
                    View.AccelerateBtn.gameObject.SetActive(false);
                    View.MainTask.gameObject.SetActive(false);
                    View.UnlockSystem.gameObject.SetActive(false);
                    HUDController.Instance.CloseOtherPanel();
                    break;
                case CombatType.SenceCopy:
                case CombatType.SocietySence:
                case CombatType.VipSence:
                    View.FightBossBtn.gameObject.SetActive(false);
                    View.AccelerateBtn.gameObject.SetActive(false);
                    View.InviteBtn.gameObject.SetActive(false);
                    View.MainTask.gameObject.SetActive(false);
                    View.UnlockSystem.gameObject.SetActive(false);
                    HUDController.Instance.CloseOtherPanel();
                    break;
                case CombatType.MapBoss:
                    View.FightBossBtn.gameObject.SetActive(false);
                    View.MainTask.gameObject.SetActive(false);
                    View.UnlockSystem.gameObject.SetActive(false);
                    View.AccelerateBtn.gameObject.SetActive(false);
                    View.InviteBtn.gameObject.SetActive(false);
                    HUDController.Instance.CloseOtherPanel();
                    break;
                // Normal restores the buttons, hides the info panel and exit button, reopens the
                // other HUD panels, and redraws the unlock and task info.
                case CombatType.Normal://普通战斗中
                    View.FightBossBtn.gameObject.SetActive(true);
                    View.AccelerateBtn.gameObject.SetActive(true);
                    View.InviteBtn.gameObject.SetActive(true);
                    View.InfoPanelGO.gameObject.SetActive(false);
                    View.ExitBtn.gameObject.SetActive(false);
                    View.MainTask.gameObject.SetActive(true);
                    HUDController.Instance.OpenOtherPanel();
                    if (StaticHttpData.Instance.GetNextUnlockSystemByLevel(UserModel.Instance.Level) != null)
                    {
                        SetUnlockSystemInfo();
                    }
                    SetMainTaskInfo();
                    break;

                
            }
        }

        /// <summary>
        /// jd is not read. It returns false until user info and static data are loaded, then
        /// compares the current stage NPC's level with the player's. For example, NPC level 20 and
        /// player level 25 gives true.
        /// </summary>
        public bool ValidateShowCombatUIButton(JsonData jd) {
            if(!UserModel.Instance.HasUserInfo || !StaticHttpData.Instance.hasSetEnd)
                return false;
            SenceVO senceVo =  StaticHttpData.Instance.GetSence(UserModel.Instance.CurrentStage);
            NpcVO npcVo = StaticHttpData.Instance.GetNpc(senceVo.npc_id);
            if(npcVo.lv <= UserModel.Instance.Level){
                return true;
            }
            return false;
        }

        #endregion

        #region init

        /// <summary>
        /// Subscribes the combat-button notice to user updates, loads the task state, and draws the
        /// unlock info. It rebinds every HUD button, clearing each one's listeners first so
        /// repeated calls do not stack handlers.
        /// </summary>
        public void Init()
        {
            //订阅用户信息更新事件
            UserModel.Instance.userVOChanged += () =>
            {
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_CombatBtn.ToString(), ValidateShowCombatUIButton(null));
            };
            // 打开任务面板
            View.MainTask.GetComponent<Button>().onClick.RemoveAllListeners();
            // Opens the task dialog with the field values current at click time, not at bind time.
            View.MainTask.GetComponent<Button>().onClick.AddListener(delegate
            {
                AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_MainTask);
                DialogSystem.Instance.ShowMainTaskDialog(taskid, tasknum, taskstatus);
            });

            // Same request and handling as SendMessage: store the task fields, mirror taskid into
            // UserModel, notify listeners, then redraw.
            HTTP.JsonAct("?act=Task.index", null, delegate(GameResponse ret)
            {
                taskid = (int)ret.data["id"];
                tasknum = (int)ret.data["num"];
                taskstatus = (int)ret.data["status"];
                UserModel.Instance.TaskId = taskid;
                if (TaskUpdateEvent != null)
                {
                    TaskUpdateEvent(taskid, tasknum, taskstatus);
                }

                SetMainTaskInfo();
            });


            SetUnlockSystemInfo();

            // 去掉原先的绑定
            View.FightBossBtn.onClick.RemoveAllListeners();
            View.AccelerateBtn.onClick.RemoveAllListeners();
            View.InviteBtn.onClick.RemoveAllListeners();
            View.ChatBtn.onClick.RemoveAllListeners();
            View.RankActiviBtn.onClick.RemoveAllListeners();
            // 重新绑定下面按钮的事件
            View.AccelerateBtn.onClick.AddListener(() => { AccelerateBattle(); });//进行加速战斗
            View.FightBossBtn.onClick.AddListener(GetBossList);
            View.InviteBtn.onClick.AddListener(ClickTeamBtn);
            View.ChatBtn.onClick.AddListener(() => { WorldChatBtn(); });
            View.RankActiviBtn.onClick.AddListener(() => { DialogSystem.Instance.ShowRankActiviDlg(); });

            View.Ranking.onClick.RemoveAllListeners();
            View.Ranking.onClick.AddListener(() => { ShowLeaderoardView(); });

            View.ExpBtn.onClick.RemoveAllListeners();
            View.ExpBtn.onClick.AddListener(() =>
            {
                DialogSystem.Instance.ShowCombatExpDialog();
            });

            View.AllEmailBtn.onClick.RemoveAllListeners();
            View.AllEmailBtn.onClick.AddListener(() =>
            {
                MailController.Instance.Show(true);
            });

            View.FriendsBtn.onClick.RemoveAllListeners();
            View.FriendsBtn.onClick.AddListener(() =>
            {
                SocialController.Instance.Init(SocialController.SocialType.Friend, WorshipType.lv);
            });

            View.AllRanking.onClick.RemoveAllListeners();
            View.AllRanking.onClick.AddListener(() =>//显示additional rank view
            {
                SocialController.Instance.Init(SocialController.SocialType.Worship, WorshipType.lv);
            });

            View.TaskBtn.onClick.RemoveAllListeners();
            View.TaskBtn.onClick.AddListener(() =>
            {
                TaskController.Instance.Show();
            });

            View.ExitBtn.onClick.RemoveAllListeners();
            View.ExitBtn.onClick.AddListener(ExitSpecialBattle);

            View.MoveBtn.onClick.RemoveAllListeners();
            View.MoveBtn.onClick.AddListener(SetMoveBtn);
        }

        /// <summary>
        /// Blocked below the Leaderboard unlock level with a dialog naming the system and level;
        /// otherwise it opens the challenge leaderboard.
        /// </summary>
        public void ShowLeaderoardView()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.LeaderboardViewShow);

            UnlockSystemVO vo = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Leaderboard);
            if(UserModel.Instance.Level < vo.unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getReplaceTxt("common", "lock system tips", vo.system, vo.unlock_lv));
                return;
            }
            LeaderboardController.Instance.Show(LeaderboardType.Challenge);
        }

        #endregion

        #region static

        private bool isShowBotton = true;
                        
        /// <summary>
        /// If a combat log exists, it stops the server stream, hides the HUD and clears the log
        /// first. It then resets the showing flag and mode; setting the mode to Normal runs
        /// ShowBtnUse's Normal branch.
        /// </summary>
        public void Clear()
        {
            if (M6Main.Instance.CombatLog != null)
            {// 清除上次战斗日志的东西
                M6Main.Instance.PlayLogServer.enabled = false;
                hideCombat();
                M6Main.Instance.CombatLog.Clear();
            }
            isShowingCombat = false;
            _curCombatType = CombatType.Normal;// 清除过程中重置一下状态
            
            isShowBotton = true;
        }

        public bool IsShowingCombat
        {
            get
            {
                return isShowingCombat;
            }
        }

        private Transform combatMap;
        /// <summary>
        /// Looks up "Map" lazily and caches it; it returns null until the combat scene is loaded.
        /// Unity's null comparison makes a destroyed cached object be looked up again.
        /// </summary>
        public Transform CombatMap
        {
            get
            {
                if (combatMap == null && GameObject.Find("Map") != null)
                    combatMap = GameObject.Find("Map").transform;
                return combatMap;
            }
        }

        private Transform combatHud;
        /// <summary>
        /// Cached lookup of the HUD canvas; ShowCombat and LoadCombatScene poll this until the
        /// additively loaded scene provides it.
        /// </summary>
        public Transform CombatHud
        {
            get
            {
                if (combatHud == null && GameObject.Find("Canvas - CombatHud") != null)
                    combatHud = GameObject.Find("Canvas - CombatHud").transform;
                return combatHud;
            }
        }        

        /// <summary>
        /// After the base show, the HUD is limited to the player bar, top buttons and bottom area.
        /// </summary>
        public override void Show()
        {
            base.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar 
                | HUDViewState.TopBtns
                | HUDViewState.Bottom);
        }

        /// <summary>
        /// The single shared controller created by the static initializer.
        /// </summary>
        public static CombatUIController Instance
        {
            get
            {
                return mInstance;
            }
        }

        #endregion
    }
}
