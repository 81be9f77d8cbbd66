/*
 * One row of a team member list. InitDetail fills the name, guild, level and a sex-based head icon
 * from a UserVO. It also sets up the kick button according to whether the local user's uid equals
 * LeaderId. Kicking asks for confirmation and sends a Team.kick request with the member's uid.
 * When that request's callback runs, the row destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.User;
using LitJson;
using DG;


namespace Galletor.Hunter.View.CombatUI
{
    public class TeamMemberDetail : MonoBehaviour
    {
        public Text Name;
        public Text Society;
        public Text Level;
        public Image HeadIcon;
        public Button Kick;

        private UserVO mInfo;

        private void Awake()
        {
            transform.Find("KickBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "tichu");
        }

        public void InitDetail(UserVO info, int LeaderId)
        {
            mInfo = info;

            Name.text = info.name;

            // int.Parse throws on a uid that is not a plain integer; the same holds for the local
            // user's Uid parsed below.
            if (int.Parse(info.uid) == LeaderId)
            {
                Name.text += LanguageSystem.Instance.getText("TeamMemberDetail", "zd");
            }

            // Only an exact empty string picks the fallback text; a null guild name yields "[]".
            Society.text = info.sociatyName == string.Empty ? LanguageSystem.Instance.getText("TeamMemberDetail", "wdgh") : "[" + info.sociatyName + "]";

            Level.text = string.Format("{0}级",info.lv);

            string headIcon = string.Empty;

            // Sex 1 and any value outside 1 to 3 share the man_74 icon.
            switch (info.sex)
            {
                case 1:
                    headIcon = "icon/man_74";
                    break;

                case 2:
                    headIcon = "icon/woman_74";
                    break;

                case 3:
                    headIcon = "icon/barbarian_74";
                    break;

                default:
                    headIcon = "icon/man_74";
                    break;
            }

            HeadIcon.overrideSprite = ResourcesUtil.Load(headIcon, typeof(Sprite)) as Sprite;

            // When the local user is not the leader, every row gets a greyed, disabled button.
            // When the local user is the leader, every row gets a working button except the
            // leader's own row, where it is hidden.
            if (LeaderId != int.Parse(Singleton<UserModel>.Instance.Uid))
            {
                Kick.interactable = false;
                Kick.transform.Find("Image").GetComponent<Image>().color = Color.grey;
            }
            else 
            {
                if (info.uid == Singleton<UserModel>.Instance.Uid)
                {
                    Kick.gameObject.SetActive(false);
                }
                // Each InitDetail call adds one more listener, so initialising the same row twice
                // makes one click open the confirmation once per call.
                Kick.onClick.AddListener(KickBtn);
            }
        }

        void KickBtn()
        {
            DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getText("TeamMemberDetail", "ncdyj") + mInfo.name + LanguageSystem.Instance.getText("TeamMemberDetail", "tcdw"),
                LanguageSystem.Instance.getText("TeamMemberDetail", "tc"), delegate()
            {
                WWWForm data = new WWWForm();
                data.AddField("toId", mInfo.uid);

                HTTP.JsonAct("?act=Team.kick", data, delegate(GameResponse ret)
                {
                    Destroy(gameObject);
                });
            });
        }
    }
}
