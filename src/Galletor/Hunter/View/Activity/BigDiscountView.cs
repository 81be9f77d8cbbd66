/*
 * Builds the server-wide discount list. Awake creates the collections that Init clears and
 * refills. Init keeps the configured discounts of type 2, then asks the server for each one's
 * server-wide and personal purchase counts. When the reply arrives it creates one
 * BigDiscountDetail row per discount, starts a per-second countdown to the activity end in
 * RuleText, and tells the activity view to refresh. Each row gets Init as its callback, so a
 * purchase reloads everything. RefreshTime and registerAlarm form a separate minute-step countdown
 * driven by TimeManager alarms.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using LitJson;

using System.Collections.Generic;
using System;
using Galletor.Hunter.Controller.Activity;

namespace Galletor.Hunter.View.Activity
{
    public class BigDiscountView : MonoBehaviour
    {
        /// <summary>
        /// 标题
        /// </summary>
        public Text TitleText;
        /// <summary>
        /// 规则
        /// </summary>
        public Text RuleText;
        public GameObject Grid;

 

        #region 数据
        /// <summary>
        /// Holds end_time of the last type-2 discount found in Init's loop. changeTime counts down
        /// to it.
        /// </summary>
        DateTime dtUnixStart;

       

        DateTime buytime;
        TimeSpan toNowTs;

        List<DiscountsVO> _gifts;

        /// <summary>
        /// Purchase counts keyed by discount id, filled from the server reply. CreateRecharge reads
        /// them by the same ids.
        /// </summary>
        Dictionary<int, int> _SeverTimes;
        Dictionary<int, int> _PersonalTimes;


        int _remainTime;

        List<JsonData> _rechargeList;

        Alarm _lastAlarm;

        #endregion


        /// <summary>
        /// On the first call, the countdown lines up with a minute boundary. For example, 3725
        /// seconds shows 1 hour 2 minutes, waits 5 seconds and leaves 3720. Later alarm calls
        /// subtract 60 and wait another minute. At zero or below, no alarm is set and zero time is
        /// shown.
        /// </summary>
        void RefreshTime()
        {
            TimeSpan t = new TimeSpan(0);
            if (_remainTime > 0)
            {
                if (_lastAlarm == null)
                {
                    t = new TimeSpan(0, 0, _remainTime);
                    int waittime = t.Seconds == 0 ? 60 : t.Seconds;
                    _remainTime -= waittime;
                    registerAlarm(TimeManager.NowServerMs + waittime * 1000);
                }
                else
                {
                    _remainTime -= 60;
                    t = new TimeSpan(0, 0, _remainTime);
                    registerAlarm(TimeManager.NowServerMs + 1000 * 60);
                }
            }
            RuleText.text = LanguageSystem.Instance.getReplaceTxt("activity", "activity time", t.Days, t.Hours, t.Minutes) + "\n" + LanguageSystem.Instance.getText("activity", "rebate rule");
        }
        bool Islock;



        public void Awake()
        {
            Islock = false;
            _gifts = new List<DiscountsVO>();

            _SeverTimes = new Dictionary<int, int>();
            _PersonalTimes = new Dictionary<int, int>();

        }
        /// <summary>
        /// Clears the lists first, so the Dictionary.Add calls below do not hit ids left from an
        /// earlier load.
        /// </summary>
        public void Init()
        {
            _gifts.Clear();
            _SeverTimes.Clear();
            _PersonalTimes.Clear();

            //需要刷新两次数据 一次是活动时长 一次是购买的个人数量 和总数量
            //首先读配置文件
            TitleText.text = LanguageSystem.Instance.getText("activity", "bigdiscount title");


            List<DiscountsVO> AllgiftsInfo = StaticHttpData.Instance.GetAllDiscounts();

            foreach (var giftinfo in AllgiftsInfo)
            {
                //首先判断type类型
                if (giftinfo.type == 2)
                {
                    // Only type 2 discounts are listed. Each match overwrites dtUnixStart, so the
                    // last one's end_time sets the countdown.
                    _gifts.Add(giftinfo);
                    dtUnixStart = DateTime.Parse(giftinfo.end_time);
                    //这是属于全服活动
                    //加活动时间
                }


            }

            Galletor.Hunter.Framework.Net.HTTP.JsonAct("?act=ServerPanicBuyCtrl.main", null, (ret) =>
            {
                for (int i = 0; i < _gifts.Count; i++)
                {
                    // Each listed gift id is looked up as a string key under serverBuy and
                    // personBuy in the reply.
                    _SeverTimes.Add(_gifts[i].id, (int)ret.data["serverBuy"][_gifts[i].id.ToString()]);
                    _PersonalTimes.Add(_gifts[i].id, (int)ret.data["personBuy"][_gifts[i].id.ToString()]);
                }


                // Rows are built only after both dictionaries are filled, because CreateRecharge
                // indexes them by every gift id.
                CreateRecharge();

                SpecialCountDown();//活动时间倒計時

                ActivityController.Instance.View.OnRefreshOfSeverData();//刷新界面

            }, true);

        }


        public void SpecialCountDown()
        {
            StartCoroutine(changeTime());
		}

        /// <summary>
        /// Updates RuleText each second with days, hours and minutes until dtUnixStart. For
        /// example, 90061 seconds shows 1 day, 1 hour, 1 minute. The loop stops once the count
        /// drops below zero.
        /// </summary>
        IEnumerator changeTime()
        {
            int playactiving = DateTimeToStamp(dtUnixStart) - TimeManager.NowServer;
            int actyvityTime = DateTimeToStamp(buytime) - TimeManager.NowServer;
            int endTime = DateTimeToStamp(buytime);

            while (playactiving >= 0)
            {
                string dd = LanguageSystem.Instance.getReplaceTxt("activity", "activity time", playactiving / 60 / 60 / 24, (playactiving / 60 / 60) % 24, (playactiving / 60) % 60);
                RuleText.text = dd + "\n" + LanguageSystem.Instance.getReplaceTxt("activity", "bigdiscount  rule");
                yield return new WaitForSeconds(1f);
                playactiving -= 1;

            }


		}
		/// <summary>
		/// Same conversion as in BigDiscountDetail: whole seconds since the local-time form of
		/// 1970-01-01.
		/// </summary>
		private int DateTimeToStamp(System.DateTime time)
        {

			System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0)); // 当地时区
            int timeStamp = (int)(time - startTime).TotalSeconds; // 相差秒数
            return timeStamp;
        }
        
        void CreateRecharge()
        {
            bool CheckAny = false;

            // Old rows are destroyed first, so a reload through the callback does not stack
            // duplicate rows.
            DisplayUtils.DestoryAllChildren(Grid.transform);

            for (int i = 0; i < _gifts.Count; ++i)
            {

                    GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/BigDiscountDetail", Grid.transform);
                    // Each row gets its gift's two counts and this Init as its refresh callback.
                    go.GetComponent<BigDiscountDetail>().Init(_gifts[i], _SeverTimes[_gifts[i].id], _PersonalTimes[_gifts[i].id],Init);            

            }
        }





        /// <summary>
        /// Only one alarm is pending at a time: any earlier one is unregistered before the new
        /// alarm, which calls RefreshTime, is registered.
        /// </summary>
        void registerAlarm(long time)
        {
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }

            _lastAlarm = new Alarm(time, RefreshTime);
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }
    }

}
