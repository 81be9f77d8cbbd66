/*
 * Shows the type 4 single-recharge activity. Init reads the type 4 configs, fetches Recharge.main,
 * keeps the type 4 remaining seconds and the per-sid status list, then updates the countdown text
 * and builds one detail row per listed config through InitRecharge. A claim in any row calls Init
 * again, which refetches and rebuilds everything. The countdown uses a single Alarm that
 * RefreshTime replaces each time it fires.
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
    public class SingleRechargeView : MonoBehaviour 
    {
        public Text TitleText;
        public Text RuleText;
        public GameObject Grid;
        List<RechargeActivityVO> _singleServerRecharge;
        /// <summary>
        /// Remaining activity seconds; each scheduled alarm's delay is subtracted here ahead of
        /// time.
        /// </summary>
        int _remainTime;
        List<JsonData> _rechargeList;
        Alarm _lastAlarm;

        public void Init()
        {
            _singleServerRecharge = StaticHttpData.Instance.GetRechargeByType(4);
            TitleText.text = LanguageSystem.Instance.getText("activity", "single recharge title");
            HTTP.JsonAct("?act=Recharge.main", null, (ret) =>
            {
                // Selects the rechargeType entry with type 4 and reads its remainTime.
                _remainTime = (int)ret.data["rechargeType"].asList().Find((re) =>
                {
                    if ((int)re["type"] == 4)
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
                    // The first alarm fires when the remaining time reaches a whole minute. With
                    // 125 s left, the display shows 0 d 0 h 2 min, 5 s is scheduled and 120 s is
                    // stored. When the seconds part is 0, the delay is 60 s.
                    int delayTime = remainSpan.Seconds == 0 ? 60 : remainSpan.Seconds;
                    _remainTime = _remainTime - delayTime;
                    registerAlarm(TimeManager.NowServerMs + delayTime * 1000);
                }
                else
                {
                    // After the alignment, each alarm removes one minute and schedules the next
                    // one 60 s ahead. At 0 s or less, the chain stops and all fields read zero.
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
            // Clearing the grid keeps a rebuild after a claim from stacking duplicate rows.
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
                    detailObj.GetComponent<SingleRebateDetail>().InitRecharge(_singleServerRecharge[i].sid, (int)detail["status"], (int)detail["receive_num"], Init);
                }
                else
                {
                    // Configs without a matching sid in the server's rechargeList are removed
                    // right after creation.
                    Destroy(detailObj);
                }
            }
        }

        /// <summary>
        /// The earlier alarm is replaced so that repeated Init calls keep a single countdown.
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
        /// The alarm reference stays set, so after a re-enable RefreshTime continues in 60 s steps
        /// without realigning.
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
