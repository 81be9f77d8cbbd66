/*
 * Shows the type 1 rebate activity with a minute-by-minute countdown. Init loads the type 1
 * configs, asks the server for Recharge.main, reads this type's remaining seconds and the per-sid
 * claim list, then starts the countdown and rebuilds the rows. Each row gets Init as its refresh
 * callback, so claiming a reward repeats the whole fetch and rebuild. Only one Alarm is registered
 * at a time; each firing reruns RefreshTime, which schedules the next one.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter.Util;
using DG.Tweening;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Net;
using UnityEngine.UI;
using UnityEngine;
using LitJson;

namespace Galletor.Hunter.View.Activity
{
    public class SingleRebateView : MonoBehaviour 
    {
        public Text TitleText;
        public Text RuleText;
        public GameObject Grid;
        List<RechargeActivityVO> _singleServerRecharge;
        /// <summary>
        /// Seconds left in the activity; RefreshTime lowers it by the delay of each alarm it
        /// schedules.
        /// </summary>
        int _remainTime;
        List<JsonData> _rechargeList;
        Alarm _lastAlarm;

        public void Init()
        {
            _singleServerRecharge = StaticHttpData.Instance.GetRechargeByType(1);
            TitleText.text = LanguageSystem.Instance.getText("activity", "single rebate title");
            HTTP.JsonAct("?act=Recharge.main", null, (ret) =>
            {
                // Takes remainTime from the rechargeType entry whose type is 1.
                _remainTime = (int)ret.data["rechargeType"].asList().Find((re) =>
                {
                    if ((int)re["type"] == 1)
                        return true;
                    return false;
                })["remainTime"];
                _rechargeList = ret.data["rechargeList"].asList();
                RefreshTime();
                CreateRecharge();
                ActivityController.Instance.View.OnRefreshOfSeverData();
            }, true);
        }

        void RefreshTime()
        {
			TimeSpan remainSpan = new TimeSpan(0);
            if (_remainTime > 0)
            {
                if (_lastAlarm == null)
                {
                    remainSpan = new TimeSpan(0, 0, _remainTime);
                    // The first tick aligns to a minute boundary. With 3725 s left, the span reads
                    // 1 h 2 min 5 s, so the alarm is set for 5 s and 3720 s remains. When Seconds
                    // is 0, a full 60 s is used.
                    int delayTime = remainSpan.Seconds == 0 ? 60 : remainSpan.Seconds;
                    _remainTime = _remainTime - delayTime;
                    registerAlarm(TimeManager.NowServerMs + delayTime * 1000);
                }
                else
                {
                    // Later ticks subtract 60 s per minute. Once _remainTime is 0 or less, no
                    // alarm is scheduled and the text shows a zero span.
                    _remainTime = _remainTime - 60;
                    remainSpan = new TimeSpan(0, 0, _remainTime);
                    registerAlarm(TimeManager.NowServerMs + 60 * 1000);
                }
            }
            RuleText.text = LanguageSystem.Instance.getReplaceTxt("activity", "activity time", remainSpan.Days, remainSpan.Hours, remainSpan.Minutes);
            RuleText.text += "\n" + LanguageSystem.Instance.getText("activity", "rebate rule");
        }

        void CreateRecharge()
        {
            // Rows from an earlier Init are destroyed first, so a refresh does not duplicate them.
            DisplayUtils.DestoryAllChildren(Grid.transform);
            for (int i = 0; i < _singleServerRecharge.Count; i++)
            {
                GameObject detailObj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/SingleRebateDetail", Grid.transform);
                JsonData detail = _rechargeList.Find((item) =>
                {
                    if ((int)item["sid"] == _singleServerRecharge[i].sid)
                        return true;
                    return false;
                });
                if (detail != null)
                {
                    detailObj.GetComponent<SingleRebateDetail>().Init(_singleServerRecharge[i].sid, (int)detail["status"], (int)detail["receive_num"], Init);
                }else{
                    // A config sid that the server list leaves out gets no row.
                    Destroy(detailObj);
                }
            }
        }

        /// <summary>
        /// The previous alarm is unregistered first so that only one countdown runs.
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
        /// _lastAlarm is not cleared here, so a later RefreshTime takes the 60-second branch
        /// instead of realigning.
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
