/*
 * Drives a society's info panel: progress toward the next level, gold and token donations, and
 * buttons for applications, level-up, ranking and quitting. InitPostView is the entry point: it
 * stores the SocietyVO, looks up the level's requirements through StaticHttpData, and redraws the
 * bars, text, selectors and buttons. choose_gold and choose_item are indexes into the parallel
 * contriGold and contriItem arrays, shared by the selector grids and the donate handlers.
 * Donations post to the server and, on success, update the local Info counters and redraw. The
 * apply-management button fetches applicants and hands them to a dialog, with recruitMember,
 * AgreeMember and RejectMember as its callbacks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter.View.Society{
    public class SocietyInfoView:MonoBehaviour
    {
		public Slider ContributionBar;
		public Slider GoldContributionBar;
		public Text AllContributionText;
		public Text GoldContributionText; 
		public Text LvUpDscText;
		//set选择捐献金钱
		public Button Btn_ChooseGoldContri;
		public GameObject Grid_ChooseGoldContri;
		//set选择捐献物品
		public Button Btn_ChooseItemContri;
		public GameObject Grid_ChooseItemContri;
		//捐献物品
		public Button Btn_GoldContribute;
		public Button Btn_ItemContribute;
		//帮派申请管理
		public Button Btn_ApplySociety;
		//帮派升级
		public Button Btn_SocietyLvUp;
		//帮派排行榜
		public Button Btn_SocietyList;
		//退出帮派
		public Button Btn_ExitSociety;
		//单个贡献以及总贡献
		public Text SingleAllContri;
		public Text SingleNowContri;
		private SocietyVO Info;
		/// <summary>
		/// Requirement row for the society's current level, read by both progress bars and by the
		/// level-up text.
		/// </summary>
		private GulidVO lvUpInfo;

		/// <summary>
		/// Gold amounts on offer; labels show them in units of 10000, so 200000 reads "20w" and
		/// 10000000 reads "1000w".
		/// </summary>
		int[] contriGold = new int[]{200000,1000000,5000000,10000000};
		/// <summary>
		/// Index i here pairs with the grid child named i in Grid_ChooseItemContri, just as
		/// contriGold pairs with Grid_ChooseGoldContri.
		/// </summary>
		int[] contriItem = new int[]{ItemIdEnum.SocietyToken1,ItemIdEnum.SocietyToken2,ItemIdEnum.SocietyToken3,ItemIdEnum.SocietyToken4};
		/// <summary>
		/// Both choices start at 0, the first entry of each array, and are not reset by
		/// InitPostView.
		/// </summary>
		private int choose_gold;
		private int choose_item;
		
		public void InitPostView(SocietyVO info){
			Info = info;
			lvUpInfo = StaticHttpData.Instance.getGulidBySid(Info.level);
			SetContributeBar();
			SetGoldContributeBar();
			// The level text carries literal backslash-n sequences, which are turned into real
			// line breaks.
			LvUpDscText.text = lvUpInfo.desc.Replace("\\n","\n");
			SetContributeNum();
			SetContriGoldMain();
			SetContriItemMain();
			SetButton();
			BindButton();
			SocietyController.Instance.View.OnRefreshOfSeverData();

		}

		//捐献金条
		void SetContributeBar(){
			// Casting the numerator to float keeps the division fractional, so 150 of 400 gives
			// 0.375; a surplus such as 450 of 400 is capped at a full bar.
			float val = (float)Info.contribution/lvUpInfo.contribution;
			if (val >1)
			{
				val =1;
			}
			ContributionBar.value = val;
			
			this.AllContributionText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyInfoView", "AllContributionText",Info.contribution,lvUpInfo.contribution);
		}
		void SetGoldContributeBar(){
			float val = (float)(Info.contribution_gold/lvUpInfo.gold);
			if (val >1)
			{
				val =1;
			}
			GoldContributionBar.value = val;
			
			// Reuses the AllContributionText template, filled with gold figures.
			GoldContributionText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyInfoView", "AllContributionText",Info.contribution_gold,lvUpInfo.gold);
		}
		//显示金币捐献
		void SetContriGoldMain(){
			int gold = contriGold[choose_gold];
			Btn_ChooseGoldContri.transform.Find("Num").GetComponent<Text>().text = string.Format("{0}w",gold/10000);
		}
		void ClickContriGold(){
			// Works as a dropdown: a second click on the button closes the grid.
			if(Grid_ChooseGoldContri.gameObject.activeInHierarchy){
				Grid_ChooseGoldContri.gameObject.SetActive(false);
			} else {
				Grid_ChooseGoldContri.gameObject.SetActive(true);
				// Children must be named "0", "1" and so on to match the array indexes, because
				// these lookups and ChooseContriGoldClick both rely on the name; all of them are
				// shown first so a previously hidden choice comes back.
				for(int i=0;i<Grid_ChooseGoldContri.transform.childCount;i++){
					Grid_ChooseGoldContri.transform.Find(i+"").gameObject.SetActive(true);
					Grid_ChooseGoldContri.transform.Find(i+"/Num").GetComponent<Text>().text = string.Format("{0}w",contriGold[i]/10000);
					EventTriggerListener.Get(Grid_ChooseGoldContri.transform.Find(i+"").gameObject).onClick = ChooseContriGoldClick;
				}
				// Hides the current choice so the list offers only the other amounts.
				Grid_ChooseGoldContri.transform.Find(choose_gold+"").gameObject.SetActive(false);
			}
		}
		void ChooseContriGoldClick(GameObject o){
			// The clicked child's name is its index in contriGold.
			choose_gold = int.Parse(o.name);
			Grid_ChooseGoldContri.gameObject.SetActive(false);
			SetContriGoldMain();
		}
		void SetContriItemMain(){
			int id = contriItem[choose_item];
			ItemVO vo = StaticHttpData.Instance.GetItem(id);
			long num = PackageModel.Instance.GetItemNumById(id);
			// The count is green when the player holds at least one token and white at zero.
			string str = vo.name+ string.Format(" <color={0}>×{1}</color>",num >0?"#57F10B":"#FFFFFF",num);
			Btn_ChooseItemContri.transform.Find("Num").GetComponent<Text>().text =str;
		}
		void ClickContriItem(){
			if(Grid_ChooseItemContri.gameObject.activeInHierarchy){
				Grid_ChooseItemContri.gameObject.SetActive(false);
			} else {
				Grid_ChooseItemContri.gameObject.SetActive(true);
				for(int i=0;i<Grid_ChooseItemContri.transform.childCount;i++){
					Grid_ChooseItemContri.transform.Find(i+"").gameObject.SetActive(true);
					int id = contriItem[i];
					ItemVO vo = StaticHttpData.Instance.GetItem(id);
					long num = PackageModel.Instance.GetItemNumById(id);
					string str = vo.name+ string.Format(" <color={0}>×{1}</color>",num >0?"#57F10B":"#FFFFFF",num);

					Grid_ChooseItemContri.transform.Find(i+"/Num").GetComponent<Text>().text = str ;
					EventTriggerListener.Get(Grid_ChooseItemContri.transform.Find(i+"").gameObject).onClick = ChooseContriItemClick;
				}
				Grid_ChooseItemContri.transform.Find(choose_item+"").gameObject.SetActive(false);
			}
		}
		//选择物品捐献
		void ChooseContriItemClick(GameObject o){
			choose_item = int.Parse(o.name);
			Grid_ChooseItemContri.gameObject.SetActive(false);
			SetContriItemMain();
		}
		void ContributeGold(){
			// One contribution point per 200000 gold, so the four options give 1, 5, 25 and 50
			// points. The server receives points, while the local gold total grows by the full
			// amount.
			int contriNum = contriGold[choose_gold]/200000;
			WWWForm wf = new WWWForm();
			wf.AddField("contribution",contriNum);
			wf.AddField("type",1);
			HTTP.JsonAct("?act=Sociaty.contribute",wf,(ret)=>{
				Info.contribution_gold +=  contriGold[choose_gold];
				Info.contribution += contriNum;
				SetContributeBar();
				SetGoldContributeBar();
				SetContributeNum();
			});
		}
		//捐献物品
		void ContributeItem(){
			// Checked before any request, so no call is made for a token the player does not hold.
			if(PackageModel.Instance.GetItemNumById(contriItem[choose_item]) <1){
				DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("SocietyInfoView","not_enough"));
				return;
			}
			WWWForm wf = new WWWForm();
			// Type 1 is the gold path with a point count; type 2 is the item path with one token
			// of itemId.
			wf.AddField("contribution",1);
			wf.AddField("type",2);
			wf.AddField("itemId",contriItem[choose_item]);
			HTTP.JsonAct("?act=Sociaty.contribute",wf,(ret)=>{
				Info.contribution++;
				// Each token id has its own donated counter on Info, kept alongside the total.
				switch(contriItem[choose_item]){
				case ItemIdEnum.SocietyToken1:
					Info.num_39001++;
					break;
				case ItemIdEnum.SocietyToken2:
					Info.num_39002++;
					break;
				case ItemIdEnum.SocietyToken3:
					Info.num_39003++;
					break;
				case ItemIdEnum.SocietyToken4:
					Info.num_39004++;
					break;
				}
				// The package change in the response is applied so the count shown by
				// SetContriItemMain reflects the spent token; the gold bar is not redrawn because
				// an item donation leaves gold unchanged.
				PackageChangeVO change = ret.data["packageChange"].GetType<PackageChangeVO>();
				PackageModel.Instance.ModifyPackage(change);
				SetContributeBar();
				SetContriItemMain();
				SetContributeNum();
			});
		}
		void BindButton(){
			// Listeners are cleared first so repeated InitPostView calls leave one handler per
			// button.
			Btn_ChooseGoldContri.onClick.RemoveAllListeners();
			Btn_ChooseGoldContri.onClick.AddListener(ClickContriGold);
			Btn_ChooseItemContri.onClick.RemoveAllListeners();
			Btn_ChooseItemContri.onClick.AddListener(ClickContriItem);
			Btn_GoldContribute.onClick.RemoveAllListeners();
			Btn_GoldContribute.onClick.AddListener(ContributeGold);
			Btn_ItemContribute.onClick.RemoveAllListeners();
			Btn_ItemContribute.onClick.AddListener(ContributeItem);
			Btn_ApplySociety.onClick.RemoveAllListeners();
			Btn_ApplySociety.onClick.AddListener(ManageBtn);
			Btn_SocietyLvUp.onClick.RemoveAllListeners();
			Btn_SocietyLvUp.onClick.AddListener(()=>{
				DialogSystem.Instance.SocietyLvUpDialog(Info);
			});

			Btn_SocietyList.onClick.RemoveAllListeners();
			Btn_SocietyList.onClick.AddListener(()=>{
				DialogSystem.Instance.ShowSocietyListDlg();
			});
			
			Btn_ExitSociety.onClick.RemoveAllListeners();
			Btn_ExitSociety.onClick.AddListener(ExitBtnClick);
		}
		void SetButton(){
			// Only the leader, the vice leader or a deacon can open the application list; anyone
			// else gets a disabled button with a greyed image and label.
			long uid = int.Parse(UserModel.Instance.Uid) ;
			if(Info.leader != uid && Info.vice_leader != uid && !Info.deacon.Contains(uid)){
				Btn_ApplySociety.interactable = false;
				Material mat = Resources.Load<Material>("Materials/Grey Material");
				Btn_ApplySociety.GetComponent<Image>().material = mat;
				Btn_ApplySociety.transform.Find("Image").GetComponent<MyText>().material = mat;
			}
		}
		void SetContributeNum(){
			SingleNowContri.text = UserModel.Instance.contribution+"";
			SingleAllContri.text = UserModel.Instance.allContribute+"";
		}
		void ManageBtn(){
			HTTP.JsonAct("?act=Sociaty.getApplyList",null,(ret)=>{
				UserVO[] arr = ret.data["applyInfos"].GetType<UserVO[]>();
				// needApply equal to 1 is passed as the open flag; the three methods below become
				// the dialog's recruit, agree and reject callbacks.
				DialogSystem.Instance.ShowSocietyApplyList(arr,Info.needApply==1,recruitMember,AgreeMember,RejectMember);
			});
		}

		public void SetApplyOpen(int apply)
		{
			// Keeps Info in step, so the next ManageBtn opens the dialog with the current setting.
			Info.needApply = apply;
		}

		//招募
		public void recruitMember(){
			string content = Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyInfoView","recruit",Info.level,Info.name);
			// The default recruit text uses the society's level and name; an empty input falls
			// back to it, and the message goes through MsgJsonData.GetJsonString before posting.
			DialogSystem.Instance.ShowInputDialog(content,Singleton<LanguageSystem>.Instance.getText("SmeltResultDialog","zm"),40,(string msg)=>{
				string message =  msg == string.Empty?content:msg;
				message = MsgJsonData.GetJsonString(message);
				WWWForm wf = new WWWForm();
				wf.AddField("message",message);
				HTTP.JsonAct("?act=Sociaty.recruit",wf,(ret)=>{
					DialogSystem.Instance.ShowConfirmDialog( Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyInfoView","start_recruit"));
				});
			});
		}
		//同意加入
		public void AgreeMember(long uid,string name){
			WWWForm wf = new WWWForm();
			// The id is sent as a string field; name is used only in the success message.
			wf.AddField("applyId",uid+"");
			HTTP.JsonAct("?act=Sociaty.agree",wf,(ret)=>{
				DialogSystem.Instance.ShowConfirmDialog( Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyInfoView","player_join",name));
			});
		}
		//拒绝
		public void RejectMember(long uid){
			WWWForm wf = new WWWForm();
			wf.AddField("applyId",uid+"");
			// A successful refusal shows no feedback.
			HTTP.JsonAct("?act=Sociaty.refuse",wf,(ret)=>{
			});
		}

		void ExitBtnClick()
		{
			string message = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView","confrim_quit");
			DialogSystem.Instance.ShowAffirmDialog(message,Singleton<LanguageSystem>.Instance.getText("SocietyInfoView","quit"),()=>
			{
				HTTP.JsonAct("?act=Sociaty.quit",null,(ret)=>
				{
					// SocietyController.Init runs only after the server confirms the quit.
					SocietyController.Instance.Init();
				});
			});
		}
		
		void Awake(){
			// Localised labels are found by path, so these paths must match this panel's
			// hierarchy.
			transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView","SocietyLvTitle");
			transform.Find("MiddlePanel/Top/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView","lvUpinfo");
			transform.Find("SingelContribute/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView","singelContri");
			transform.Find("AllContribute/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView","currentContri");
			transform.Find("ContributeItems/ContributeGold/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView","contribute");
			transform.Find("ContributeItems/ContributeItem/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyInfoView","contribute");
			transform.Find("ContributeItems/ContributeGold/TipsText").GetComponent<Text>().text =Singleton<LanguageSystem>.Instance.getText("SocietyInfoView","goldTips");
			transform.Find("ContributeItems/ContributeItem/TipsText").GetComponent<Text>().text =Singleton<LanguageSystem>.Instance.getText("SocietyInfoView","itemTips");
		}
    }
}
