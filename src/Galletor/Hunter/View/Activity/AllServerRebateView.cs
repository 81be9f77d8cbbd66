/*
 * Shows the all-server recharge rebate activity. It loads the static recharge configs of type 2
 * and requests the recharge state. It takes the remaining time from the type-2 entry of
 * "rechargeType" and lists one RebateDetailView per config the server also returned. The countdown
 * works as in the other activity views: RefreshTime updates the text and re-arms a single alarm,
 * and OnDisable removes it.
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
    public class AllServerRebateView : MonoBehaviour
    {
        public Text TitleText;
        public Text RuleText;
        public GameObject Grid;
        //全服普通充值
        private List<RechargeActivityVO> _allServerRecharge;

        private int _remainTime;
        /// <summary>
        /// Server state of each recharge tier, matched to the configs by sid in CreateRecharge.
        /// </summary>
        private List<JsonData> _rechargeList;
        private Alarm _lastAlarm;
        public void Init()
        {
            // Read from static data before the request, so CreateRecharge can walk the configs in
            // their static order.
            _allServerRecharge = StaticHttpData.Instance.GetRechargeByType(2);

            TitleText.text = LanguageSystem.Instance.getText("activity", "all rebate title");
            HTTP.JsonAct("?act=Recharge.main", null, (GameResponse ret) =>
            {

                // The response lists several recharge types; only the one with type 2 supplies
                // this view's remaining seconds.
                _remainTime = (int)ret.data["rechargeType"].asList().Find(re =>
                {

                    if ((int)re["type"] == 2)
                    {
                        return true;
                    }
                    return false;
                })["remainTime"];
                _rechargeList = ret.data["rechargeList"].asList();

                RefreshTime();

                CreateRecharge();
                ActivityController.Instance.View.OnRefreshOfSeverData();
            }, true, false);
        }

        /// <summary>
        /// The first call waits the leftover seconds (or 60 if there are none) to align to a whole
        /// minute. Later calls step by 60 s. At 0 or below, no alarm is set and the text shows zero
        /// time.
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

            RuleText.text = LanguageSystem.Instance.getReplaceTxt("activity", "activity time", ts.Days, ts.Hours, ts.Minutes);
            RuleText.text = RuleText.text + '\n' + LanguageSystem.Instance.getText("activity", "rebate rule");
        }

        private void CreateRecharge()
        {
            DisplayUtils.DestoryAllChildren(Grid.transform);
            // Rows follow the static config order. A config with no server entry of the same sid
            // has its row created and then destroyed, so only tiers the server returned stay. For
            // example, configs 11, 12 and 13 with server sids 11 and 13 leave two rows.
            for (int i = 0; i < _allServerRecharge.Count; i++)
            {
                GameObject uiObj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/RebateDetail", Grid.transform);
                JsonData json = _rechargeList.Find((item) =>
                {
                    if ((int)item["sid"] == _allServerRecharge[i].sid)
                    {
                        return true;
                    }
                    return false;
                });
                if (json != null)
                {
                    uiObj.GetComponent<RebateDetailView>().Init(_allServerRecharge[i].sid, (int)json["status"], 0, null);
                }
                else
                {
                    GameObject.Destroy(uiObj);
                }
            }
        }



        /// <summary>
        /// Unregisters the previous alarm, so only one RefreshTime callback is pending at a time.
        /// </summary>
        private void registerAlarm(long time)
        {
            if (_lastAlarm != null)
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
