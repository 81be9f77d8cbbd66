/*
 * Dialog that, once Init is called, asks the server for quick-fight data and fills its labels from
 * the reply: cost, VIP level and remaining count on top, and the expected rewards in the middle.
 * The static labels are set in Awake, so they show before the request returns. The OK button is
 * wired only inside the response handler. Pressing it runs the caller's callback and then closes
 * the dialog. The remaining count is also copied into the combat UI controller.
 */
using System;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/QuickFightDialog")]
    public class QuickFightDlg : DialogBase
    {
        public Text TitleText;
        public Text TopText;
        public Text AwardText;
        public Button OKButton;
        public Text TipsText;

        private Action _callback;

        public void Init(Action callback)
        {
            _callback = callback;

            HTTP.JsonAct("?act=Fight.showQuickFight", null, delegate(GameResponse ret)
            {
                // Clearing first keeps a repeated Init from stacking ClickOk listeners, which
                // would run the callback more than once per click.
                OKButton.onClick.RemoveAllListeners();
                OKButton.onClick.AddListener(ClickOk);

                TopText.text = LanguageSystem.Instance.getReplaceTxt("fight", "quick fight tips1", ret.data["quickDiamond"]) + "\n" +
                                LanguageSystem.Instance.getReplaceTxt("fight", "quick fight tips2",
                                    Singleton<UserModel>.Instance.Viplv, ret.data["remainNum"]);
                SetMiddleText(ret.data["award"]);
                // The cast requires remainNum to be an integer in the JSON; LitJson throws on any
                // other type, and the same holds for the award fields read in SetMiddleText.
                Galletor.Hunter.Controller.CombatUI.CombatUIController.Instance.QuickFightNum = (int)ret.data["remainNum"];
            }, true);
        }

        private void SetMiddleText(JsonData award)
        {
            int fightNum = (int)award["fightNum"];
            int gold = (int)award["gold"];
            int exp = (int)award["exp"];

            AwardText.text = LanguageSystem.Instance.getReplaceTxt("fight", "quick fight award", fightNum, exp, gold);
        }

        private void ClickOk()
        {
            if (_callback != null)
                _callback();

            close();
        }

        protected override void Awake()
        {
            base.Awake();

            TitleText.text = LanguageSystem.Instance.getText("fight", "quick fight");
            TipsText.text = LanguageSystem.Instance.getText("fight", "quick fight tips");
            transform.Find("ok_btn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-queren-red");
        }
    }
}
