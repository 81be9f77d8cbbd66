/*
 * Result screen shown after an Abattoir fight. Init picks the win or lose title and stores the
 * callback. It fills the player row from the UserModel singleton and the rank and points rows from
 * its arguments. It then routes taps on the BackClick object to ClickSysClose, which runs the
 * stored callback and closes. Awake localizes the fixed labels and clears isClickMaskClose before
 * base.Awake runs.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Adventure
{
    [Galletor.Hunter.Framework.RequirePrefab("GUI/Adventure/Abattoir/AbattoirEndDialog")]
    public class AbattoirEndDialog : DialogBase
    {
        public Text Title;

        public GameObject VipGO;
        public Text LevelText;
        public Text NameText;
        public ImgStrView BattleISV;

        public Text RankText;
        public Text RankChange;
        public GameObject RankGO;

        public Text PointText;
        public Text PointChange;
        public GameObject PointGO;

        /// <summary>
        /// Continuation supplied to Init; it may be null, and it runs once when the player taps
        /// BackClick.
        /// </summary>
        private System.Action _callback;

        /// <summary>
        /// rank and point are absolute values to display. rankChange and pointChange are signed
        /// deltas whose sign chooses the up arrow, the down arrow or neither.
        /// </summary>
        public void Init(bool isWin, int rank, int rankChange, int point, int pointChange, System.Action callback)
        {
            // The result flag becomes the language key "win" or "lose" under the
            // "AbattoirEndDialog" section.
            string iswin = isWin ? "win" : "lose";
            Title.text = Singleton<LanguageSystem>.Instance.getText("AbattoirEndDialog", iswin);
            _callback = callback;
            SetUserInfo();
            SetAbattoirInfo(rank, rankChange, point, pointChange);

            EventTriggerListener.Get(transform.Find("BackClick").gameObject).onClick = ClickSysClose;
        }

        private void SetUserInfo()
        {
            // Any VIP level above 0 shows the VIP2 badge instead of VIP. The number sprite is
            // still loaded for every level, so level 0 loads "icon/VipNum/0".
            if (Singleton<UserModel>.Instance.Viplv > 0)
            {
                VipGO.transform.Find("VIP").gameObject.SetActive(false);
                VipGO.transform.Find("VIP2").gameObject.SetActive(true);
            }
            else
            {
                VipGO.transform.Find("VIP").gameObject.SetActive(true);
                VipGO.transform.Find("VIP2").gameObject.SetActive(false);
            }
            VipGO.transform.Find("Num/0").GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("icon/VipNum/" + Singleton<UserModel>.Instance.Viplv);

            // The level is formatted with a trailing 级 marker, so level 35 shows as "35级".
            LevelText.text = string.Format("{0}级", Singleton<UserModel>.Instance.Level);
            NameText.text = Singleton<UserModel>.Instance.UserName;
            BattleISV.SetValue(Singleton<UserModel>.Instance.MilitaryPower, false, ImgStrView.PivotType.Left);
        }

        private void SetAbattoirInfo(int rank, int rankChange, int point, int pointChange)
        {
            RankText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("AbattoirEndDialog", "rank", rank);

            // The change label is switched back on here because the zero branch below hides it.
            RankChange.gameObject.SetActive(true);
            // Example: rankChange 4 shows Up and "4" in the first color, and rankChange -3 shows
            // Down and "-3" in the second color. The minus sign comes from the int's own
            // formatting.
            if (rankChange > 0)
            {
                RankGO.transform.Find("Up").gameObject.SetActive(true);
                RankGO.transform.Find("Down").gameObject.SetActive(false);

                RankChange.text = string.Format("<color=#57F10B>{0}</color>", rankChange);
            }
            else if (rankChange < 0)
            {
                RankGO.transform.Find("Up").gameObject.SetActive(false);
                RankGO.transform.Find("Down").gameObject.SetActive(true);

                RankChange.text = string.Format("<color=#E41401>{0}</color>", rankChange);
            }
            else
            {
                RankGO.transform.Find("Up").gameObject.SetActive(false);
                RankGO.transform.Find("Down").gameObject.SetActive(false);
                RankChange.gameObject.SetActive(false);
            }

            // Points use the same three-way rule as rank: positive, negative, or zero, which hides
            // both arrows and the change text.
            PointText.text = point.ToString();

            PointChange.gameObject.SetActive(true);
            if (pointChange > 0)
            {
                PointGO.transform.Find("Up").gameObject.SetActive(true);
                PointGO.transform.Find("Down").gameObject.SetActive(false);

                PointChange.text = string.Format("<color=#57F10B>{0}</color>", pointChange);
            }
            else if (pointChange < 0)
            {
                PointGO.transform.Find("Up").gameObject.SetActive(false);
                PointGO.transform.Find("Down").gameObject.SetActive(true);

                PointChange.text = string.Format("<color=#E41401>{0}</color>", pointChange);
            }
            else
            {
                PointGO.transform.Find("Up").gameObject.SetActive(false);
                PointGO.transform.Find("Down").gameObject.SetActive(false);
                PointChange.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Bound to BackClick in Init. The callback runs before close(), and only when one was
        /// given.
        /// </summary>
        private void ClickSysClose(GameObject o)
        {
            if (_callback != null)
            {
                _callback.Invoke();
            }
            close();
        }

        protected override void Awake()
        {
            transform.Find("BottomInfo/Rank/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "currentRank");
            transform.Find("BottomInfo/Point/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "currentScore");
            transform.Find("TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "closeTips");

            // Cleared before base.Awake runs. The BackClick handler wired in Init is the close
            // path this class sets up, and it is the one that runs the callback.
            isClickMaskClose = false;

            base.Awake();
        }
    }
}
