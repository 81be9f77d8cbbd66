/*
 * Shows one joinable team row with the leader name, the power value and the member count. It keeps
 * the VO it was given so callers can read it back through the SenceCopyTeamVO property.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
    public class SenceCopyTeamItem : MonoBehaviour
    {
        public Text Txt_Name;
        public Text Txt_Power;
        public Text Txt_Num;
        public Text Txt_Click;

        private SenceCopyTeamVO _data;

        public SenceCopyTeamVO SenceCopyTeamVO { get { return _data; } }

        public void SetData(SenceCopyTeamVO data)
        {
            _data = data;
            Txt_Name.text = data.teamLeaderName;
            Txt_Power.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("SenceCopyTeamItem", "Txt_Power", data.fightVal);
            // Member count over a fixed maximum of three in full-width parentheses; for example, 2
            // members shows "（2/3）".
            Txt_Num.text = string.Format("（{0}/3）", data.memberNum);
            Txt_Click.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("SenceCopyTeamItem", "Txt_Click");
        }
    }
}
