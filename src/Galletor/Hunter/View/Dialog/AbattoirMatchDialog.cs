/*
 * Waiting screen shown while a match is being searched for, for either an Abattoir fight or a
 * manor fight. Init records the server time, resets a 60-second countdown, sets the title for the
 * type and shows the cancel button only to that mode's team leader. Update counts down in server
 * seconds, refreshing the countdown text and a random tip each time. It closes the dialog when the
 * count reaches zero. CancelMath tells the matching model to stop and closes.
 */
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Adventure/Abattoir/AbattoirMatchDialog")]
    public class AbattoirMatchDialog : DialogBase
    {
        /// <summary>
        /// Also passed to AbattoirBattleDlg.Init, which uses it to choose the same title.
        /// </summary>
        public enum MathDlgType
        {
            Abattoir,
            ManorFight,
            
        }

        public Text SecondText;
        public Text TipsText;
        public Button CancelBtn;

        /// <summary>
        /// Server time of the last countdown step; Update measures elapsed whole seconds against
        /// it.
        /// </summary>
        private int _localtime;
        /// <summary>
        /// Seconds left; the dialog closes once this is at or below zero.
        /// </summary>
        private int _second = 60;
        private MathDlgType type;

        protected override void Awake()
        {
            CachedTransform.Find("canel_btn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi_quxiaopipei");
            // Shows 60 before Init runs, matching the starting value of _second.
            SecondText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("Abattoir", "match", 60);
        }

        public void Init(MathDlgType type)
        {
            _localtime = TimeManager.NowServer;
            _second = 60;
            this.type = type;
            string uid = string.Empty;
            switch (type)
            {
                case MathDlgType.Abattoir:
                    CachedTransform.Find("TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "title");
                    uid = Singleton<AbattoirModel>.Instance.GetLeaderId().ToString();
                    break;
                case MathDlgType.ManorFight:
                    CachedTransform.Find("TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "ManorName");
                    uid = Singleton<SocietyManorModel>.Instance.GetLeaderId().ToString();
                    break;


            }

            // Only the leader of the chosen mode gets a cancel button. Any other type leaves uid
            // empty, so the button stays hidden unless the local Uid is also empty.
            if (uid == Singleton<UserModel>.Instance.Uid)
            {
                CancelBtn.gameObject.SetActive(true);
                CancelBtn.onClick.RemoveAllListeners();
                CancelBtn.onClick.AddListener(CancelMath);
            }
            else
            {
                CancelBtn.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Routes the cancel to the model for the current type; any other type just closes the
        /// dialog.
        /// </summary>
        private void CancelMath()
        {
            switch (type)
            {
                case MathDlgType.Abattoir:
                    Singleton<AbattoirModel>.Instance.CancelMatch();
                    break;
                case MathDlgType.ManorFight:
                    Singleton<SocietyManorModel>.Instance.CancelMatch();
                    break;
            }

            close();
        }

        protected void Update()
        {
            // The step fires when at least one server second has passed. It subtracts the whole
            // elapsed gap, so a stall still counts correctly. Example: _localtime 100 and
            // NowServer 103 take _second from 60 to 57 and set _localtime to 103.
            if (_second > 0)
            {
                if (Galletor.Hunter.Framework.GameTime.TimeManager.NowServer - _localtime >= 1)
                {
                    _second -= Galletor.Hunter.Framework.GameTime.TimeManager.NowServer - _localtime;
                    _localtime = Galletor.Hunter.Framework.GameTime.TimeManager.NowServer;
                    SecondText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("Abattoir", "match", _second);
                    // A new random tip of type 5 replaces the old one on each countdown step.
                    string notice = Singleton<StaticHttpData>.Instance.GetRandomNoticeByType(5);
                    TipsText.text = notice;
                }
            }
            if (_second <= 0)
            {
                close();
            }
        }
    }
}
