/*
 * Shows the artifact level return activity. Init requests the list and end time, builds one
 * ArtifactReturnDetail row per entry, and starts the same minute-aligned countdown used by the
 * other activity views. The rule text joins the countdown, a fixed rule and a description taken
 * from the server list.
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
    public class ArtifactReturnView : MonoBehaviour
    {
        public Text TitleText;
        public Text RuleText;
        public GameObject Grid;


        private List<JsonData> ArtifactList;
        private int _remainTime;
        private Alarm _lastAlarm;

        private string ruleTextString;
        public void Init()
        {
            TitleText.text = LanguageSystem.Instance.getText("activity", "artifact return title");
            HTTP.JsonAct("?act=User.showArtifactLv", null, (GameResponse ret) =>
            {
                ArtifactList = ret.data["list"].asList();

                // The server sends an end time, so the remaining seconds are that minus the
                // current server time. A past end time gives 0 or less, and the countdown then
                // shows zero without an alarm.
                _remainTime = (int)ret.data["endTime"] - TimeManager.NowServer;
                // SetGrid runs before RefreshTime because it fills ruleTextString, which
                // RefreshTime appends.
                SetGrid();
                RefreshTime();
                ActivityController.Instance.View.OnRefreshOfSeverData();

            }, true, false);
        }

        private void SetGrid()
        {
            DisplayUtils.DestoryAllChildren(Grid.transform);
            foreach (JsonData json in ArtifactList)
            {
                // Builds the sid ArtifactReturnDetail looks up; for example, type 2 at level 5
                // gives 2005.
                int artifactId = (int)json["type"] * 1000 + (int)json["lv"];
                // A missing or empty desc is skipped. When several entries have one, the last
                // wins.
                if (json["desc"] != null && !string.IsNullOrEmpty(json["desc"].GetType<string>()))
                {
                    ruleTextString = json["desc"].GetType<string>();
                }
                
                GameObject uiObj = DisplayUtils.CreateUiToParent("GUI/Activity/ArtifactReturnDetail", Grid.transform);
                // No refresh callback is passed, so a claim only updates that row's button.
                uiObj.GetComponent<ArtifactReturnDetail>().Init(artifactId, (int)json["status"]);

            }
        }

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
            // If no desc was ever found, ruleTextString is null, which string concatenation treats
            // as empty.
            RuleText.text = RuleText.text + '\n' + LanguageSystem.Instance.getReplaceTxt("activity", "artifactReturnRule") + ruleTextString;
        }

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
