/*
 * Shows one world-map stage entry and decides what a click on it does. Refresh fills the title and
 * a status line, or hides the entry when given null. The status comes from comparing the stage's
 * sid with WorldMapController.Instance.StatgId: equal means fighting now and shows the fire
 * marker, larger means not owned, and smaller means owned. A click opens the fight dialog only
 * when the player's level and the stage order both allow it.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.CombatUI;

namespace Galletor.Hunter.View.Society
{
	public class WorldMapItem : MonoBehaviour {
		public const int ITEM_MAX = 10;
		[SerializeField]
		private SenceVO mSenceVO;

		[SerializeField]
		private Text mTitleText = null;
		[SerializeField]
		private Text mContentText = null;
		[SerializeField]
		private Button mButton = null;
		[SerializeField]
		private GameObject mFire = null;
		
		
		// Use this for initialization
		void Awake () {
			mButton.onClick.AddListener(ClickBtn);
		}
		public void Refresh(SenceVO vo)
		{
			mSenceVO = vo;
			if(vo == null)
			{
				this.gameObject.SetActive(false);
				return;
			}
			this.gameObject.SetActive(true);
			mTitleText.text = mSenceVO.name;
			// With StatgId 5, sid 5 shows "onfighting", sid 7 shows "unOwn" and sid 3 shows "own".
			if(mSenceVO.sid == WorldMapController.Instance.StatgId)
			{
				mFire.SetActive(true);
				mContentText.text = Singleton<LanguageSystem>.Instance.getText("IsExamine", "onfighting");
			}
			else
			{
				mFire.SetActive(false);
				mContentText.text = mSenceVO.sid > WorldMapController.Instance.StatgId ? Singleton<LanguageSystem>.Instance.getText("IsExamine", "unOwn") : Singleton<LanguageSystem>.Instance.getText("IsExamine", "own");
			}
		}
		private void ClickBtn()
		{
			// The level check comes first, so a stage that fails both checks shows the level
			// message.
			if(mSenceVO.level_in > Singleton<UserModel>.Instance.Level)
			{
				TopMsgController.Instance.showMsg(Singleton<LanguageSystem>.Instance.getText("IsExamine", "level_unable"), new Vector3(0,0,0));
				return;
			}
			else if(mSenceVO.sid > WorldMapController.Instance.StatgId)
			{
				// The tip names the stage at StatgId, so the player is pointed at the stage to
				// play next.
				SenceVO sence = Singleton<StaticHttpData>.Instance.GetSence(WorldMapController.Instance.StatgId);
				TopMsgController.Instance.showMsg(string.Format(Singleton<LanguageSystem>.Instance.getText("IsExamine", "chooseTips"), sence.name));
				return;
			}
			Framework.Dialog.DialogSystem.Instance.ShowWorldMapFightDialogDlg(mSenceVO);
			
		}
	}
}
