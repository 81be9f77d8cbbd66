/*
 * Shows a countdown before entering a battle, with the callback run on a separate delay. Init
 * starts both the delayed callback and a chain of one-second alarms. Each alarm decrements the
 * counter and registers the next, and the dialog closes when the counter reaches zero. On TV
 * builds, enabling and disabling the dialog toggles the TV input controller's jump-waiting state.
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
    [RequirePrefab("GUI/CombatUI/CombatJumpDialog")]
    public class CombatJumpDialog : DialogBase
    {


        public Text BattleName;
        public Text CountDownText;




        /// <summary>
        /// The alarm pending for the next tick, unregistered before a new one is set.
        /// </summary>
        private Alarm _alarm;

        private int countdownTime;


        /// <summary>
        /// The callback is scheduled independently of the visible countdown; both use a length of
        /// 3.
        /// </summary>
        public void Init(string name,Action callback)
        {
            countdownTime = 3;
            BattleName.text = name;

            M6Main.Instance.DelayExecute(3, callback);
            RegisterAlarm();
        }
        /// <summary>
        /// Paired with OnDisable so the TV jump-waiting flag is cleared whenever the dialog is
        /// hidden.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (M6Main.Instance.IsPrilerelTV)
            {
                TVIputController.Instance.SetJumpWaiting(true);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (M6Main.Instance.IsPrilerelTV)
            {
                TVIputController.Instance.SetJumpWaiting(false);
            }
        }
        /// <summary>
        /// 戏份时间时间警报
        /// </summary>
        private void RegisterAlarm()
        {
            // Drops the previous alarm so only one tick is ever pending.
            if(_alarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_alarm);
            }
            // Counting 3, 2, 1 then reaching 0, the dialog closes on the third tick instead of
            // displaying 0.
            if(countdownTime < 1)
            {
                close();
                return;
            }
            CountDownText.text = string.Format(Singleton<LanguageSystem>.Instance.getText("CombatJumpDialog", "mhtz"), countdownTime);

            // Fires at the next whole server second. NowServer is multiplied by 1000, so the alarm
            // time is in milliseconds.
            _alarm = new Alarm((TimeManager.NowServer + 1) * 1000, () => {
                countdownTime--;
                RegisterAlarm();
            });
            TimeManager.Instance.RegisterAlarm(_alarm);

        }

        protected override void Awake()
        {
            base.Awake();
            transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("combatUI","battleTips");

        }
    }

}
