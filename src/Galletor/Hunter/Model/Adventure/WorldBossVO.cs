using System;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// WorldBoss.main: the boss, the top damage ranking, the player's own rank and damage, and the
    /// inspire bonus with the price of the next inspire. Times in the boss configs are "HH:mm:ss"
    /// of the server's day.
    /// </summary>
    public class WorldBossVO
    {
        public WorldBossInfoVO worldBoss;
        public RankListItem[] list;
        public int rank;
        public long damage;
        // 鼓舞加成(%)
        public int Inspire;
        // 1-金币 2-钻石
        public int inspire_type;
        public int inspire_coin;

        /// <summary>
        /// Server seconds at which today's run of the current boss ends.
        /// </summary>
        public int CurBossEndTime
        {
            get { return TodayAt(worldBoss.WorldBoss.end_time); }
        }

        /// <summary>
        /// The first boss still to start today, or else the earliest one, which starts tomorrow.
        /// </summary>
        public VO.Common.WorldBossVO NextBoss
        {
            get
            {
                int now = TimeManager.NowServer;
                VO.Common.WorldBossVO next = null;
                VO.Common.WorldBossVO first = null;
                foreach (var vo in StaticHttpData.Instance.GetAllWorldBoss())
                {
                    int start = TodayAt(vo.start_time);
                    if (first == null || start < TodayAt(first.start_time))
                    {
                        first = vo;
                    }
                    if (start > now && (next == null || start < TodayAt(next.start_time)))
                    {
                        next = vo;
                    }
                }
                return next ?? first;
            }
        }

        public static int TodayAt(string time)
        {
            DateTime today = TimeUtil.TimestampDateTime(TimeManager.NowServer).Date;
            return TimeUtil.DateTimeToTimestamp(today + TimeSpan.Parse(time));
        }
    }
}
