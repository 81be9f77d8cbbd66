/*
 * Renders one row of the worship ranking: a rank badge or number, VIP icon, level and name line,
 * worship count, and a detail line chosen by worship type. WorshipView creates each row and calls
 * Init. Init stores the row data and the parent view, fills the common fields, then the
 * type-specific line, and hooks the row click to a member action menu. The worship button uses the
 * parent's shared list of worshipped uids. It reads the list's size before sending the request,
 * and on a response it bumps the local count, greys the button and appends the uid to that list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Social;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.View.Social
{
    public partial class WorshipRankDetail : MonoBehaviour
    {
        public GameObject RankImageGo;
        public Text RankText;
        public GameObject VipGo;
        public Image VipLv;
        public Text UserInfoText;
        public Text WorshipText;
        public Text UserRankInfoText;
        public GameObject UserBattleNumGO;
        public ImgStrView UserBattleNumISV;
        public Button WorshipButton;

        public Text AddExpText;

        private WorshipVO worshipInfo;
        private WorshipType worshipType;
        private WorshipView _view;
        private int userRank;
        /// <summary>
        /// Twelve localized strings, indexed directly by artifact level or by godhead level and
        /// star; any index outside 0–11 throws IndexOutOfRangeException.
        /// </summary>
        String[] numText;
        /// <summary>
        /// Indexed by godhead quality: slot 0 is empty and 1–5 hold the quality labels, so a
        /// quality above 5 throws.
        /// </summary>
        String[] Quality;

        private void Awake()
        {
            numText = new string[]{
              LanguageSystem.Instance.getText("WorshipRankDetail", "ling"),
              LanguageSystem.Instance.getText("WorshipRankDetail", "yi"),
              LanguageSystem.Instance.getText("WorshipRankDetail", "er"),
              LanguageSystem.Instance.getText("WorshipRankDetail", "san"),
              LanguageSystem.Instance.getText("WorshipRankDetail", "si"),
              LanguageSystem.Instance.getText("WorshipRankDetail", "wu"),
              LanguageSystem.Instance.getText("WorshipRankDetail", "liu"),
              LanguageSystem.Instance.getText("WorshipRankDetail", "qi"),
              LanguageSystem.Instance.getText("WorshipRankDetail", "ba"),
              LanguageSystem.Instance.getText("WorshipRankDetail", "jiu"),
              LanguageSystem.Instance.getText("WorshipRankDetail", "shi"),
              LanguageSystem.Instance.getText("PropsView", "godheadquality_1")
            };
            Quality = new string[]{
              string.Empty,
              LanguageSystem.Instance.getText("PropsView", "godheadquality_1"),
              LanguageSystem.Instance.getText("PropsView", "godheadquality_2"),
              LanguageSystem.Instance.getText("PropsView", "godheadquality_3"),
              LanguageSystem.Instance.getText("PropsView", "godheadquality_4"),
              LanguageSystem.Instance.getText("PropsView", "godheadquality_5")
            };
            string path = ResourceManager.GetPath(false, true, "Activity/zi_mobai");
            // Sets the worship button's caption through its MyText child.
            transform.Find("WorshipBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_mobai");
            path = ResourceManager.GetPath(false, true, "Leaderboard/zi-zongzhanli");
            // Loads the sprite shown in the row's Power header.
            transform.Find("Power/Image").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);
        }

        /// <summary>
        /// Called by WorshipView.SetRankGrid once per freshly created row; rank is the 1-based
        /// position in the fetched list, and hasWorship says whether this uid is already in the
        /// parent's worship list.
        /// </summary>
        public void Init(WorshipType type, WorshipVO info, bool hasWorship, int rank, WorshipView parent)
        {
            worshipType = type;
            worshipInfo = info;
            userRank = rank;
            _view = parent;
            SetCommonInfo(hasWorship);
            SetSpecialInfo();
            GetComponent<Button>().onClick.AddListener(ShowUserInfo);
        }

        private void SetCommonInfo(bool hasWorship)
        {
            // Ranks 1–3 show the RankImageGo child named after the rank, e.g. rank 2 activates
            // child "2"; rank 4 and above show the number as text.
            if (userRank < 4)
            {
                RankImageGo.gameObject.SetActive(true);
                (RankImageGo.transform.Find(userRank.ToString())).gameObject.SetActive(true);
                RankText.gameObject.SetActive(false);
            }
            else
            {
                RankImageGo.gameObject.SetActive(false);
                RankText.gameObject.SetActive(true);
                RankText.text = userRank.ToString();
            }
            // A positive VIP level swaps the "VIP" child for "VIP2"; a level of 0 leaves the
            // prefab's default.
            if (worshipInfo.viplv > 0)
            {
                VipGo.transform.Find("VIP").gameObject.SetActive(false);
                VipGo.transform.Find("VIP2").gameObject.SetActive(true);
            }
            // The sprite path is built from the level, e.g. viplv 3 loads "icon/VipNum/3".
            VipLv.overrideSprite = ResourcesUtil.LoadSprite("icon/VipNum/" + worshipInfo.viplv);
            // Only the part before the first underscore is parsed, e.g. "2_7" gives 2; a
            // non-numeric first part makes int.Parse throw. Format slots are {0} that number, {1}
            // level and {2} the appended name.
            if (worshipInfo.reincarnation != null && worshipInfo.reincarnation != string.Empty)
            {
                string[] reincarnation = worshipInfo.reincarnation.Split('_');
                UserInfoText.text = string.Format(LanguageSystem.Instance.getText("common", "colorturntolv") + "{2}",
                    int.Parse(reincarnation[0]), worshipInfo.lv, worshipInfo.name);
            }
            else
            {
                // A null or empty reincarnation shows 0 in the same format.
                UserInfoText.text = string.Format(LanguageSystem.Instance.getText("common", "colorturntolv") + "{2}",
                    0, worshipInfo.lv, worshipInfo.name);
            }
            WorshipText.text = string.Format(LanguageSystem.Instance.getText("WorshipRankDetail", "bmb"), worshipInfo.worship);
            // Already worshipped: the button is greyed and made non-interactable, and no new
            // listener is attached.
            if (hasWorship)
            {
                WorshipButton.interactable = false;
                WorshipButton.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                WorshipButton.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
            }
            else
            {
                WorshipButton.interactable = true;
                WorshipButton.GetComponent<Image>().material = null;
                WorshipButton.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
                // Clearing first keeps exactly one handler, since SetCommonInfo runs again after a
                // successful worship.
                WorshipButton.onClick.RemoveAllListeners();
                WorshipButton.onClick.AddListener(WorshipBtnClick);
            }
        }

        private void SetSpecialInfo()
        {
            // A type with no case leaves the detail line as the prefab had it.
            switch (worshipType)
            {
                case WorshipType.lv:
                    SetLv();
                    break;
                case WorshipType.fight:
                    SetBattleNum();
                    break;
                case WorshipType.likewise:
                    SetLikewise();
                    break;
                case WorshipType.eternal:
                    SetEternal();
                    break;
                case WorshipType.mount:
                    SetMount();
                    break;
                case WorshipType.godhead:
                    SetGodHood();
                    break;
            }
        }

        private void WorshipBtnClick()
        {
            // The count is the parent's WorshipList size; once it holds 10 or more uids, a notice
            // is shown and no request is sent.
            if (_view.GetWorshipTime() > 9)
            {
                DialogSystem.Instance.ShowConfirmDialog(
                  LanguageSystem.Instance.getText("WorshipRankDetail", "yyw"),
                  null, null);
                return;
            }
            WWWForm param = new WWWForm();
            // puid is the uid of the player shown in this row.
            param.AddField("puid", worshipInfo.uid.ToString());
            HTTP.JsonAct("?act=Ranking.worShipOpt", param, (ret) =>
            {
                // Only the local count is increased; the list is not fetched again.
                worshipInfo.worship++;
                SetCommonInfo(true);
                // Appends the uid to the parent's shared list and refreshes its counter, which the
                // check above reads on the next click.
                _view.SetWorshipTime(worshipInfo.uid);
                // The experience gained is read from the response's addExp field and passed to
                // ShowAddExp.
                int addExp = (int)ret.data["addExp"];
                ShowAddExp(addExp.ToString());
            });
        }

        private void ShowUserInfo()
        {
            // The member menu is anchored at the current pointer position.
            Vector3 pos = Input.mousePosition;

            // Six visibility flags for the menu's buttons; only the first and fifth are on, and
            // the callback handles only ViewInfo and AddFriend.
            bool[] show = new bool[]{
                true,
                false,
                false,
                false,
                true,
                false
            };
            DialogSystem.Instance.ShowSocietyMemberBtnList(pos, null, (name) =>
            {
                switch (name)
                {
                    case MemberBtnListDialog.ButtonName.ViewInfo:
                        // The completion callback re-inits SocialController in Worship mode with
                        // this row's type.
                        AttributeController.Instance.ShowUser(worshipInfo.uid.ToString(), () =>
                        {
                            SocialController.Instance.Init(SocialController.SocialType.Worship, worshipType);
                        });
                        break;
                    case MemberBtnListDialog.ButtonName.AddFriend:
                        // The uid goes through a string into int.Parse, so a uid above
                        // int.MaxValue throws OverflowException.
                        FriendModel.Instance.AddFriend(int.Parse(worshipInfo.uid.ToString()));
                        break;
                }
            }, show);
        }

        private void SetLv()
        {
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            // An empty sociatyName shows a fallback text in grey #B8B8B8; otherwise the name is
            // shown in #E30BFD.
            string society = string.IsNullOrEmpty(worshipInfo.sociatyName) ? LanguageSystem.Instance.getText("WorshipRankDetail", "zwgh") : worshipInfo.sociatyName;
            UserRankInfoText.text = string.Format(LanguageSystem.Instance.getText("WorshipRankDetail", "gh"), string.IsNullOrEmpty(worshipInfo.sociatyName) ? "#B8B8B8" : "#E30BFD", society);
        }

        private void SetBattleNum()
        {
            UserRankInfoText.gameObject.SetActive(false);
            UserBattleNumGO.gameObject.SetActive(true);
            // Draws the score with ImgStrView, pivoted left, in place of the text line.
            UserBattleNumISV.SetValue(worshipInfo.score, false, ImgStrView.PivotType.Left);
        }

        private void SetLikewise()
        {
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            // The likewise id is resolved through StaticHttpData; the artifact's level picks the
            // numText entry and its name fills the second slot.
            ArtifactVO str = StaticHttpData.Instance.GetArtifact(worshipInfo.likewise);
            UserRankInfoText.text = string.Format(LanguageSystem.Instance.getText("WorshipRankDetail", "sq"), numText[str.level], str.name);
        }

        private void SetEternal()
        {
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            // Same lookup as SetLikewise, using the eternal id and the "ss" template.
            ArtifactVO str = StaticHttpData.Instance.GetArtifact(worshipInfo.eternal);
            UserRankInfoText.text = string.Format(LanguageSystem.Instance.getText("WorshipRankDetail", "ss"), numText[str.level], str.name);
        }

        private void SetMount()
        {
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            // Same lookup, using the mount id and the "sh" template.
            ArtifactVO str = StaticHttpData.Instance.GetArtifact(worshipInfo.mount);
            UserRankInfoText.text = string.Format(LanguageSystem.Instance.getText("WorshipRankDetail", "sh"), numText[str.level], str.name);
        }

        private void SetGodHood()
        {
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            // The config is found by ini_id. Its quality picks both the color from
            // GodHeadController.qualityColor and the label from Quality, and that colored label is
            // prefixed to the template filled with godheadLv and godheadStar, both indexes into
            // numText.
            GodHeadConfVO godVO = StaticHttpData.Instance.GetGodHeadByIniId(worshipInfo.ini_id);
            UserRankInfoText.text = string.Format("<color={0}>{1}</color>",
                  GodHeadController.qualityColor[godVO.quality], Quality[godVO.quality]) + string.Format(LanguageSystem.Instance.getText("WorshipRankDetail", "sg"),
                  numText[worshipInfo.godheadLv], numText[worshipInfo.godheadStar]);
        }
        /// <summary>
        /// Hides the added-experience text.
        /// </summary>
        private void amr()
        {
            AddExpText.gameObject.SetActive(false);
        }
    }
}
