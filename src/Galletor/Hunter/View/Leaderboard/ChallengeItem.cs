/*
 * Renders one enemy row of a leaderboard and routes its clicks. SetData stores the board type and
 * enemy record, redraws through UpdateView, and binds the row's own Button to a member menu for
 * viewing info, adding a friend or opening the martial view. A separate Btn_Challenge, visible
 * only on the Challenge board, reports the enemy's rank to ancestors.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Model.Leaderboard;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Leaderboard
{
    public class ChallengeItem : MonoBehaviour
    {
        /// <summary>
        /// 名字
        /// </summary>
        public Text Txt_Name;

        /// <summary>
        /// 等级
        /// </summary>
        public Text Txt_Level;

        /// <summary>
        /// html rank
        /// </summary>
        public Text Txt_Rank;
        public Text Txt_OutBreak;
        public Button Btn_Challenge;
        public ImgStrView Isv_Power;
        public Transform[] GO_Badge;
        public Image PhotoImg;
        public GameObject VipGO;

        /// <summary>
        /// _type and _data are set only by SetData; UpdateView, clickChallenge, OnEnable and the
        /// Btn_Challenge handler all read them.
        /// </summary>
        private LeaderboardType _type;
        private LeaderChallengeEnemyVO _data;

        /// <summary>
        /// Sets the power label sprite and the localized challenge button text, so the Power/Image
        /// and Btn_Challenge/Image children must exist.
        /// </summary>
        private void Awake()
        {
            var url = ResourceManager.GetPath( false, true, "Leaderboard/zi-zongzhanli-xiao");
            this.transform.Find("Power/Image").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(url);
             url = ResourceManager.GetPath( false, true, "Common/WenZi/zi-tiaozhan-red");
             this.transform.Find("Btn_Challenge/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-tiaozhan-red");
        }

        public void SetData(LeaderboardType type, LeaderChallengeEnemyVO data)
        {
            _type = type;
            _data = data;

            UpdateView();
            // Clearing before adding keeps a single runtime clickChallenge handler on the row's
            // Button, however often SetData is called.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(clickChallenge);
        }

        public void UpdateView()
        {
            Isv_Power.SetValue(_data.totalForce, false);
            Txt_Name.text = _data.name;

            string res = "#ffffff";
            // Ranks 1, 2 and 3 pick a colour and pass GO_Badge[1], [2] or [3] to
            // DisplayUtils.ActiveAllChild on GO_Badge[0], so the array needs four entries. Other
            // ranks pass null and keep #ffffff.
            switch (_data.rank)
            {
                case 1:
                    res = "#b81313";
                    DisplayUtils.ActiveAllChild(GO_Badge[0], false, GO_Badge[1]);
                    break;
                case 2:
                    res = "#ff7800";
                    DisplayUtils.ActiveAllChild(GO_Badge[0], false, GO_Badge[2]);
                    break;
                case 3:
                    res = "#57f10b";
                    DisplayUtils.ActiveAllChild(GO_Badge[0], false, GO_Badge[3]);
                    break;
                default:
                    DisplayUtils.ActiveAllChild(GO_Badge[0], false, null);
                    break;
            }
            // Parses the integer before the first underscore of reincarnation. For example, "1_3"
            // at level 60 formats turntolv with 1 and 60; a null or empty value uses 0.
            if (!string.IsNullOrEmpty(_data.reincarnation))
            {
                string[] re = _data.reincarnation.Split('_');
                Txt_Level.text = string.Format(Singleton<LanguageSystem>.Instance.getText("common", "turntolv"), int.Parse(re[0]), _data.level);
            }
            else
            {
                Txt_Level.text = string.Format(Singleton<LanguageSystem>.Instance.getText("common", "turntolv"), 0, _data.level); 
            }
            // The rank text shows only from rank 4 up, which also hides it for 0 and negative
            // ranks. Its text and colour are still set either way.
            if (_data.rank < 4)
            {
                Txt_Rank.gameObject.SetActive(false);
            }
            else
            {
                Txt_Rank.gameObject.SetActive(true);
            }
            Txt_Rank.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("ChallengeItem", "Txt_Rank", res, _data.rank);
            string imgstr = string.Empty;
            switch (_data.sex)
            {
                case 1:
                    imgstr =  "icon/man_74";
                    break;
                case 2:
                    imgstr =  "icon/woman_74";
                    break;
                case 3:
                    imgstr = "icon/barbarian_74";
                    break;
                default:
                    imgstr = "icon/man_74";
                    break;
            }
            PhotoImg.overrideSprite = ResourcesUtil.LoadSprite(imgstr);
            // Outbreak is shown as 100 plus 10 per point; for example, outbreak 3 gives 130.
            Txt_OutBreak.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("ChallengeItem", "Txt_OutBreak", 100 + 10 * _data.outbreak);

            Btn_Challenge.gameObject.SetActive(_type == LeaderboardType.Challenge);
            // Any positive viplv shows VIP2 instead of VIP. The digit sprite uses viplv as it is,
            // so 0 loads icon/VipNum/0.
            if (_data.viplv > 0)
            {
                VipGO.transform.Find("VIP").gameObject.SetActive(false);
                VipGO.transform.Find("VIP2").gameObject.SetActive(true);
            }
            else
            {
                VipGO.transform.Find("VIP").gameObject.SetActive(true);
                VipGO.transform.Find("VIP2").gameObject.SetActive(false);
            }
            VipGO.transform.Find("Num/0").GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("icon/VipNum/" + _data.viplv);
        }

        private void clickChallenge()
        {
			AnalySDKManager.TrackEvent(AnalySdkKey.LeaderboardView, AnalySdkValue.LeaderboardView_Account);
            var point = Input.mousePosition;

            // Six flags go to the member menu, true only at indexes 0 and 4. The callback then
            // handles three of the menu's button names.
            var btns = new bool[] { true, false, false, false, true, false };
            DialogSystem.Instance.ShowSocietyMemberBtnList(point, null, (name) =>
            {
                switch (name)
                {
                    case MemberBtnListDialog.ButtonName.ViewInfo:
						AnalySDKManager.TrackEvent(AnalySdkKey.LeaderboardView, AnalySdkValue.LeaderboardView_ViewInfo);
                        AttributeController.Instance.ShowUser(_data.uid, LeaderboardController.Instance.Show);
                        break;
                    case MemberBtnListDialog.ButtonName.AddFriend://添加好友
						AnalySDKManager.TrackEvent(AnalySdkKey.LeaderboardView, AnalySdkValue.LeaderboardView_AddFriend);
                        // uid is a string here and must parse as an int.
                        Singleton<FriendModel>.Instance.AddFriend(int.Parse(_data.uid));
                        break;
                    case MemberBtnListDialog.ButtonName.ViewSkill://查看武学
                        MartialController.Instance.Show();
                        break;
                }
            }, btns);
        }

        private void Start()
        {
            // Registered once in Start rather than in SetData. It reads _data at click time, so it
            // sends the rank from the latest SetData. DontRequireReceiver keeps the call silent
            // when no ancestor handles LeaderChallenge.
            Btn_Challenge.onClick.AddListener(() =>
            {
                SendMessageUpwards("LeaderChallenge", _data.rank.ToString(), SendMessageOptions.DontRequireReceiver);
            });
        }

        private void OnEnable()
        {
            // Reapplies the Challenge-only visibility each time the row is enabled, using the last
            // stored _type.
            Btn_Challenge.gameObject.SetActive(_type == LeaderboardType.Challenge);
        }
    }
}
