/*
 * Drives the abattoir panel by switching between three sibling panels: the main page with rules
 * and rewards, a paged list of teams, and the member view of the current team. Init picks the
 * member view when the shared AbattoirModel singleton holds team data, and the main page
 * otherwise. The create button requests the team list, and ShowTeams is the callback that draws
 * it. While enabled, the view listens to the model's ChangedEvent and redraws through
 * UpdateMember, which falls back to the main page once the team data is gone. Button handlers
 * forward joins, creation, matching and leaving to the model.
 */
using UnityEngine;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.View.Adventure.SenceCopy;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
namespace Galletor.Hunter.View.Adventure
{
	public class AbattoirView : MonoBehaviour {

		//主页面
		public GameObject MainGO;
		public GameObject AwardItemList;
		public Button Btn_CreateTeam;
		public Text NotOpenText;

		//多队伍
		public GameObject TeamListGrid;
		public GameObject AbattoirTeamGO;
		public Button AbattoirCreateBtn;
		public Button FastAddTeamBtn;
		public Text PageText;
		public Button PageLeftBtn;
		public Button PageRightBtn;
		public Text ScoreText;
		/// <summary>
		/// One-based page of the team list. ShowTeams resets it to 1, and the arrow handlers move
		/// it by one before redrawing.
		/// </summary>
		int currentPage;

		//单队伍
		public GameObject AddMemberGO;
		public GameObject MemberGrid;
		public Button Btn_ScoreRank;
		public Button Btn_StartBattle;
		public Button Btn_ExitTeam;

		/// <summary>
		/// Every read goes through this shared singleton; the view keeps no copy of team data of
		/// its own.
		/// </summary>
		AbattoirModel _model = Singleton<AbattoirModel>.Instance;

		void Awake()
		{
			Transform trans = transform;
			trans.Find("Content/Main/Btn_SignUp/Text").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button","zi-chuangjianduiwu");
			trans.Find("Content/AddMember/Btn_ScoreRank/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button","zi_jifengpaiming");
			trans.Find("Content/AddMember/BtnList/Btn_StartBattle/Text").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button","zi_kaishipipei");
			trans.Find("Content/AddMember/BtnList/Btn_ExitTeam/Text").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button","zi-tuichuduiwu");
			
			trans.Find("Content/Team/Btn_FastAddTeam/Text").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button","kuaisucanjia");
			trans.Find("Content/Team/Btn_CreateTeam/Text").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button","zi-chuangjianduiwu");
			trans.Find("Content/AddMember/MemberGrid/MemberDetail1/HasMember/KickBtn/Image").GetComponent<MyText>().text  = Singleton<LanguageSystem>.Instance.getText("button","tichu");
			trans.Find("Content/AddMember/MemberGrid/MemberDetail2/HasMember/KickBtn/Image").GetComponent<MyText>().text  = Singleton<LanguageSystem>.Instance.getText("button","tichu");
			trans.Find("Content/AddMember/MemberGrid/MemberDetail3/HasMember/KickBtn/Image").GetComponent<MyText>().text  = Singleton<LanguageSystem>.Instance.getText("button","tichu");
			
			trans.Find("Content/AddMember/MemberGrid/MemberDetail1/AddMember/Btn_InviteFriend/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button","zi_yaoqinghaoyou");
			trans.Find("Content/AddMember/MemberGrid/MemberDetail2/AddMember/Btn_InviteFriend/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button","zi_yaoqinghaoyou");
			trans.Find("Content/AddMember/MemberGrid/MemberDetail3/AddMember/Btn_InviteFriend/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button","zi_yaoqinghaoyou");
			trans.Find("Content/AddMember/MemberGrid/MemberDetail1/AddMember/Btn_InviteSociety/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button","zi_gonghuihaozhao");
			trans.Find("Content/AddMember/MemberGrid/MemberDetail2/AddMember/Btn_InviteSociety/Image").GetComponent<MyText>().text  = Singleton<LanguageSystem>.Instance.getText("button","zi_gonghuihaozhao");
			trans.Find("Content/AddMember/MemberGrid/MemberDetail3/AddMember/Btn_InviteSociety/Image").GetComponent<MyText>().text  = Singleton<LanguageSystem>.Instance.getText("button","zi_gonghuihaozhao");

			trans.Find("Content/Main/Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir","title");
			trans.Find("Content/Main/MiddlePanel/Top/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir","ruleTitle");
			trans.Find("Content/Main/MiddlePanel/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir","rule");
			trans.Find("Content/Main/NotOpen").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir","notOpen");

			trans.Find("Content/Team/Title/Txt_Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir","title");
			trans.Find("Content/AddMember/Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir","title");

			// The three member slots of MemberGrid get the same empty-slot text. UpdateMember also
			// relies on these three children existing.
			for (int i=0;i<3;i++)
			{
				MemberGrid.transform.GetChild(i).Find("AddMember/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir","no member");
			}
		}
		public void Init()
		{
			// A non-null AbattoirVO means the model holds team data, so the member view is shown
			// instead of the main page.
			if(_model.AbattoirVO!=null)
			{
				UpdateMember();
			}
			else
			{
				SetAbattoirMain();
			}
		}
		private void SetAbattoirMain()
		{
			MainGO.SetActive(true);
			AddMemberGO.SetActive(false);
			AbattoirTeamGO.SetActive(false);
			SetItem();
			// When the mode is closed, the create button is hidden and the not-open notice is
			// shown in its place.
			if(_model.IsOpen)
			{
				Btn_CreateTeam.gameObject.SetActive(true);
				NotOpenText.gameObject.SetActive(false);
				// Listeners are cleared before adding, so repeated visits to the main page leave
				// one handler. Clicking fetches the team list and opens ShowTeams when it arrives.
				Btn_CreateTeam.onClick.RemoveAllListeners();
				Btn_CreateTeam.onClick.AddListener(()=>{
						_model.RequestTeamList(ShowTeams);
				});
			}
			else
			{
				Btn_CreateTeam.gameObject.SetActive(false);
				NotOpenText.gameObject.SetActive(true);
			}
		}
		private void SetItem()
		{
			// Old icons are destroyed first so a refresh does not duplicate the reward row. A null
			// award list leaves the row empty.
			DisplayUtils.DestoryAllChildren(AwardItemList.transform);
			string[] item = _model.AwardItem;
			if(item==null)
			{
				return;
			}
			for (int i = 0; i < item.Length;i++)
			{
				// Each entry is item id, count and an optional level joined by underscores. For
				// example "1001_5_2" gives itemId 1001, num 5 and level 2, while "1001_5" leaves
				// level unset. Empty pieces are dropped, so doubled underscores do not shift the
				// fields.
				string[] Iteminfo = item[i].Split(new string[]{"_"},System.StringSplitOptions.RemoveEmptyEntries);
				PackageInfoVO packageInfo = new PackageInfoVO();
				packageInfo.itemId = int.Parse(Iteminfo[0]);
				packageInfo.num = int.Parse(Iteminfo[1]);
				if(Iteminfo.Length>2)
				{
				packageInfo.level = int.Parse(Iteminfo[2]);
				}

				GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", AwardItemList.transform);
				// Tapping an icon opens the item tip with no action button.
				System.Action<PackageInfoVO, object> cb =  (PackageInfoVO item1, object extra) =>
				{
					DialogSystem.Instance.ShowItemTipsDialog(item1, null, PropsController.PropsButton.NullBtn, null);
				};
				ItemIconView itemIconView = go.GetComponent<ItemIconView>();
				itemIconView.Init(packageInfo,cb);
			}
		}
		public void ShowTeams()
		{
			MainGO.SetActive(false);
			AddMemberGO.SetActive(false);
			AbattoirTeamGO.SetActive(true);
			// Always starts on page one, whatever page was shown last time.
			currentPage=1;
			CreateTeamList();
			ScoreText.text = Singleton<LanguageSystem>.Instance.getText("Adventure","AbattoirScore") +_model.currentScore;

			// Each listener is cleared before being added, so calling ShowTeams again leaves
			// exactly one handler per button.
			AbattoirCreateBtn.onClick.RemoveAllListeners();
			AbattoirCreateBtn.onClick.AddListener(CreateTeamClick);
			FastAddTeamBtn.onClick.RemoveAllListeners();
			FastAddTeamBtn.onClick.AddListener(_model.FastAddTeam);
			PageLeftBtn.onClick.RemoveAllListeners();
			PageLeftBtn.onClick.AddListener(LeftBtnClick);
			PageRightBtn.onClick.RemoveAllListeners();
			PageRightBtn.onClick.AddListener(RightBtnClick);
		}

		private void CreateTeamList()
		{
			
			// The left arrow is hidden on the first page, so the UI cannot take currentPage below
			// 1.
			if(currentPage == 1)
			{
				PageLeftBtn.gameObject.SetActive(false);
			}else
			{
				PageLeftBtn.gameObject.SetActive(true);
			}
			
			// Ceiling of the team count over a page size of 10: 25 teams give 25 / 10 + 1 = 3
			// pages, and 20 teams give 2. With no teams pageCount is 0, so the right arrow stays
			// hidden.
			int pageCount = _model.AbattoirTeams.Length % 10 == 0 ? _model.AbattoirTeams.Length / 10 : _model.AbattoirTeams.Length / 10 + 1;

			if(currentPage<pageCount)
			{
				PageRightBtn.gameObject.SetActive(true);
			}else
			{
				PageRightBtn.gameObject.SetActive(false);
			}
			
			
			
			DisplayUtils.DestoryAllChildren(TeamListGrid.transform);
			// Covers indices (page-1)*10 to page*10-1; for example, page 2 shows teams 10 to 19.
			// The break stops early on a short last page.
			for (int i = (currentPage-1)*10; i < currentPage*10; i++)
			{
				if(i>=_model.AbattoirTeams.Length)
				{
					break;
				}
				GameObject go = DisplayUtils.CreateUiToParent ("GUI/Adventure/SenceCopy/SenceCopyTeamItem", TeamListGrid.transform);
				SenceCopy.SenceCopyTeamItem sctmView = go.GetComponent<SenceCopy.SenceCopyTeamItem>();
				sctmView.SetData(_model.AbattoirTeams[i]);
				// The click component is added to each fresh item. Items from the previous page
				// were destroyed above, so handlers do not pile up.
				ButtonExt but = sctmView.gameObject.AddComponent<ButtonExt>();
				but.onClickExt += OnSenceTeamItemClick;
			}
			PageText.text = currentPage.ToString();
		}

		/// <summary>
		/// 向左翻页
		/// </summary>
		private void LeftBtnClick()
		{
			currentPage--;
			CreateTeamList();
		}
		
		/// <summary>
		/// 向右翻页
		/// </summary>
		private void RightBtnClick()
		{
			currentPage++;
			CreateTeamList();
		}

		private void OnSenceTeamItemClick(GameObject go)
		{
			SenceCopyTeamItem sctmv = go.GetComponent<SenceCopyTeamItem>();
			SenceCopyTeamVO scv = sctmv.SenceCopyTeamVO;
			// An item without team data ignores the click.
			if(scv == null)
			{
				return;
			}
			// Locked teams ask for a numeric password first and join only once it is entered. Open
			// teams join with an empty password.
			if(scv.isLock)
			{
				DialogSystem.Instance.ShowInputDialog(Singleton<LanguageSystem>.Instance.getText("AbattoirView","qsrmm"),Singleton<LanguageSystem>.Instance.getText("AbattoirView","zdmm"),DialogSystem.InputDialog.InputType.NUM,pswd => {
					_model.AddTeam(scv.teamId,pswd);
				});
			}else
			{
				_model.AddTeam(scv.teamId,string.Empty);
			}
		}

		private void CreateTeamClick()
		{
			AbattoirCreateTeamDlg dlg = AbattoirCreateTeamDlg.Create();
			dlg.Btn_Create.onClick.AddListener(()=>{
					// The fields are read on click, not when the dialog opens. A blank power field
					// means 0, and int.Parse throws on any other non-numeric text.
					string pwr = dlg.Input_Power.text.Trim();
					int pwrInt =string.IsNullOrEmpty(pwr) ? 0 : int.Parse(pwr);
					string pswd = dlg.Input_Pswd.text.Trim();
					if(string.IsNullOrEmpty(pswd))
					{
						pswd = string.Empty;
					}
					_model.CreateTeam(pwrInt,pswd);
					// The dialog closes right after the request is handed to the model, without
					// waiting for its result.
					dlg.close();
			});
			DialogSystem.Instance.Show(dlg);
		}
				
		public void UpdateMember()
		{
			// This also runs from ChangedEvent, so once the model's team data is cleared the view
			// returns to the main page.
			if(_model.AbattoirVO==null)
			{
				SetAbattoirMain();
				return;
			}
			MainGO.SetActive(false);
			AbattoirTeamGO.SetActive(false);
			AddMemberGO.SetActive(true);
			// Slots are filled in member order, then the rest up to 3 get null so they show the
			// empty state. With 2 members, slots 0 and 1 get members and slot 2 gets null. The
			// grid is expected to hold three slots and the list at most three members.
			for (int i = 0; i < _model.AbattoirVO.memberList.Length; i++)
			{
				AbattoirMemberVO item = _model.AbattoirVO.memberList[i];
				MemberGrid.transform.GetChild(i).GetComponent<AbattoirMemberView>().Init(item,_model.GetLeaderId());
			}
			for (int i=_model.AbattoirVO.memberList.Length;i<3;i++)
			{
				// Empty slots still receive the leader id, like filled ones.
				MemberGrid.transform.GetChild(i).GetComponent<AbattoirMemberView>().Init(null, _model.GetLeaderId());
			}
			SetButton();
		}

		private void GetRank()
		{
			DialogSystem.Instance.ShowAbattoirRankDlg(_model.GetCurrentUserInfo());
		}

		private void SetButton()
		{
			// The leader id is compared as text with the user's Uid. Only the leader gets the
			// start-match button, while every member gets the exit and ranking buttons.
			if(_model.GetLeaderId().ToString() == Singleton<UserModel>.Instance.Uid)
			{
				Btn_StartBattle.gameObject.SetActive(true);
				Btn_StartBattle.onClick.RemoveAllListeners();
				Btn_StartBattle.onClick.AddListener(()=>{
					_model.StartMatch();
				});
			}
			else
			{
				Btn_StartBattle.gameObject.SetActive(false);
			}
			Btn_ExitTeam.onClick.RemoveAllListeners();
            Btn_ExitTeam.onClick.AddListener(_model.ExitTeam);
			Btn_ScoreRank.onClick.RemoveAllListeners();
			Btn_ScoreRank.onClick.AddListener(GetRank);
		}

		void OnEnable()
		{
			// The view subscribes only while enabled, so model changes redraw it only when
			// visible. OnDisable removes the handler, so the singleton's event no longer holds
			// this view.
			_model.ChangedEvent += UpdateMember;
		}

		void OnDisable()
		{
			_model.ChangedEvent -= UpdateMember;
		}
	}
}
