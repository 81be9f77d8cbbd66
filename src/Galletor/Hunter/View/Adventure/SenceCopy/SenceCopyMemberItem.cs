/*
 * Fills one team-member row with the member's name, power inserted into a localized template, and
 * one of two localized role labels chosen by isCaptain.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
    public class SenceCopyMemberItem : MonoBehaviour
    {
        public Text Txt_Name;
        public Text Txt_Power;
        public Text Txt_Captain;

        public void SetData(SenceMemberVO data)
        {
            Txt_Name.text = data.name;
            Txt_Power.text = string.Format(Singleton<LanguageSystem>.Instance.getText("SenceCopyMemberItem","zdl"), data.power);
            Txt_Captain.text = data.isCaptain ? Singleton<LanguageSystem>.Instance.getText("SenceCopyMemberItem", "dz") : Singleton<LanguageSystem>.Instance.getText("SenceCopyMemberItem", "dy");
        }
    }
}
