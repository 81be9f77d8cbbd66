using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;

namespace Galletor.Hunter.Model.Leaderboard
{
    /// <summary>
    /// 斗技场: the player's arena state with its opponents, the overall ranking by pages, and the
    /// challenges.
    /// </summary>
    public class LeaderboardModel : Singleton<LeaderboardModel>, IModel
    {
        /// <summary>
        /// Null until the first Arena.main reply.
        /// </summary>
        public LeaderChallengeVO ChallengeVO { get; private set; }

        /// <summary>
        /// Set by a challenge, after which the opponents and the rank are out of date.
        /// </summary>
        public bool IsChallengeDirty { get; private set; }

        /// <summary>
        /// The challenge cooldown is still running.
        /// </summary>
        public bool NeedClearCd
        {
            get { return ChallengeVO != null && ChallengeVO.CdEndTime > TimeManager.NowServer; }
        }

        /// <summary>
        /// Raised whenever ChallengeVO is replaced or changed.
        /// </summary>
        public event Action ChallengeDataChanged;

        /// <summary>
        /// 挑战列表
        /// </summary>
        public void RequestChallengeList(Action callback)
        {
            HTTP.JsonAct("?act=Arena.main", null, (ret) =>
            {
                LeaderChallengeVO vo = ret.data.GetType<LeaderChallengeVO>();
                vo.CdEndTime = vo.cdtime > 0 ? TimeManager.NowServer + vo.cdtime : 0;
                ChallengeVO = vo;
                IsChallengeDirty = false;
                changed();
                callback();
            });
        }

        /// <summary>
        /// 总榜, page by page from 0. A page before the first, or past the last (an empty reply),
        /// calls nothing back, so the caller stays on its page.
        /// </summary>
        public void RequestTotalList(Action<List<LeaderChallengeEnemyVO>> callback, int page)
        {
            if (page < 0) return;
            WWWForm form = new WWWForm();
            form.AddField("page", page);
            HTTP.JsonAct("?act=Arena.rankList", form, (ret) =>
            {
                List<LeaderChallengeEnemyVO> list = ret.data["list"].GetType<LeaderChallengeEnemyVO[]>().ToList();
                if (list.Count == 0 && page > 0) return;
                callback(list);
            });
        }

        /// <summary>
        /// 爆发: flag is the server's answer, 0 when it failed; a success raises outBreak.
        /// </summary>
        public void RequestOutbreak(Action<int> callback)
        {
            HTTP.JsonAct("?act=Arena.outBreak", null, (ret) =>
            {
                int flag = (int)ret.data["flag"];
                if (flag != 0)
                {
                    ChallengeVO.outBreak = (int)ret.data["outBreak"];
                    changed();
                }
                callback(flag);
            });
        }

        /// <summary>
        /// 清除冷却 with diamonds.
        /// </summary>
        public void RequestArenaBuycd(Action callback)
        {
            HTTP.JsonAct("?act=Arena.buyCd", null, (ret) =>
            {
                ChallengeVO.cdtime = 0;
                ChallengeVO.CdEndTime = 0;
                changed();
                callback();
            });
        }

        /// <summary>
        /// 发起挑战 against the opponent at rank. The battle plays on the combat screen, then the
        /// arena opens again on fresh data.
        /// </summary>
        public void RequestBattle(string rank)
        {
            WWWForm form = new WWWForm();
            form.AddField("rank", rank);
            HTTP.JsonAct("?act=Arena.battle", form, (ret) =>
            {
                if (M6Main.Instance.mShowCombatLog) Debug.Log("ARENA_FIGHT！ " + ret.Data.ToJson());
                CombatLog log = ret.data["fightResult"].GetType<CombatLog>();
                IsChallengeDirty = true;
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveChallengeData(log, () =>
                {
                    LeaderboardController.Instance.Show(LeaderboardType.Challenge);
                }));
            });
        }

        /// <summary>
        /// Forgets the arena, e.g. when the player logs in again.
        /// </summary>
        public void ClearModel()
        {
            ChallengeVO = null;
            IsChallengeDirty = false;
        }

        private void changed()
        {
            if (ChallengeDataChanged != null)
            {
                ChallengeDataChanged();
            }
        }
    }
}
