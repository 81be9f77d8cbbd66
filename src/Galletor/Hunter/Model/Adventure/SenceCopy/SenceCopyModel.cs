/*
 * Handles the team copy mode. Requests for the main list, team lists, creating, joining and
 * quitting teams, starting the fight, inviting and sweeping go through HTTP.JsonAct and hand their
 * results to callbacks. Fight ids passed to NewFight are queued and replayed one at a time by
 * ShowFight when no combat is showing; each replay goes to the combat UI with its continue flag
 * and the callback from SetCallback. SetFightQueue loads the copy's monsters, and SetSenceCopyInfo
 * renders their progress into the combat info panel, advancing one monster per call. Creating or
 * joining a team arms isfirstTime, so the first fight after that refreshes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using System;
using Galletor.Hunter.View;
using Galletor.Hunter.Config;
using Galletor.Hunter.Combat.Data;

namespace Galletor.Hunter.Model.Adventure.SenceCopy
{
    public class SenceCopyModel : Singleton<SenceCopyModel>, IModel
    {
        #region 定义
        //定义FightId,也只有在可以立即打的才会进入这队列，比如组队怎么可以弹出去
        public class FightIdEntity
        {
            public string FightId;
            public bool IsContinue;
            public FightIdEntity(string fightId, bool isContinue)
            {
                FightId = fightId;
                IsContinue = isContinue;
            }
        }
        //共用FightId队列
        private Queue<FightIdEntity> _fightQueue = new Queue<FightIdEntity>();
        /// <summary>
        /// Index into _FightNpcs of the monster being fought. SetFightQueue resets it to 0, and
        /// each SetSenceCopyInfo call increments it.
        /// </summary>
        private int _currentNpc;

        /// <summary>
        /// Continue flag of the fight dequeued last. It is read when that fight's replay reply
        /// arrives, so a later dequeue before the reply overwrites it.
        /// </summary>
        private bool _isContinue;
        /// <summary>
        /// Set by SetCallback and passed to the combat UI with every replay.
        /// </summary>
        private Action _callback;
        //怪物信息队列
        private List<NpcVO> _FightNpcs = new List<NpcVO>();
        //self-defined
        public event Action<bool> MemberChanged;
        //func-defind
        public event Action<string> NewFightEvent;

        #endregion
        #region 功能函数
        //self-defind
        /// <summary>
        /// 清空战斗列表
        /// </summary>
        public void Clear()
        {
            // Drops pending fight ids but keeps the monster list and its index.
            _isContinue = false;
            _fightQueue.Clear();
        }
        #endregion
        #region SC.fight与推送初始化等状态的数据
        public void NewJoin(int num, bool isFull, bool isLeader)
        {
            // Listeners learn whether the team is full. Only the leader of a full team gets the
            // prompt whose confirm button opens the copy view.
            if (MemberChanged != null) MemberChanged(isFull);

            if (isFull && isLeader)
            {
                DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getText("SenceCopyModel", "fbkjkq"),
                                                       Singleton<LanguageSystem>.Instance.getText("SenceCopyModel", "ts"),
                                                       () => AdventureController.Instance.Show(ModuleEnum.SenceCopy)
                );
            }
        }
        /// <summary>
        /// Set by the create and join replies, and cleared after the first NewFight that follows.
        /// </summary>
        bool isfirstTime;//第一次加入队伍
        public void NewFight(string fightId, bool isContinue)
        {
            FightIdEntity fie = new FightIdEntity(fightId, isContinue);
            _fightQueue.Enqueue(fie);
            // The id is queued first and a replay is tried at once, so it plays now if no combat
            // is showing and otherwise waits in the queue for a later ShowFight.
            ShowFight();
            //已经加入队伍的时候，不需要初始化，但是
            if (isfirstTime)
            {
                // Refreshes the info panel only on the first fight after joining or creating; this
                // also advances the monster index.
                SetSenceCopyInfo();
                isfirstTime = false;
            }
        }
        /// <summary>
        /// 弹出战报
        /// </summary>
        /// <param name="force">战中和界面是否要强制弹出,比如当前onGame,原来已经弹出界面再弹出没意义</param>
        /// <returns>是否没战斗</returns>
        public bool ShowFight(bool force = false)
        {
            // Returns false only for an empty queue. It also returns true when entries remain
            // queued because a combat is showing and nothing was dequeued.
            if (_fightQueue.Count == 0) return false;

            var type = CombatUIController.Instance.CurCombatType;

            // force replays the next fight even while a combat type is active.
            if (type == CombatType.None || force)
            {
                WWWForm form = new WWWForm();
                FightIdEntity fie = _fightQueue.Dequeue();
                _isContinue = fie.IsContinue;
                form.AddField("fid", fie.FightId);
                // Requests the replay of the dequeued fight id, reads the combat log from
                // fightResult, and runs the combat UI coroutine on M6Main with the continue flag
                // and the stored callback.
                HTTP.JsonAct("?act=Fight.replay", form, (ret) =>
                {
                    var combatData = ret.Data["fightResult"].GetType<CombatLog>();
                    M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveSenceCopyBossData(combatData, _isContinue, _callback));

                });
            }
            return true;
        }


        #endregion

        #region SC.main,teamList和(mopup)到下
        /// <summary>
        /// 请求主界面数据．并进行初始化
        /// </summary>
        /// <param name="callback"></param>
        public void RequestMain(Action<SenceCopyVO> callback)
        {
            HTTP.JsonAct("?act=SenceCopy.main", null, (ret) =>
            {
                var resp = ret.Data.GetType<SenceCopyVO>();
                callback(resp);
            });
        }
        public void RequestTeamList(int sid, Action<SenceCopyTeamVO[]> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", sid);
            HTTP.JsonAct("?act=SenceCopy.getTeamList", form, (ret) =>
            {
                // The dialog-refresh event is raised with the adventure view only after the
                // callback has received the list.
                var resp = ret.Data["teamList"].GetType<SenceCopyTeamVO[]>();
                callback(resp);
                //刷新列表显示
                EventManager.Instance.TriggerEvent(EventKey.OnDialogShowByServerData, AdventureController.Instance.View);
            });
        }
        public void RequestCreateTeam(int senceId, int fightVal, string passwd, Action<SenceCopyVO> callback)
        {
            var form = new WWWForm();
            form.AddField("senceId", senceId);
            form.AddField("fightVal", fightVal);
            form.AddField("passwd", passwd);
            HTTP.JsonAct("?act=SenceCopy.create", form, (ret) =>
            {
                var resp = ret.Data.GetType<SenceCopyVO>();
                // The sid in the reply is overwritten with the requested senceId before the
                // callback sees it.
                resp.sid = senceId;
                callback(resp);
                //创建队伍就类似加入队伍
                isfirstTime = true;
            });
        }
        public void RequestJoinTeam(long teamId, string passwd, Action<SenceMemberVO[]> callback)
        {
            var form = new WWWForm();
            form.AddField("teamId", teamId.ToString());
            form.AddField("passwd", passwd);
            HTTP.JsonAct("?act=SenceCopy.join", form, (ret) =>
            {
                Debug.Log("是不是第一次加入队伍");
                isfirstTime = true;
                Debug.Log(ret.data.ToJson());
                //返回的memberList里有我..
                callback(ret.Data["memberList"].GetType<SenceMemberVO[]>());
            });
        }
        /// <summary>
        /// 退出队伍，并且返回队伍列表用于显示
        /// </summary>
        /// <param name="senceId"></param>
        /// <param name="callback"></param>
        public void RequestQuitTeam(int senceId, Action<SenceCopyTeamVO[]> callback)
        {
            Debug.Log("发送请求了吗");
            var form = new WWWForm();
            // The quit request carries no fields. senceId is used only to reload the team list
            // afterwards, so the callback receives the refreshed list rather than the quit reply.
            HTTP.JsonAct("?act=SenceCopy.quit", form, (ret) =>
            {
                Debug.Log(ret.data.ToJson());
                RequestTeamList(senceId, callback);
            });
        }

        //监听战斗结束后弹出星数界面
        public void SetCallback(Action callback)
        {
            _callback = callback;
        }
        /// <summary>
        /// 队长开始副本
        /// </summary>
        public void RequestFight()
        {
            // The fight request is sent only when the combat jump dialog runs its action. The
            // reply is logged only when combat logging is on and is not otherwise read here.
            DialogSystem.Instance.CombatJumpDialog(Singleton<LanguageSystem>.Instance.getText("SenceCopyModel", "fbkjtz"), () =>
             {
                 Debug.Log("HOOHOOHOOHOOHOO");
                 HTTP.JsonAct("?act=SenceCopy.fight", null, (ret) =>
                 {
                     if (M6Main.Instance.mShowCombatLog) Debug.Log("SENCECOPY_FIGHT！ " + ret.Data.ToJson());
                 });

             });

        }
        #endregion

        #region bossinfo情况





        #region 副本bossinfo情况

        /// <summary>
        /// 设置战斗队列
        /// </summary>
        public void SetFightQueue(string monsters)
        {
            // monsters is a ';'-separated list of npc ids; for example "101;102;" gives two
            // monsters, because the trailing empty entry is skipped. Each non-empty entry must
            // parse as an int, or int.Parse throws.
            string[] boss = monsters.Split(';');

            // Loading a new monster list also discards pending fight ids.
            _fightQueue.Clear();
            _FightNpcs.Clear();
            for (int i = 0; i < boss.Length; i++)
            {
                if (string.IsNullOrEmpty(boss[i])) continue;
                var npc = Singleton<StaticHttpData>.Instance.GetNpc(int.Parse(boss[i]));
                _FightNpcs.Add(npc);
            }
            _currentNpc = 0;
        }
        //设置此时的BOSS
        /// <summary>
        /// 显示怪物(战斗状态进行):未上阵的为灰色，上阵的为黑色?
        /// </summary>
        public void SetSenceCopyInfo()
        {
            if (_FightNpcs == null) return;
            string monstersText = string.Empty;
            // Monsters before _currentNpc are listed as done (1/1) in the first color, the one at
            // _currentNpc as current (0/1), and later ones as pending. With three monsters and
            // _currentNpc = 1, the text shows one done, one current and one pending, and
            // _currentNpc then becomes 2.
            for (int i = 0; i < _currentNpc; i++)
            {
                // Stops the done list at the end when the index has already passed every monster.
                if (i >= _FightNpcs.Count) break;
                monstersText += string.Format("<color=#57F10B>{0}（1/1）</color>\n", _FightNpcs[i].name);
            }
            if (_currentNpc < _FightNpcs.Count)
            {
                monstersText += string.Format("<color=#E41401>{0}（0/1）</color>\n", _FightNpcs[_currentNpc].name);
            }
            for (int i = _currentNpc + 1; i < _FightNpcs.Count; i++)
            {
                monstersText += string.Format("<color=#B8B8B8>{0}（0/1）</color>\n", _FightNpcs[i].name);
            }
            // The index advances on every call. Once it passes the end, every monster is listed as
            // done and no current or pending line appears.
            _currentNpc++;

            CombatUIController.Instance.SetInfoPanel(Singleton<LanguageSystem>.Instance.getText("SenceCopyModel", "fbnd"), monstersText);
        }
        #endregion






        /// <summary>
        /// 邀请好友进副本
        /// </summary>
        public void RequestInvite(Action callback)
        {
            // The callback runs on a successful reply; no reply data is read.
            HTTP.JsonAct("?act=SenceCopy.teamCall", null, (ret) =>
            {
                //刷新队伍情况
                callback();
            });
        }
        /// <summary>
        /// 副本扫荡
        /// </summary>
        public void SenceMopUp(Action callback)
        {
            HTTP.JsonAct("?act=SenceCopy.mopup", null, (ret) =>
            {
                //刷新副本列表
                if (callback != null) callback();

                #region 副本扫荡，弹出奖励界面，和常规的打boss奖励还不一样
                // Shows the award in a get-item dialog, whose action shows the slide message for
                // the same award.
                DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], Singleton<LanguageSystem>.Instance.getText("EndlessView", "sweep"), Singleton<LanguageSystem>.Instance.getText("common", "get item2"), new Action(() =>
                {
                    Galletor.Hunter.Controller.TopMsg.TopMsgController.Instance.ShowSlide(ret.data["award"]);
                }), false, false, true, string.Empty);
                #endregion


                // The package change is applied only when the reply carries one.
                if (ret.data["packageChange"] != null)
                {
                    PackageChangeVO packageChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packageChange);
                }
            }
            );
        }
        #endregion
    }
}
