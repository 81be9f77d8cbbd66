/*
 * Shows a level-up notice that announces either an unlocked system or an unlocked skill. Init and
 * InitSkill each fill the level and unlock texts, hide the other mode's background, load the icon
 * and bind the BackClick area to a matching close handler. Tapping BackClick fades the background
 * and both texts out over half a second, then runs asu or asv. GetPos finds the world-space centre
 * of a HUD bottom button for an id. The two callback helpers run the stored callback before
 * closing or disposing.
 */
using UnityEngine; using System.Collections; using Galletor.Hunter.Controller.CombatUI;
using UnityEngine.UI; using Galletor.Hunter.Framework.Dialog; using Galletor.Hunter.Framework.Event;
using System; using DG.Tweening; using DG.Tweening.Core; using Galletor.Hunter.Framework; using Galletor.Hunter.Framework.Common; using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.Common;
namespace Galletor.Hunter.View.LvUpView {
	[RequirePrefab("GUI/Dialog/LvUpDialog")]
	public partial class LvUpDialog: DialogBase { 
		public Text LevelText;public Text FunctionText;public Image IconImage;public Image SkillImage;
		private UnlockSystemVO _lockSystemVo;private SkillVO _lockSkillVo;private Action _callback;
		public void Init(int level, UnlockSystemVO Function, Action callback) { 
			_lockSystemVo=Function;LevelText.text= Singleton<LanguageSystem>.Instance.getReplaceTxt("dialog","level up",level);
			FunctionText.text= Singleton<LanguageSystem>.Instance.getReplaceTxt("dialog", "unlock system",  _lockSystemVo.system);
			base.transform.Find("SkillBG").gameObject.SetActive(false);IconImage.overrideSprite=ResourcesUtil.LoadSprite("icon/Function/"+Function.id);
			EventTriggerListener.Get(base.transform.Find("BackClick").gameObject).onClick =ClickSysClose;
			// Init also calls CombatUIController's SetUnlockSystemInfo before storing the
			// callback.
			CombatUIController.Instance.SetUnlockSystemInfo();_callback = callback; }
		public void InitSkill(int level, SkillVO skill, Action callback) {_callback = callback;
			base.transform.Find("IconBG").gameObject.SetActive(false); LevelText.text= Singleton<LanguageSystem>.Instance.getReplaceTxt("dialog","level up",level);
			_lockSkillVo=skill;FunctionText.text= Singleton<LanguageSystem>.Instance.getReplaceTxt("dialog", "unlock skill",  _lockSkillVo.GetName);
			SkillImage.overrideSprite=ResourcesUtil.LoadSprite("icon/Skills/"+ _lockSkillVo.GetIcon);
			EventTriggerListener.Get(base.transform.Find("BackClick").gameObject).onClick =ClickSkillClose; }
		protected override void Awake() { 
			// This is set before base.Awake so tapping the mask does not close the dialog, leaving
			// BackClick as the way out.
			isClickMaskClose = false; 
			base.Awake();
		} 
		
		private void ClickSysClose(GameObject o) { 
			// The handler is unbound first so further taps cannot start the fade again.
			EventTriggerListener.Get(base.transform.Find("BackClick").gameObject).onClick =null;
			base.transform.Find("Background").GetComponent<Image>().DOFade(0, 0.5f);LevelText.DOFade(0, 0.5f);
			FunctionText.DOFade(0, 0.5f).OnComplete(asu); }
		private void ClickSkillClose(GameObject o) { 
			EventTriggerListener.Get(base.transform.Find("BackClick").gameObject).onClick =null;
			base.transform.Find("Background").GetComponent<Image>().DOFade(0, 0.5f);LevelText.DOFade(0, 0.5f);
			FunctionText.DOFade(0, 0.5f).OnComplete(asv); }
		/// <summary>
		/// Ids not listed fall back to IndexBtn. GetWorldCorners gives bottom-left, top-left,
		/// top-right, bottom-right, so y is the mid-height of the left edge and x the mid-width of
		/// the top edge. Corners spanning x 100 to 140 and y 20 to 60 give (120, 40), with z taken
		/// from the bottom-left corner.
		/// </summary>
		private Vector3 GetPos(int Sid) { 
			string skillLvUpPos="IndexBtn"; switch (Sid) { 
				case 0: skillLvUpPos="MartialBtn";break;
				case 1: skillLvUpPos="PakageBtn";break;
				case 2: case 6: case 10: skillLvUpPos="AttributBtn";break;
				case 7: case 8: skillLvUpPos="IndexBtn";break;
				case 12: skillLvUpPos="IndexBtn";break;
			}
			GameObject g=GameObject.Find("Canvas/HUDLayer/HUDLayer/Bottom/"+skillLvUpPos); Vector3[] lv=new Vector3[4];
			g.transform.GetComponent<RectTransform>().GetWorldCorners(lv); float y=lv[0].y+(lv[1].y-lv[0].y)/2;float x=lv[1].x+(lv[2].x-lv[1].x)/2;
			Vector3 p=new Vector3(x,y,lv[0].z); return p;
		} public MonoView.CreateViewRequest<LvUpDialog> Create() {MonoView.CreateViewRequest<LvUpDialog> A= MonoView.Create<LvUpDialog>();A.View.Show();return A;}
		/// <summary>
		/// Both run the callback first. The first then closes the dialog, while the second closes
		/// it through DialogSystem and then disposes it.
		/// </summary>
		private void CloseWithCallback() { if (_callback!=null) _callback();close();} private void DisposeWithCallback(){ if (_callback!=null) _callback();DialogSystem.Instance.Close(this);Dispose(); }
	}
}
