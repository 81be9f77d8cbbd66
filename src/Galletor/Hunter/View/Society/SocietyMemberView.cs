/*
 * Fills the guild member list. It writes the member count, destroys the old rows and creates one
 * MemberItem row per member under MemberGrid, filling its Name, Level, Vip and Office children.
 * The office comes from comparing each member's uid, parsed from text, with the guild's leader and
 * vice leader ids.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Society
{
    /// <summary>
    /// Member list of the guild page: one row a member with name, level and vip, the leader and
    /// the vice leader marked.
    /// </summary>
    public class SocietyMemberView : MonoBehaviour
    {
        public GameObject MemberGrid;
        public Text MemberNumText;

        public void Init(SocietyVO info, UserVO[] members)
        {
            // The count is the length of members, not a field of info.
            MemberNumText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyInfo", "memberNum", members.Length);
            DisplayUtils.DestoryAllChildren(MemberGrid.transform);
            foreach (UserVO member in members)
            {
                Transform row = DisplayUtils.CreateUiToParent("GUI/Society/MemberItem", MemberGrid.transform).transform;
                row.Find("Name").GetComponent<Text>().text = member.name;
                row.Find("Level").GetComponent<Text>().text = string.Format("{0}级", member.lv);
                // Shows, for example, VIP5 for a viplv of 5.
                row.Find("Vip").GetComponent<Text>().text = "VIP" + member.viplv;

                // member.uid is text and must parse as a whole number; otherwise long.Parse throws
                // and the remaining rows are not built.
                long uid = long.Parse(member.uid);
                string office = string.Empty;
                // The leader is checked first, so an id equal to both leader and vice_leader shows
                // as leader; any other member gets an empty office.
                if (uid == info.leader)
                {
                    office = Singleton<LanguageSystem>.Instance.getText("SocietyInfo", "leader");
                }
                else if (uid == info.vice_leader)
                {
                    office = Singleton<LanguageSystem>.Instance.getText("SocietyInfo", "vice_leader");
                }
                row.Find("Office").GetComponent<Text>().text = office;
            }
        }
    }
}
