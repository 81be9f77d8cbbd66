/*
 * Hosts the adventure screen: a select bar of mode buttons and one child panel per mode. Show
 * activates the child whose index matches the mode's position in the controller's AdventureTypes,
 * so the order of GO_Children must follow that array. It then calls UpdateView, which refreshes
 * the few panels that need it. Each enable greys the bar buttons of modes the player's level has
 * not unlocked yet.
 */
using UnityEngine;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.View.Adventure.SenceCopy;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/AdventureView")]
	public class AdventureView : SceneBase {

		public GameObject Gridbtn;

		public SelectBar SBar;

		public GameObject[] GO_Children;

		public WorldBossView WorldBossView;

		public SingleBossView SingleBossView;

		public TowerView TowerView;

		public EndlessView EndlessView;
		
		public SenceCopyView SenceCopyView;
		
		public QuestionsView QuestionsView;
		
		public AbattoirView AbattoirView;
		
		public VipSenceView VipSenceView;

		private ModuleEnum _type;

		public void Show(ModuleEnum type)
		{
			_type = type;
			// If the mode is third in AdventureTypes, only GO_Children[2] becomes active. A mode
			// missing from the array gives index -1, which hides every child.
			int index = System.Array.IndexOf((Controller as AdventureController).AdventureTypes, _type);
			for(int i = 0; i < GO_Children.Length; i++)
			{
				GO_Children[i].SetActive(index == i);
			}
			UpdateView();
		}

		protected override void OnEnable ()
		{
			base.OnEnable ();

			// Buttons are matched by GameObject name. A name without a case, such as VipSence,
			// gets no unlock lookup and keeps its current look.
			int childcount = SBar.transform.childCount;
			for (int i = 0; i < childcount; i++) {
				GameObject Btn_go = SBar.transform.GetChild(i).gameObject;
				UnlockSystemVO unlock = null;
				switch (Btn_go.name) {
					case "Questions":
					unlock = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Questions);
					break;
					case "Tower":
					unlock = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Tower);
					break;
					case "WorldBoss":
					unlock = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.WorldBoss);
					break;
					case "Endless":
					unlock = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Endless);
					break;
					case "SenceCopy":
					unlock = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.SenceCopy);
					break;
					case "Abattoir":
					unlock = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Abattoir);
					break;
					case "SingleBoss":
					unlock = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.SingleBoss);
					break;
					default:
						break;
				}

				// With no unlock record the button's material is left unchanged.
				if (unlock == null) {
					continue;
				}
				// A button is greyed when the level is below unlock_lv, so reaching the level
				// exactly ungreys it: with unlock_lv 20, level 19 is grey and level 20 is normal.
				// The check reruns on every enable, so a level up shows the next time the screen
				// opens.
				if (Singleton<UserModel>.Instance.Level < unlock.unlock_lv) {
					SetGrey(true,Btn_go);
				} else {
					SetGrey(false,Btn_go);
				}
			}
		}

		private void SetGrey(bool isgrey,GameObject BtnGO)
		{
			if(isgrey)
			{
				// The grey material is loaded from Resources on each call. Setting the material
				// back to null returns the Image to its default material.
				BtnGO.transform.Find("Image").GetComponent<UnityEngine.UI.Image>().material = Resources.Load<Material>("Materials/Grey Material");
			}else
			{
				BtnGO.transform.Find("Image").GetComponent<UnityEngine.UI.Image>().material = null;
			}
		}

		public void UpdateView()
		{
			switch(_type)
			{
			case ModuleEnum.WorldBoss:
				WorldBossView.UpdateView();
				break;
			case ModuleEnum.Questions:
				QuestionsView.UpdateView();
				break;
			case ModuleEnum.SingleBoss:
				// Tower, Endless, SenceCopy, Abattoir and VipSence have no case: the controller
				// fills their panels before the view is shown, so nothing is refreshed for them
				// here.
				SingleBossView.UpdateView();
				break;
			}
			
		}

		protected override void Awake ()
		{
			// The base Awake runs first. Then each select bar button's label is filled from the
			// Adventure language table, found by the button's GameObject name.
			base.Awake ();

			SBar.transform.Find("Questions/Text").GetComponent<UnityEngine.UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure","Question");
			SBar.transform.Find("Tower/Text").GetComponent<UnityEngine.UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure","Tower");
			SBar.transform.Find("WorldBoss/Text").GetComponent<UnityEngine.UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure","WorldBoss");
			SBar.transform.Find("Endless/Text").GetComponent<UnityEngine.UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure","Endless");
			SBar.transform.Find("SenceCopy/Text").GetComponent<UnityEngine.UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure","SenceCopy");
			SBar.transform.Find("Abattoir/Text").GetComponent<UnityEngine.UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure","Abattoir");
			SBar.transform.Find("VipSence/Text").GetComponent<UnityEngine.UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure","VipSence");
			SBar.transform.Find("SingleBoss/Text").GetComponent<UnityEngine.UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure","SingleBoss");
		}
	}
}
