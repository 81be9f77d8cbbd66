using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// 修罗场: teams of three matched against each other. Keeps the player's team, the open teams
    /// and the fights waiting to be replayed.
    /// </summary>
    public class AbattoirModel : Singleton<AbattoirModel>, IModel
    {
        /// <summary>
        /// The player's team; null when the player is in none.
        /// </summary>
        public AbattoirVO AbattoirVO { get; private set; }

        public bool IsOpen { get; private set; }

        /// <summary>
        /// The rewards on the main page, each "itemId_num" or "itemId_num_level".
        /// </summary>
        public string[] AwardItem { get; private set; }

        public int currentScore;

        private int _myRank;

        public SenceCopyTeamVO[] AbattoirTeams { get; private set; }

        public event Action ChangedEvent;

        /// <summary>
        /// 请求主界面数据
        /// </summary>
        public void RequestMain(Action callback)
        {
            HTTP.JsonAct("?act=Abattoir.main", null, (ret) =>
            {
                IsOpen = (bool)ret.data["isOpen"];
                string award = ret.data["award"] != null ? (string)ret.data["award"] : string.Empty;
                AwardItem = award.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                currentScore = (int)ret.data["score"];
                _myRank = (int)ret.data["rank"];
                SetTeam(ret.data["teamInfo"]);
                callback();
            });
        }

        public void RequestTeamList(Action callback)
        {
            HTTP.JsonAct("?act=Abattoir.getTeamList", null, (ret) =>
            {
                AbattoirTeams = ret.data["teamList"].GetType<SenceCopyTeamVO[]>();
                callback();
            });
        }

        /// <summary>
        /// 创建队伍: fightVal is the power a member needs, passwd may be empty.
        /// </summary>
        public void CreateTeam(int fightVal, string passwd)
        {
            WWWForm form = new WWWForm();
            form.AddField("fightVal", fightVal);
            form.AddField("passwd", passwd);
            HTTP.JsonAct("?act=Abattoir.createTeam", form, (ret) => { JoinedTeam(ret.data["teamInfo"]); });
        }

        /// <summary>
        /// 加入队伍, from the team list or an invitation.
        /// </summary>
        public void AddTeam(long teamId, string passwd)
        {
            WWWForm form = new WWWForm();
            form.AddField("teamId", teamId.ToString());
            form.AddField("passwd", passwd);
            HTTP.JsonAct("?act=Abattoir.join", form, (ret) => { JoinedTeam(ret.data["teamInfo"]); });
        }

        /// <summary>
        /// 快速加入: the server picks a team that takes the player.
        /// </summary>
        public void FastAddTeam()
        {
            HTTP.JsonAct("?act=Abattoir.fastJoin", null, (ret) => { JoinedTeam(ret.data["teamInfo"]); });
        }

        public void ExitTeam()
        {
            HTTP.JsonAct("?act=Abattoir.quit", null, (ret) => { SetTeam(null); });
        }

        /// <summary>
        /// 踢出队伍: the member leaves the local list once the server agrees.
        /// </summary>
        public void KickTeam(long uid)
        {
            WWWForm form = new WWWForm();
            form.AddField("toId", uid.ToString());
            HTTP.JsonAct("?act=Abattoir.kick", form, (ret) =>
            {
                AbattoirVO.memberList = AbattoirVO.memberList.Where(member => member.uid != uid).ToArray();
                if (ChangedEvent != null) ChangedEvent();
            });
        }

        /// <summary>
        /// 召集队员: type 0 calls the guild, 1 the friends.
        /// </summary>
        public void SocietyTeamCall(int type)
        {
            WWWForm form = new WWWForm();
            form.AddField("type", type);
            HTTP.JsonAct("?act=Abattoir.teamCall", form, (ret) =>
            {
                TopMsgController.Instance.showMsg(Singleton<LanguageSystem>.Instance.getText("Abattoir", "call sent"));
            });
        }

        public long GetLeaderId()
        {
            return AbattoirVO == null ? 0 : AbattoirVO.teamLeader;
        }

        /// <summary>
        /// The player's own entry for the ranking: from the team when the player is in one, else
        /// made from the user data and the score of the main page.
        /// </summary>
        public AbattoirMemberVO GetCurrentUserInfo()
        {
            UserModel user = Singleton<UserModel>.Instance;
            long uid = long.Parse(user.Uid);
            if (AbattoirVO != null)
            {
                AbattoirMemberVO self = AbattoirVO.memberList.FirstOrDefault(member => member.uid == uid);
                if (self != null) return self;
            }
            return new AbattoirMemberVO
            {
                uid = uid,
                name = user.UserName,
                lv = user.Level,
                viplv = user.Viplv,
                fightVal = user.MilitaryPower,
                score = currentScore,
                rank = _myRank
            };
        }

        #region 匹配与战斗
        private readonly Queue<SenceCopyModel.FightIdEntity> _fightQueue = new Queue<SenceCopyModel.FightIdEntity>();
        private bool _isContinue;
        private bool _hasMatch;

        /// <summary>
        /// 开始匹配 (leader only), like any special fight only from the normal one. A reply with a
        /// fightId has found the other team at once and the fight is played; otherwise the waiting
        /// dialog counts down.
        /// </summary>
        public void StartMatch()
        {
            // Blocks repeated start requests until the server answers.
            if (_hasMatch || !CombatUIController.Instance.CanCombatSpecial) return;
            _hasMatch = true;
            HTTP.JsonAct("?act=Abattoir.startMatch", null, (ret) =>
            {
                _hasMatch = false;
                if (ret.data != null && ret.data.ContainsKey("fightId"))
                {
                    bool isContinue = ret.data["isContinue"] != null && (bool)ret.data["isContinue"];
                    _fightQueue.Enqueue(new SenceCopyModel.FightIdEntity((string)ret.data["fightId"], isContinue));
                    ShowFight(true);
                }
                else
                {
                    AbattoirMatchDialog dialog = MonoView.Create<AbattoirMatchDialog>().View;
                    dialog.Init(AbattoirMatchDialog.MathDlgType.Abattoir);
                    DialogSystem.Instance.Show(dialog);
                }
            });
        }

        public void CancelMatch()
        {
            HTTP.JsonAct("?act=Abattoir.cancelMatch", null, (ret) => { _hasMatch = false; });
        }

        /// <summary>
        /// 播放战斗: replays the next queued fight when no combat is running, or at once when
        /// forced. Returns whether a fight was waiting.
        /// </summary>
        public bool ShowFight(bool force = false)
        {
            if (_fightQueue.Count == 0) return false;

            var type = CombatUIController.Instance.CurCombatType;
            if (type == CombatType.None || force)
            {
                var fightEntity = _fightQueue.Dequeue();
                _isContinue = fightEntity.IsContinue;
                WWWForm form = new WWWForm();
                form.AddField("fid", fightEntity.FightId);
                HTTP.JsonAct("?act=Fight.replay", form, (ret) =>
                {
                    var log = ret.Data["fightResult"].GetType<CombatLog>();
                    DialogSystem.Instance.ShowAbattoirBattleDlg(log.playerList, AbattoirMatchDialog.MathDlgType.Abattoir, () =>
                    {
                        M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveAbattoirBossData(log, _isContinue, BattleEnd));
                    });
                });
            }
            return true;
        }

        /// <summary>
        /// 战斗结束: the score moved, so the main page is fetched again.
        /// </summary>
        private void BattleEnd()
        {
            RequestMain(() =>
            {
                if (ChangedEvent != null) ChangedEvent();
            });
        }
        #endregion

        /// <summary>
        /// A team joined from outside the abattoir page, e.g. through an invitation, opens it.
        /// </summary>
        private void JoinedTeam(JsonData teamInfo)
        {
            SetTeam(teamInfo);
            var adventure = AdventureController.Instance;
            if (!adventure.IsViewAlive || !adventure.View.AbattoirView.isActiveAndEnabled)
            {
                adventure.Show(ModuleEnum.Abattoir);
            }
        }

        /// <summary>
        /// The server sends an empty array for no team, so only an object is read as one.
        /// </summary>
        private void SetTeam(JsonData teamInfo)
        {
            AbattoirVO = teamInfo != null && teamInfo.IsObject ? teamInfo.GetType<AbattoirVO>() : null;
            if (ChangedEvent != null) ChangedEvent();
        }
    }
}
