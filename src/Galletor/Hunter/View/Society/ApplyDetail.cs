/*
 * One row in a society application list. Init shows the applicant's head icon, level, name and
 * military power, and wires up the agree and reject buttons. Both buttons pass the applicant's
 * uid, this row's GameObject and the decision to the parent SocietyDialog through ChildClickBtn,
 * and the parent decides what to do with the row.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Society
{
    public class ApplyDetail : MonoBehaviour
    {
        public Image HeadIcon;
        public Text LevelText;
        public Text NameText;
        public ImgStrView BattleISV;
        public Button AgreeBtn;
        public Button RejectBtn;

        private UserVO UserInfo;
        private SocietyDialog Dialog;

        public void Init(UserVO Info, SocietyDialog parent)
        {
            UserInfo = Info;
            Dialog = parent;
            string iconpath = null;
            // Head icon by sex: 1 is man, 2 is woman, 3 is barbarian, and any other value falls
            // back to the man icon.
            switch (UserInfo.sex)
            {
                case 1:
                    iconpath = "icon/man_74";
                    break;
                case 2:
                    iconpath = "icon/woman_74";
                    break;
                case 3:
                    iconpath = "icon/barbarian_74";
                    break;
                default:
                    iconpath = "icon/man_74";
                    break;
            }
            HeadIcon.overrideSprite = ResourcesUtil.Load(iconpath, typeof(Sprite)) as Sprite;
            LevelText.text = string.Format("{0}级", UserInfo.lv);
            NameText.text = UserInfo.name;
            BattleISV.SetValue(UserInfo.MilitaryPower.ToString(), ImgStrView.PivotType.Left);

            // Removing listeners first keeps a reused row from calling ChildClickBtn more than
            // once per click.
            AgreeBtn.onClick.RemoveAllListeners();
            AgreeBtn.onClick.AddListener(AgreeBtnCB);
            RejectBtn.onClick.RemoveAllListeners();
            RejectBtn.onClick.AddListener(RejectBtnCB);
        }

        void Awake()
        {
            transform.Find("AgreeBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "agree");
            transform.Find("RejectBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "disagree");
        }

        private void AgreeBtnCB()
        {
            // Init must run first, because UserInfo and Dialog are only set there. int.Parse
            // throws unless uid is an integer string.
            Dialog.ChildClickBtn(int.Parse(UserInfo.uid), gameObject, true);
        }

        private void RejectBtnCB()
        {
            Dialog.ChildClickBtn(int.Parse(UserInfo.uid), gameObject, false);
        }
    }
}
