/*
 * One slot in an Abattoir team roster, either filled or empty. Init stores the member and the
 * leader id, then shows the HasMember or AddMember branch. An empty slot enables the invite
 * buttons only when the local user is the leader, and greys them out otherwise. A filled slot
 * shows the member's stats and marks the leader row. When the viewer is the leader, other rows get
 * a kick button that asks AbattoirModel to remove that member.
 */
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Adventure
{
    public class AbattoirMemberView : MonoBehaviour
    {
        public GameObject HasMemberGO;
        public GameObject AddMemberGO;

        //HasMemberGO
        public GameObject VIPGO;
        public Text LevelText;
        public Text NameText;
        public Text RankText;
        public Text ScoreText;
        public ImgStrView BattleISV;
        public GameObject LeaderIconGO;
        public Button Btn_Kick;

        //AddMemberGO
        public Button Btn_InviteFriend;
        public Button Btn_InviteSociety;


        /// <summary>
        /// Member shown in this slot; null means the slot is empty. SetMemberInfo reads it without
        /// a null check, so it needs a non-null value from Init first.
        /// </summary>
        private AbattoirMemberVO _memberInfo;
        /// <summary>
        /// Uid of the team leader. The local user's uid is a string, so it is compared either as
        /// text or after int.Parse, depending on the method.
        /// </summary>
        private long _leaderId;
        private void Awake()
        {
            var transform = base.transform;
            transform.Find("AddMember/Btn_InviteSociety/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi_gonghuihaozhao");
            transform.Find("AddMember/Btn_InviteFriend/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi_yaoqinghaoyou");
            transform.Find("HasMember/KickBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "tichu");
        }

        /// <summary>
        /// Slot views can be given new data by calling Init again, so each branch sets both roots'
        /// active state.
        /// </summary>
        public void Init(AbattoirMemberVO info, long id)
        {
            _memberInfo = info;
            _leaderId = id;
            if (info == null)
            {
                HasMemberGO.gameObject.SetActive(false);
                AddMemberGO.gameObject.SetActive(true);
                SetEmptyBtns();
            }
            else
            {
                HasMemberGO.gameObject.SetActive(true);
                AddMemberGO.gameObject.SetActive(false);
                SetMemberInfo();
            }
        }


        private void SetEmptyBtns()
        {
            HasMemberGO.gameObject.SetActive(false);
            AddMemberGO.gameObject.SetActive(true);
            // The leader test compares the UserModel Uid string with leaderId.ToString(), so both
            // must use the same plain digit form to match.
            if (Singleton<UserModel>.Instance.Uid == _leaderId.ToString())
            {
                Btn_InviteSociety.interactable = true;
                Btn_InviteSociety.GetComponent<Image>().material = null;
                Btn_InviteSociety.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
                // Listeners are cleared before one is added, so a repeated Init leaves each button
                // with a single handler.
                Btn_InviteSociety.onClick.RemoveAllListeners();
                Btn_InviteSociety.onClick.AddListener(() =>
                {
                    // Argument 0 is bound to the society invite button, and 1 to the friend invite
                    // button below.
                    Singleton<AbattoirModel>.Instance.SocietyTeamCall(0);
                });

                Btn_InviteFriend.interactable = true;
                Btn_InviteFriend.GetComponent<Image>().material = null;
                Btn_InviteFriend.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
                Btn_InviteFriend.onClick.RemoveAllListeners();
                Btn_InviteFriend.onClick.AddListener(() =>
                {
                    Singleton<AbattoirModel>.Instance.SocietyTeamCall(1);
                });
            }
            else
            {
                Btn_InviteSociety.interactable = false;
				// Non-leaders get both buttons disabled, with a grey material loaded from
				// Resources and greyed button text. Both buttons share one material instance.
				var mat = Resources.Load<Material>("Materials/Grey Material");
                Btn_InviteSociety.GetComponent<Image>().material =mat ;
                Btn_InviteSociety.transform.Find("Image").GetComponent<MyText>().SetGrey(true);

                Btn_InviteFriend.interactable = false;
                Btn_InviteFriend.GetComponent<Image>().material = mat;
                Btn_InviteFriend.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
            }
        }

        /// <summary>
        /// Fills the filled-slot widgets from _memberInfo: the level with 级, the rank as 第N名, for
        /// example 第3名, the score, the fight value and the VIP badge.
        /// </summary>
        public void SetMemberInfo()
        {
            LevelText.text = string.Format("{0}级", _memberInfo.lv);
            NameText.text = _memberInfo.name;
            RankText.text = string.Format("第{0}名", _memberInfo.rank);
            ScoreText.text = _memberInfo.score.ToString();
            BattleISV.SetValue(_memberInfo.fightVal, false, ImgStrView.PivotType.Left);
            // Same badge rule as elsewhere: a VIP level above 0 shows VIP2, otherwise VIP, and the
            // number sprite is looked up by the raw level.
            if (_memberInfo.viplv > 0)
            {
                VIPGO.transform.Find("VIP").gameObject.SetActive(false);
                VIPGO.transform.Find("VIP2").gameObject.SetActive(true);
            }
            else
            {
                VIPGO.transform.Find("VIP").gameObject.SetActive(true);
                VIPGO.transform.Find("VIP2").gameObject.SetActive(false);
            }
            VIPGO.transform.Find("Num/0").GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("icon/VipNum/" + _memberInfo.viplv);

            // Three cases. On the leader's own row, only LeaderIconGO is turned on and Btn_Kick is
            // left untouched. When the viewer is the leader, other rows get a kick button bound to
            // that member's uid. In every other case the kick button is hidden. The non-leader
            // branches never switch LeaderIconGO off, so it keeps whatever state the prefab or an
            // earlier Init gave it.
            if (_memberInfo.uid == _leaderId)
            {
                LeaderIconGO.gameObject.SetActive(true);
            }
            else if (_leaderId == int.Parse(Singleton<UserModel>.Instance.Uid))
            {
                Btn_Kick.gameObject.SetActive(true);
                Btn_Kick.onClick.RemoveAllListeners();
                Btn_Kick.onClick.AddListener(() =>
                {
                    Singleton<AbattoirModel>.Instance.KickTeam(_memberInfo.uid);
                });
            }
            else
            {
                Btn_Kick.gameObject.SetActive(false);
            }
        }
    }
}
