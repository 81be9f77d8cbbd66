/*
 * Keeps client-side state for the society manor battle and wraps its GulidFight server actions.
 * The map list and held count are cached after the first load, and that first load also refreshes
 * team info. The current team (_teamMemberList) and current map id are replaced from server
 * replies, and ChangedEvent tells listeners about team changes. Fight replays queue in _fightQueue
 * and play one at a time when no combat UI is active; each finished replay reports fightOver to
 * the server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Controller.CombatUI;
using System.Linq;
using LitJson;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Model.Society
{
	//军团领地
	public class SocietyManorModel : Singleton<SocietyManorModel>, IModel
	{
		public int ManorStartTime;//军团领地战开始时间
		public int ManorEndTime;//军团领地战结束时间
		/// <summary>
		/// Both bounds are strict, so at exactly ManorStartTime or ManorEndTime the battle counts
		/// as not started.
		/// </summary>
		public bool isManorStart { get { return TimeManager.NowServer > ManorStartTime&&
					TimeManager.NowServer < ManorEndTime; } }
		/// <summary>
		/// This checks the members array; KickTeam edits memberList, a different field.
		/// </summary>
		public bool hasTeam { get { return TeamMemberList != null && TeamMemberList.members.Length > 0; } }
		//地图信息
		private List<JsonData> mapInfoList;
		private int alreadyHoldNum;
		//队伍成员列表
		private SocietyManorTeamVO _teamMemberList;
		public SocietyManorTeamVO TeamMemberList { get { return _teamMemberList; } }
		private bool hasMatch;

		public long GetLeaderId()
		{
			// With no team, or a team with no members, the leader id is reported as 0.
			if (_teamMemberList == null || _teamMemberList.members.Length<1)
			{
				return 0;
			}
			return _teamMemberList.teamLeader;
		}

		/// <summary>
		/// 初始化地图信息
		/// </summary>
		/// <param name="callback"></param>
		public void InitManorMap(Action<List<JsonData>,int> callback)
		{
			// After the first load, the cached list and count are returned synchronously with no
			// request; only SetVONull(true) clears the cache.
			if (mapInfoList != null)
			{

				callback(mapInfoList, alreadyHoldNum);
				return;
			}
			HTTP.JsonAct("?act=GulidFight.main", null, (ret) =>
			{
				mapInfoList = ret.data["list"].asList();
				this.alreadyHoldNum = (int)ret.data["alreadyHold"];
				// Team info is requested without waiting, so the callback runs before the team
				// data arrives.
				GetTeamInfo();
				callback(mapInfoList, alreadyHoldNum);
			});
		}
		//获取队伍信息
		public void GetTeamInfo(Action callback = null)
		{
			HTTP.JsonAct("?act=GulidFight.getMyTeam", null, (ret) =>
			 {
				 // A missing teamInfo or a JSON array counts as having no team. An object is
				 // deserialized, and the current map is switched to the team's sid.
				 if (ret.data["teamInfo"] != null && !ret.data["teamInfo"].IsArray)
				 {
					 _teamMemberList = ret.data["teamInfo"].GetType<SocietyManorTeamVO>();
					 _currentMap = _teamMemberList.sid;
				 }
				 else
				 {
					 _teamMemberList = null;
				 }
				 // ChangedEvent fires whether or not a team was found, and before the optional
				 // callback.
				 if (ChangedEvent != null) ChangedEvent();
				 if (callback != null) callback();
			 });
		}

		//获取成员信息
		public void GetSociatyScoreDetail(int sid,
			int sociatyId,
			int start,
			int end,
			Action<List<SocietyManorTeamVO>> callback)
		{
			WWWForm post = new WWWForm();
			post.AddField("sid", sid);
			post.AddField("sociatyId", sociatyId);
			post.AddField("start", start);
			post.AddField("end", end);

			HTTP.JsonAct("?act=GulidFight.getGulidTeamRank", post, (ret) =>
			{
				List<SocietyManorTeamVO> list = ret.data["list"].GetType<SocietyManorTeamVO[]>().ToList();
				callback(list);
			});

		}

		//获取队伍战斗详细信息
		public void GetManorTeamDetail(long teamId, Action<SocietyManorTeamVO> callback)
		{
			WWWForm post = new WWWForm();
			post.AddField("teamId", teamId.ToString());

			HTTP.JsonAct("?act=GulidFight.getTeamDetail", post, (ret) =>
			 {
				 var TeamMember = ret.data["teamInfo"].GetType<SocietyManorTeamVO>();
				 callback(TeamMember);
			 });
		}
		//开始匹配
		public void StartMatch()
		{
			// hasMatch blocks repeat start requests until the server answers; CancelMatch does not
			// reset it.
			if (hasMatch)
			{
				return;
			}

			hasMatch = true;
			HTTP.JsonAct("?act=GulidFight.startMatch", null, (ret) =>
			 {
				 hasMatch = false;
			 });

		}
		//取消匹配
		public void CancelMatch()
		{
			HTTP.JsonAct("?act=GulidFight.cancelMatch", null, (ret) =>
			 {

			 });
		}

		//创建队伍 调用创建队伍后进入队伍界面
		public void CreateTeam(int sid, int fightVal, string pswdStr)
		{
			WWWForm post = new WWWForm();
			post.AddField("sid", sid);
			post.AddField("fightVal", fightVal);
			post.AddField("passwd", pswdStr);

			HTTP.JsonAct("?act=GulidFight.createTeam", post, (ret) =>
			 {
				 // This follows the same team-parsing rule as GetTeamInfo, then opens the team
				 // view on the resulting current map.
				 if (ret.data["teamInfo"] != null && !ret.data["teamInfo"].IsArray)
				 {
					 _teamMemberList = ret.data["teamInfo"].GetType<SocietyManorTeamVO>();
					 _currentMap = _teamMemberList.sid;

				 }
				 else
				 {
					 _teamMemberList = null;
				 }
				 Controller.Society.SocietyController.Instance.View.SocietyManorPanel.ShowTeamView(GetCurrentMap());
				 if (ChangedEvent != null) ChangedEvent();
			 });
		}

		//加入队伍
		public void AddTeam(long teamId, string passwd)
		{
			WWWForm post = new WWWForm();
			post.AddField("teamId", teamId.ToString());
			post.AddField("passwd", passwd);

			HTTP.JsonAct("?act=GulidFight.join", post, (ret) =>
			{
                // The join reply itself is not parsed; team state is refetched, and only then does
                // the team view open.
                GetTeamInfo(() =>
                {
                    Controller.Society.SocietyController.Instance.View.SocietyManorPanel.ShowTeamView(GetCurrentMap());
                });
			});
		}

		//离开队伍
		public void ExitTeam()
		{
			HTTP.JsonAct("?act=GulidFight.quit", null, (ret) =>
			 {
				 // Leaving clears the team and fires ChangedEvent, because SetVONull defaults to
				 // notifying.
				 SetVONull();
			 });
		}

		//踢出队伍
		public void KickTeam(long uid)
		{
			WWWForm post = new WWWForm();
			post.AddField("toId", uid.ToString());

			HTTP.JsonAct("?act=GulidFight.kick", post, (ret) =>
			 {
				 // The kicked member is removed locally from memberList by uid, without refetching
				 // the team.
				 var memberList = _teamMemberList.memberList.ToList();
				 int index = memberList.FindIndex(mem =>
					{
						if (mem.uid == uid)
							return true;
						return false;
					});
				 memberList.RemoveAt(index);
				 _teamMemberList.memberList = memberList.ToArray();
				 if (ChangedEvent != null) ChangedEvent();
			 });
		}

		/// <summary>
		/// 清零不调用change事件
		/// </summary>
		public void SetVONull(bool notInvokeChange = false)
		{
			_teamMemberList = null;
			// With notInvokeChange true, the map cache is also dropped so the next InitManorMap
			// reloads, and no ChangedEvent fires.
			if (notInvokeChange)
			{
				mapInfoList = null;
			}
			if (ChangedEvent != null && !notInvokeChange)
			{
				ChangedEvent();
			}
		}
		public event Action ChangedEvent;
		#region 战斗相关
		Queue<SenceCopyModel.FightIdEntity> _fightQueue = new Queue<SenceCopyModel.FightIdEntity>();
		//新战斗
		public void NewFight(string fightId, bool isContinue)
		{
			var fightEntity = new SenceCopyModel.FightIdEntity(fightId, isContinue);
			_fightQueue.Enqueue(fightEntity);
			// Playback is tried at once; if combat UI is busy, the entry stays queued.
			ShowFight();
		}

		//播放战斗
		bool _isContinue;
		private bool showInfo = false;

		public bool ShowFight(bool force = false)
		{
			// This returns false only for an empty queue. It still returns true when combat is
			// active and nothing is dequeued.
			if (_fightQueue.Count == 0)
				return false;
			var type = CombatUIController.Instance.CurCombatType;
			if (type == CombatType.None || force)
			{
				var post = new WWWForm();
				var fightEntity = _fightQueue.Dequeue();
				// _isContinue is shared and overwritten by each dequeue; the replay closure reads
				// it later, when the coroutine starts.
				_isContinue = fightEntity.IsContinue;
				post.AddField("fid", fightEntity.FightId);
				HTTP.JsonAct("?act=Fight.replay", post, (ret) =>
				{
					var log= ret.Data["fightResult"].GetType<CombatLog>();
					// The replay starts only after the match dialog completes. showInfo stays true
					// while it plays, and on finish it is cleared and BattleEnd reports to the
					// server.
					DialogSystem.Instance.ShowAbattoirBattleDlg(log.playerList, View.Dialog.AbattoirMatchDialog.MathDlgType.ManorFight, () =>
					{
						M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveAbattoirBossData(log,_isContinue,
						   () =>
						   {
							   showInfo = false;
							   BattleEnd();
						   }));
						showInfo = true;

					});
				});
			}
			return true;
		}

		/// <summary>
		/// 战斗结束
		/// </summary>
		void BattleEnd()
		{
			HTTP.JsonAct("?act=GulidFight.fightOver", null, retdata =>
			 {
			 });
		}


		#endregion

		//领取奖励
		public void GetAward(int sid)
		{
			WWWForm post = new WWWForm();
			post.AddField("sid", sid);

			HTTP.JsonAct("?act=GulidFight.award", post, (ret) =>
			{

				DialogSystem.Instance.ShowGetItemDialog(ret.data["awards"], Framework.Language.LanguageSystem.Instance.getText("GiftItem", "received"), Framework.Language.LanguageSystem.Instance.getText("GiftItem", "congratulations"), () =>
				{
					Controller.TopMsg.TopMsgController.Instance.ShowSlide(ret.data["awards"]);
				});

				// packageChange is optional; when present, the inventory is updated from it.
				if (ret.data["packageChange"] != null)
				{
					Package.PackageChangeVO packageChangeVO = ret.data["packageChange"].GetType<Package.PackageChangeVO>();
					Package.PackageModel.Instance.ModifyPackage(packageChangeVO);
				}

			});
		}

		private int _currentMap;
		public int GetCurrentMap()
		{
			return _currentMap;
		}
		public void SetCurrentMap(int sid)
		{
			// While a team exists, the current map stays pinned to the team's sid and this call
			// does nothing.
			if (TeamMemberList == null)
				_currentMap = sid;
		}
	}
}
