/*
 * Shows the consume-rebate activity. Init loads the type-3 recharge configs, then asks the server
 * for activity state. From the reply it takes the remaining seconds of the type-3 entry and the
 * per-sid reward list. RefreshTime then shows the time left and keeps itself going through
 * TimeManager alarms. CreateRecharge makes one RebateDetailView row per config that the server
 * list also contains, passing Init so a row can trigger a full reload. OnDisable cancels the
 * pending alarm.
 */
using UnityEngine;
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
    public class ConsumeRebateView : MonoBehaviour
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
        /// Configured rebate tiers of type 3. Each one's sid is matched against the server's
        /// rechargeList.
        /// </summary>
        List<RechargeActivityVO> _comsumeServerRecharge;



        /// <summary>
        /// Seconds left in the activity. RefreshTime lowers it in minute-aligned steps.
        /// </summary>
        int _remainTime;

        List<JsonData> _rechargeList;

        Alarm _lastAlarm;
        #endregion


        public void Init()
        {
            _comsumeServerRecharge = StaticHttpData.Instance.GetRechargeByType(3);
            TitleText.text = LanguageSystem.Instance.getText("activity", "consume rebate title");

            Galletor.Hunter.Framework.Net.HTTP.JsonAct("?act=Recharge.main", null, (ret) =>
            {
                // rechargeType lists several activity types. The first entry whose type is 3
                // supplies remainTime.
                _remainTime = (int)ret.data["rechargeType"].asList().Find((re) =>
                {
                    if ((int)re["type"] == 3)
                    {
                        return true;
                    }
                    return false;
                })["remainTime"];

                _rechargeList = ret.data["rechargeList"].asList();
                // The timer starts before rows are built. Both depend only on data stored from
                // this reply.
                RefreshTime();
                CreateRecharge();

                ActivityController.Instance.View.OnRefreshOfSeverData();
            }, true);

        }

        /// <summary>
        /// The first call lines up with a minute boundary. For example, 3725 seconds shows 1 hour 2
        /// minutes and schedules the next call in 5 seconds with 3720 left. Each later call
        /// subtracts 60 and waits 60 seconds. At zero or below, no alarm is set and zero time is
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
            RuleText.text = LanguageSystem.Instance.getReplaceTxt("activity", "activity time", t.Days, t.Hours, t.Minutes) + "\n" + LanguageSystem.Instance.getText("activity", "consume rule");
        }

        void CreateRecharge()
        {
            DisplayUtils.DestoryAllChildren(Grid.transform);
            for (int i = 0; i < _comsumeServerRecharge.Count; ++i)
            {
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/RebateDetail", Grid.transform);
                // Find runs at once inside this iteration, so the captured index i still points at
                // the current config.
                JsonData data = _rechargeList.Find((item) =>
                {
                    if ((int)item["sid"] == _comsumeServerRecharge[i].sid)
                    {
                        return true;
                    }
                    return false;
                });
                // A config with no matching sid in the server list gets no row: the new row is
                // destroyed straight away.
                if (data != null)
                {
                    // Passes the server's status and receive_num for this sid, plus Init as the
                    // reload callback.
                    go.GetComponent<RebateDetailView>().Init(_comsumeServerRecharge[i].sid, (int)data["status"], (int)data["receive_num"], Init);
                }
                else
                {
                    Destroy(go);
                }
            }
        }

        /// <summary>
        /// Cancels any pending alarm before registering a new one that calls RefreshTime, so only
        /// one is pending at a time.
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
        /// <summary>
        /// Stops the pending alarm while the view is hidden, so RefreshTime does not run against an
        /// inactive view.
        /// </summary>
        protected void OnDisable()
        {
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }

        }
    }
}
