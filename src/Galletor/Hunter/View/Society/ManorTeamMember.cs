/*
 * Fills one manor team card from a member record and decides whether it offers a kick button. Init
 * rewires the button on every call, so reusing a card for another member leaves no old handler,
 * and a kick goes straight to the shared SocietyManorModel.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Society
{
    /// <summary>
    /// One member of the player's manor team. The leader's card carries the leader icon, and the
    /// leader may kick the others.
    /// </summary>
    public class ManorTeamMember : MonoBehaviour
    {
        public Text NameText;
        public Text LevelText;
        public Text OfficeText;
        public ImgStrView FightValISV;
        public GameObject LeaderIconGO;
        public Button KickBtn;

        public void Init(ManorMemberVO member, long leaderId)
        {
            NameText.text = member.name;
            LevelText.text = string.Format("{0}级", member.lv);
            OfficeText.text = member.officeString;
            FightValISV.SetValue(member.fightVal, false, ImgStrView.PivotType.Left);
            LeaderIconGO.SetActive(member.uid == leaderId);

            // Kick is offered only when the viewer is the leader and this card belongs to someone
            // else. The ids are compared as text: leaderId 1001 matches a Uid of "1001", so for
            // member 1002 the button shows, and on the leader's own card it does not.
            bool canKick = member.uid != leaderId && leaderId.ToString() == Singleton<UserModel>.Instance.Uid;
            KickBtn.gameObject.SetActive(canKick);
            // Clears earlier listeners even when the button stays hidden, so a card filled before
            // cannot kick its former member.
            KickBtn.onClick.RemoveAllListeners();
            if (canKick)
            {
                KickBtn.onClick.AddListener(() => Singleton<SocietyManorModel>.Instance.KickTeam(member.uid));
            }
        }
    }
}
