/*
 * Shows a breakdown of experience bonuses fetched from the server, with live countdowns for the
 * timed skill bonuses. Init loads the data once and SetText renders two aligned columns: values in
 * NumText and remaining times in TimeText. While any timer is positive, Update adds the server
 * time elapsed since the last render to _lastTime and renders again.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Galletor.Hunter;
using Galletor.Hunter.Combat;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Mail;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/CombatExpDialog")]
    public class CombatExpDialog:DialogBase
    {

        public Text TopNameText;
        public Text NumText;
        public Text TimeText;

        /// <summary>
        /// Response of User.showExpAdd, kept so SetText can re-render on each tick without another
        /// request.
        /// </summary>
        private JsonData _expData;
        /// <summary>
        /// Time elapsed since the data arrived. It is subtracted from each skill's expire value.
        /// </summary>
        private int _lastTime;
        /// <summary>
        /// Server time when SetText last ran; Update measures new elapsed time from it.
        /// </summary>
        private long Servertime;
        /// <summary>
        /// Turns on the per-frame countdown once any skill has time left.
        /// </summary>
        private bool HasTime;



        public void Init()
        {
            Framework.Net.HTTP.JsonAct("?act=User.showExpAdd", null, ret =>
            {
                _expData = ret.data;
                _lastTime = 0;

                TopNameText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("dialog", "combat exp top", ret.data["totalAddExp"]);
                
                SetText();

            }, true, false);
        }


        /// <summary>
        /// Writes four fixed rows (VIP, team, monthly type 0, monthly type 2), then one row per
        /// skill bonus. TimeText starts with four blank lines so each timer lines up with its skill
        /// row.
        /// </summary>
        private void SetText()
        {
            Servertime = TimeManager.NowServer;
            NumText.text = _expData["vipAddExp"] + "\n";
            NumText.text += _expData["teamAddExp"] + "\n";

            var monthlist = _expData["buffAddMonthList"].asList();

            var monthdata = monthlist.Find((item) => { if ((int)item["type"] == 0)return true; return false; });

            NumText.text += monthdata["exp"] + "\n";

            monthdata = monthlist.Find((item) => { if ((int)item["type"] == 2)return true; return false; });

            NumText.text += monthdata["exp"] + "\n";

            TimeText.text = "\n\n\n\n";

            var skilllist = _expData["skillExpAddList"].asList();

            // Skill rows are shown in ascending buffId order.
            skilllist.Sort((buff1, buff2) => {if((int)buff1["buffId"]<(int)buff2["buffId"])return -1;return 1; });

            for (int i = 0; i < skilllist.Count; i++)
            {
                NumText.text += skilllist[i]["exp"];
                // Remaining time is expire minus elapsed. When that would go negative it stays
                // at zero, for example expire 10 and elapsed 15 shows 0.
                var time = skilllist[i]["expire"].GetType<int>() - _lastTime >= 0? skilllist[i]["expire"].GetType<int>() - _lastTime : 0;

                if (time > 0)
                {
                    HasTime = true;
                }

                var timespan = new TimeSpan(0, 0, time);
                // Hours include whole days, so 90061 seconds (1 day, 1 h, 1 min, 1 s) shows as
                // "25:01:01".
                TimeText.text += string.Format("{0}:{1}:{2}", (timespan.Days* 24+ timespan.Hours).ToString("D2"), timespan.Minutes.ToString("D2"), timespan.Seconds.ToString("D2"));
                // No newline after the last row, so both columns end on the same line.
                if(i != skilllist.Count - 1)
                {
                    NumText.text += "\n";
                    TimeText.text += "\n";

                }
            }

        }

        private void Update()
        {

            if (HasTime)
            {
                // Only re-renders once server time has moved on. SetText then resets Servertime,
                // so each tick adds only the new delta; for example, from 1000 to 1002 it adds 2.
                if (TimeManager.NowServer - Servertime > 0)
                {
                    _lastTime += (int)(TimeManager.NowServer - Servertime);
                    SetText();
                }
            }
        }


        protected override void Awake()
        {
            base.Awake();
            CachedTransform.Find("NameText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("dialog", "combat exp name");


        }
    }

}
