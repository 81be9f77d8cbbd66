using System;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// 世界BOSS: the boss of the day, its damage ranking, fights and inspires.
    /// </summary>
    public class WorldBossModel : Singleton<WorldBossModel>, IModel
    {
        /// <summary>
        /// Null until the first WorldBoss.main reply.
        /// </summary>
        public WorldBossVO WorldBossVO { get; private set; }

        public bool continueBossFight;//连续打BOSS

        /// <summary>
        /// 判断每日世界bOSS是否开启: some boss of the table is between its start and end time now.
        /// </summary>
        public bool IsBossOpenTime
        {
            get
            {
                foreach (var vo in Singleton<StaticHttpData>.Instance.GetAllWorldBoss())
                {
                    if (isOpen(vo))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The boss the server sent is in its open time now.
        /// </summary>
        public bool IsBossOpen
        {
            get { return WorldBossVO != null && isOpen(WorldBossVO.worldBoss.WorldBoss); }
        }

        /// <summary>
        /// The open boss has no health left; once its time is over it no longer counts as killed.
        /// </summary>
        public bool IsKilled
        {
            get { return IsBossOpen && WorldBossVO.worldBoss.hp <= 0; }
        }

        /// <summary>
        /// 请求主界面数据
        /// </summary>
        public void RequestMain(Action callback)
        {
            HTTP.JsonAct("?act=WorldBoss.main", null, (ret) =>
            {
                WorldBossVO = ret.Data.GetType<WorldBossVO>();
                callback();
            });
        }

        /// <summary>
        /// 挑战: the reply is the battle's log.
        /// </summary>
        public void RequestFight(Action<CombatLog> callback)
        {
            HTTP.JsonAct("?act=WorldBoss.fight", null, (ret) =>
            {
                if (M6Main.Instance.mShowCombatLog) Debug.Log("WORLDBOSS_FIGHT！ " + ret.Data.ToJson());
                callback(ret.Data.GetType<CombatLog>());
            });
        }

        /// <summary>
        /// 鼓舞: the server decides whether it takes; on success the bonus it answers replaces
        /// the old one. An error answer counts as a failed inspire.
        /// </summary>
        public void RequestInspire(Action<bool> callback)
        {
            HTTP.JsonAct("?act=WorldBoss.inspire", null, (ret) =>
            {
                bool flag = !ret.IsError && ret.data["success"] != null && (bool)ret.data["success"];
                if (flag && ret.data["inspire"] != null)
                {
                    WorldBossVO.Inspire = (int)ret.data["inspire"];
                }
                callback(flag);
            }, false);
        }

        private static bool isOpen(VO.Common.WorldBossVO vo)
        {
            int now = TimeManager.NowServer;
            return now >= WorldBossVO.TodayAt(vo.start_time) && now < WorldBossVO.TodayAt(vo.end_time);
        }
    }
}
