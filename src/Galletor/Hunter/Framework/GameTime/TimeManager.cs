using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Framework.GameTime
{
    /// <summary>
    /// The game's clock and its frame drive. Time is the device's clock when the game started,
    /// carried on by the engine's own time since then, so it moves with the frames; the server
    /// sends no time of its own, so server time and local time are the same clock. Each frame the
    /// registered ticks run and the alarms whose time has come fire.
    /// </summary>
    [SingletonMono]
    public class TimeManager : MonoBehaviour
    {
        private static readonly DateTime UnixStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// How long the special gift offer lasts from the game's first start on the device.
        /// </summary>
        private const int SPECIAL_OFFER_SECONDS = 3 * 24 * 60 * 60;

        private static readonly long mStartMs = (long)(DateTime.UtcNow - UnixStart).TotalMilliseconds;
        private static readonly float mStartRealtime = UnityEngine.Time.realtimeSinceStartup;

        public static TimeManager Instance
        {
            get { return SingletonMono.GetInstance<TimeManager>(); }
        }

        #region 时间
        public static long NowLocalMs
        {
            get { return mStartMs + (long)((UnityEngine.Time.realtimeSinceStartup - mStartRealtime) * 1000); }
        }

        /// <summary>
        /// Unix seconds.
        /// </summary>
        public static int NowLocal
        {
            get { return (int)(NowLocalMs / 1000); }
        }

        public static long NowServerMs
        {
            get { return NowLocalMs; }
        }

        /// <summary>
        /// Unix seconds.
        /// </summary>
        public static int NowServer
        {
            get { return (int)(NowServerMs / 1000); }
        }

        /// <summary>
        /// When the special gift offer ends, in server seconds.
        /// </summary>
        public static int overTime
        {
            get { return Instance.mFirstStartTime + SPECIAL_OFFER_SECONDS; }
        }

        /// <summary>
        /// How many times the game has been started on this device, this start included.
        /// </summary>
        public int StartAppTimes { get; private set; }

        private int mFirstStartTime;
        #endregion

        private readonly List<ITick> mTicks = new List<ITick>();
        private readonly List<Alarm> mAlarms = new List<Alarm>();

        private void Awake()
        {
            StartAppTimes = PlayerPrefs.GetInt("StartAppTimes", 0) + 1;
            PlayerPrefs.SetInt("StartAppTimes", StartAppTimes);
            if (!PlayerPrefs.HasKey("FirstStartAppTime"))
            {
                PlayerPrefs.SetInt("FirstStartAppTime", NowServer);
            }
            mFirstStartTime = PlayerPrefs.GetInt("FirstStartAppTime");
            PlayerPrefs.Save();
        }

        #region 注册
        /// <summary>
        /// Each registration ticks once a frame, so one made twice ticks twice.
        /// </summary>
        public void RegisterTick(ITick tick)
        {
            mTicks.Add(tick);
        }

        public void UnRegisterTick(ITick tick)
        {
            mTicks.RemoveAll(t => t == tick);
        }

        public void RegisterAlarm(Alarm alarm)
        {
            if (alarm != null)
            {
                mAlarms.Add(alarm);
            }
        }

        public void UnRegisterAlarm(Alarm alarm)
        {
            mAlarms.RemoveAll(a => a == alarm);
        }
        #endregion

        /// <summary>
        /// Ticks and alarms registered during this frame's calls first run on the next frame, so
        /// an alarm that registers a new one from its callback cannot loop within a frame.
        /// </summary>
        private void Update()
        {
            float deltaTime = UnityEngine.Time.deltaTime;
            ITick[] ticks = mTicks.ToArray();
            for (int i = 0; i < ticks.Length; i++)
            {
                // One unregistered by an earlier tick of this frame is skipped.
                if (!mTicks.Contains(ticks[i]))
                {
                    continue;
                }
                try
                {
                    ticks[i].Tick(deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            long now = NowServerMs;
            List<Alarm> due = mAlarms.FindAll(a => a.Time <= now);
            for (int i = 0; i < due.Count; i++)
            {
                // An alarm is taken off before its callback runs, so the callback may register
                // it or another again; one unregistered by an earlier callback is skipped.
                if (!mAlarms.Remove(due[i]))
                {
                    continue;
                }
                try
                {
                    if (due[i].Callback != null)
                    {
                        due[i].Callback();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
