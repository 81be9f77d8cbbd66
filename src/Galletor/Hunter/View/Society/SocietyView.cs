/*
 * Main society screen, loaded from the prefab named in RequirePrefab, that holds the panels for
 * creating, listing and searching societies, members, info, welfare, the boss floors and the
 * manor. Its public fields expose those panels and controls as references for other code. While
 * the view is enabled it passes user data changes to SocietyController.SetWelfareContri. On Awake
 * it fills every fixed label and button caption with text from LanguageSystem, finding each one by
 * its path in the prefab's hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.View.Society
{
    [RequirePrefab("GUI/Society/SocietyView")]
    public class SocietyView : SceneBase
    {
        public Button Btn_SocietyList;
        public Button Btn_CreateSociety;
        public Button Btn_SearchSociety;
        public Button Btn_Info;
        public Button Btn_Manage;
        public Button Btn_Dup;
        public Button Btn_Welfare;
        public Button Btn_Manor;

        public GameObject CreateSocietyPanel;
        public Button Create_CreateSocietyBtn;
        public InputField Create_Input;
        public GameObject CreateInfoText;

        public GameObject SocietyListPanel;
        public GameObject List_SocietyList;
        public Button Btn_Left;
        public Button Btn_Right;
        public Text SocietyListPage;

        public GameObject SearchSocietyPanel;
        public InputField SearchInput;
        public Button Btn_Search;
        public GameObject SearchGridList;

        /// <summary>
        /// Member list panel, typed as its own view component so its methods can be called
        /// directly.
        /// </summary>
        public SocietyMemberView SocietyMemberPanel;
        public SocietyInfoView SocietyInfoPanel;

        public GameObject WelfarePanel;
        public GameObject WelfareGrid;
        public Text Wel_ContributeText;

        /// <summary>
        /// Boss floor panel, set up through SocietySenceView.InitSence or InitWithJson.
        /// </summary>
        public SocietySenceView SocietySencePanel;
        public SocietyManorView SocietyManorPanel;

        /// <summary>
        /// Paired with OnDisable so the handler is added once per enable and removed when the view
        /// hides, which stops SetWelfareContri from running while the screen is hidden.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            UserModel.Instance.userVOChanged += SocietyController.Instance.SetWelfareContri;
        }
        protected override void OnDisable()
        {
            base.OnDisable();

            // Must remove the same delegate that OnEnable added; if the two differ, a stale
            // handler stays on userVOChanged.
            UserModel.Instance.userVOChanged -= SocietyController.Instance.SetWelfareContri;
        }

        /// <summary>
        /// base.Awake runs first so SceneBase's setup is done before the labels are filled.
        /// </summary>
        protected override void Awake() {

            base.Awake();

            // The create and search fields share the same "Tips" placeholder and "name" prompt
            // text.
            Create_Input.transform.Find("Placeholder").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "Tips");
            Create_Input.transform.Find("TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "name");
            transform.Find("CreateSociety/CreateInfoPanel/CreateInfo").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "createInfo");

            SearchInput.transform.Find("Placeholder").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "Tips");
            SearchInput.transform.Find("TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "name");

            transform.Find("WelfarePanel/TopInfo/TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "WelfareTips");
            transform.Find("WelfarePanel/TopInfo/Contribute").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "currentContri");


            // These paths must match the prefab exactly, because Find returns null for a wrong
            // path and GetComponent on it throws.
            transform.Find("CreateSociety/CreateSocietyBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button","chuangjiangonghui");
            transform.Find("SearchSociety/Btn_Search/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_chazhao");

            transform.Find("SocietyView/Notice/AlterBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_xiugai");

            transform.Find("SocietyInfo/ContributeBtnList/ContributeMoney/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_gongxianjinbi");
            transform.Find("SocietyInfo/ContributeBtnList/ContributeItem/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_gongxianshenshoulingpai");
            transform.Find("SocietyInfo/LeaderButtonList/Btn_ApplySociety/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_ruhuishengqing");
            transform.Find("SocietyInfo/LeaderButtonList/Btn_SocietyLvUp/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_gonghuishengji");
            transform.Find("SocietyInfo/LeaderButtonList/Btn_SocietyList/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_gonghuiliebiao");
            transform.Find("SocietyInfo/LeaderButtonList/Btn_ExitSociety/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_tuichugonghui");

            // The fight button caption on the boss floor panel is set here, not in
            // SocietySenceView.
            transform.Find("SocietySence/Mask/MoveGo/BattleBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_tiaozhanmijing");

            transform.Find("SocietyManor/CurrentTeamView/StartBattleBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_kszd");
            transform.Find("SocietyManor/CurrentTeamView/ExitTeamButton/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-tuichuduiwu");


            // Captions for the buttons shown when the player has no society.
            transform.Find("SocietyBtns/CreateSocietyBtns/Btn_SocietyList/Name").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_gonghuiliebiao");
            transform.Find("SocietyBtns/CreateSocietyBtns/Btn_CreateSociety/Name").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_chuangjiangonghui");
            transform.Find("SocietyBtns/CreateSocietyBtns/Btn_SearchSociety/Name").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_chazhaogonghui");

            // Captions for the buttons shown when the player is in a society.
            transform.Find("SocietyBtns/HasSocietyBtns/Btn_Info/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_chazhaogonghui");
            transform.Find("SocietyBtns/HasSocietyBtns/Btn_Manage/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_guanli");
            transform.Find("SocietyBtns/HasSocietyBtns/Btn_Dup/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "fuben");
            transform.Find("SocietyBtns/HasSocietyBtns/Btn_Welfare/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "shangdian");
            transform.Find("SocietyBtns/HasSocietyBtns/Btn_Manor/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_lingdi");
        }
    }
}
