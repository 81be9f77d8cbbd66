/*
 * Shows the society sign-in dialog with the player's join day count and the streak day this
 * sign-in would reach. Init formats the text from UserModel and binds the sign button to run the
 * caller's action and then close the dialog.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Society/SocietySignDialog")]
    public class SignDialog : DialogBase
    {
        public Text TipsText;
        public Button SignBtn;

        public void Init(Action callback)
        {
            int joinday = Singleton<UserModel>.Instance.JoinDays;
            // Adds one to the stored streak so the text shows the day count after this sign-in.
            // For example, a stored 4 is shown as 5.
            int coninedays = Singleton<UserModel>.Instance.ContinueDays + 1;
            TipsText.text = string.Format(Singleton<LanguageSystem>.Instance.getText("SmeltResultDialog", "rgh"), joinday, coninedays);
            // Listeners are cleared first, so a repeated Init leaves only the latest callback
            // bound.
            SignBtn.onClick.RemoveAllListeners();
            SignBtn.onClick.AddListener(() =>
            {
                // The callback is invoked without a null check, so callers must always pass one.
                // It runs before the dialog closes.
                callback();
                close();
            });
        }

        protected override void Awake()
        {
            base.Awake();
            transform.Find("Background/Image/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView", "SocietySign");
        }
    }
}
