/*
 * Shows the advancement reward activity. Init requests the activity state, sets the title and
 * countdown, and rebuilds one AdvanceDayDetail row per returned entry. It passes itself as each
 * row's refresh callback, so a claim reloads everything. RefreshTime keeps the countdown text
 * current through a chain of single alarms, and OnDisable unregisters the pending one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using LitJson;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Activity
{
    public class AdvanceDayView : MonoBehaviour
    {
        public Text TitleText;
        public Text RuleText;
        public GameObject Grid;

        private int _remainTime;
        private Alarm _lastAlarm;


        public void Init()
        {
            HTTP.JsonAct("?act=ArtifactReward.main", null, (GameResponse ret) =>
            {
                string title = LanguageSystem.Instance.getText("artifact", "artifact name" + ret.data["type"]) + LanguageSystem.Instance.getText("activity", "artifact reward name");
                TitleText.text = title;
                // Remaining time in seconds, which is how RefreshTime treats it.
                _remainTime = (int)ret.data["remainTime"];
                RefreshTime();
                var json = ret.data["list"].asList();
                CreateList(json);

                ActivityController.Instance.View.OnRefreshOfSeverData();
            }, true, false);

        }

        private void CreateList(List<JsonData> rewardList)
        {
            DisplayUtils.DestoryAllChildren(Grid.transform);

            for (int i = 0; i < rewardList.Count; i++)
            {
                GameObject uiObj = DisplayUtils.CreateUiToParent("GUI/Activity/AdvanDayDetail", Grid.transform);
                uiObj.GetComponent<AdvanceDayDetail>().Init((int)rewardList[i]["sid"], (int)rewardList[i]["status"],Init);
            }
        }


        /// <summary>
        /// The first call aligns to a whole minute. With 3725 s left (1 h 2 min 5 s), it shows 1 h
        /// 2 min, drops the value to 3720 and wakes in 5 s. Each later alarm subtracts 60 and wakes
        /// in 60 s. At 0 or below, no alarm is set and zero time is shown.
        /// </summary>
        private void RefreshTime()
        {
            TimeSpan ts = new TimeSpan(0);
            if (_remainTime > 0)
            {
                if (_lastAlarm == null)
                {
                    ts = new TimeSpan(0, 0, _remainTime);
                    int toSec = (ts.Seconds == 0 ? 60 : ts.Seconds);
                    _remainTime = _remainTime - toSec;
                    registerAlarm(TimeManager.NowServerMs + toSec * 1000);
                }
                else
                {
                    _remainTime = _remainTime - 60;
                    ts = new TimeSpan(0, 0, _remainTime);
                    registerAlarm(TimeManager.NowServerMs + 60 * 1000);
                }
            }

            // Seconds are not shown, so updating once a minute keeps the text accurate.
            RuleText.text = LanguageSystem.Instance.getReplaceTxt("activity", "activity time", ts.Days, ts.Hours, ts.Minutes);
            RuleText.text = RuleText.text + '\n' + LanguageSystem.Instance.getText("activity", "artifact reward rule");
        }

        /// <summary>
        /// Keeps at most one pending alarm: the previous one is unregistered before the new one,
        /// set for an absolute server time in milliseconds, is registered.
        /// </summary>
        private void registerAlarm(long time)
        {
            if(_lastAlarm != null)
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            _lastAlarm = new Alarm(time, RefreshTime);
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }

        protected void OnDisable()
        {
            if (_lastAlarm != null)
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
        }
    }
}
