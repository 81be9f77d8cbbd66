/*
 * Shows an artifact advance popup that compares the previous artifact's military power with the
 * new one and closes itself after five seconds. Init must be called with the new artifact id; it
 * schedules the close and starts a one-second alarm chain that counts the displayed seconds down
 * from 5.
 */
using UnityEngine.UI;
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Attribute
{
    [RequirePrefab("GUI/Attribute/AdvanceDialog")]
    public class ArtifactAdvanceDialog : DialogBase
    {
        public MyText ArtifactNameImg;
        public ImgStrView BattleNumISV;
        public Text CountDownText;
        private Alarm _alarm;
        private int countdownTime;
        private Galletor.Hunter.Model.VO.Common.ArtifactVO artifactInfo;
        public void Init(int artifactId)
        {
            artifactInfo = StaticHttpData.Instance.GetArtifact(artifactId);

            // The previous level is taken to be the id one lower; its power is set first and the
            // new power second on the same display.
            var oldArtifact = StaticHttpData.Instance.GetArtifact(artifactId - 1);
            string nameStr = "name_" + artifactInfo.sid;
            ArtifactNameImg.text = LanguageSystem.Instance.getText("button", nameStr);
            BattleNumISV.SetValue(oldArtifact.MilitaryPower, false, ImgStrView.PivotType.Left);
            BattleNumISV.SetValue(artifactInfo.MilitaryPower, true, ImgStrView.PivotType.Left);
            countdownTime = 5;
            // Closing is scheduled separately from the alarm chain, so the dialog closes after 5
            // seconds whatever the countdown shows.
            M6Main.Instance.DelayExecute(5f, close);
            RegisterAlarm();
        }

        void RegisterAlarm()
        {
            // Any pending alarm is removed first so only one is registered at a time.
            if (_alarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_alarm);
            }
            if (countdownTime < 1)
            {
                return;
            }
            CountDownText.text = LanguageSystem.Instance.getReplaceTxt("common", "jump countdown", countdownTime);
            // Fires at the next whole server second, in milliseconds; the callback decrements and
            // re-registers, so the text shows 5, 4, 3, 2, 1 and the chain stops when the count
            // reaches 0.
            _alarm = new Alarm((TimeManager.NowServer + 1) * 1000, () =>
            {
                countdownTime--;
                RegisterAlarm();
            });
            TimeManager.Instance.RegisterAlarm(_alarm);
        }

        protected override void Awake()
        {
            base.Awake();
            CachedTransform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("artifact", "AdvanceDlg");

            string self_path = ResourceManager.GetPath(false, true, "Attribute/zhanlitisheng");
            CachedTransform.Find("BattleNumimg").GetComponent<UnityEngine.UI.Image>().sprite = ResourcesUtil.LoadSprite(self_path);
        }
    }
}
