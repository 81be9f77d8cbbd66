/*
 * Tracks progress of one quest against a list of monster ids and shows it in a collapsible info
 * panel. SetQuest loads the quest and seeds the counter, RefreshTask advances it on matching
 * monsters, and both end by refreshing the panel text. Awake finds the children and wires the
 * close button to a forced close.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Combat.Huds
{
	using Galletor.Hunter.Combat.Data;
	using Galletor.Hunter.Controller.CombatUI;
	using Galletor.Hunter.Controller.HUD;
	using Galletor.Hunter.Framework.Language;
	using Galletor.Hunter.Model.Systemsetting;
	using Galletor.Hunter.Model.VO.Common;
	using Galletor.Hunter.Util;

	public class TaskLogPanel : MonoBehaviour {

		
		private QuestVO currentQuest;
		private int mQuestNum;
		private int mNextQuest;
		private int mLevel;
		private string[] monsterList;

		public void SetQuest(int QuestId, int nextquest , int QuestNum, int level, string[] list)
		{
			// Both ids zero leaves the previous quest state untouched.
			if (QuestId == 0 && nextquest == 0) { return; }

			currentQuest = StaticHttpData.Instance.GetQuest(QuestId);
			mNextQuest = nextquest;
			if (QuestNum > 0)
			{
				// A positive count has the list length subtracted: QuestNum 10 with three ids
				// starts at 7. Zero or negative is kept as is.
				mQuestNum = QuestNum - list.Length;
			}
			else
			{
				mQuestNum = QuestNum ;
			}
			mLevel = level;
			monsterList = list;
			RefreshPanelText();
		}

		public void RefreshTask(string pid) {
            // The same pid twice in a row counts once; a different pid in between lets it count
            // again.
            if (CurrMonster == pid) return;
            CurrMonster = pid;
			if (monsterList==null||!monsterList.Contains(pid)) { return; }
			
			mQuestNum++;

			RefreshPanelText();
		}

		private void RefreshPanelText()
		{
		}

		public void closeTaskPanel(bool isForce = false)
		{
			if (!InfoPanel.activeInHierarchy) { return; }
			// Only a forced close, as from the close button, clears the saved TaskPanelOpen
			// setting.
			if(isForce) SystemSettingModel.Instance.TaskPanelOpen = false;
			mCloseBtn.gameObject.SetActive(false);
			mOpenBtn.gameObject.SetActive(true);
			InfoPanel.transform.Find("Text - Title").gameObject.SetActive(false);
			mText.gameObject.SetActive(false);
			InfoPanel.GetComponent<Image>().DOFade(0, 0.15f);
			// The panel is deactivated only when the 0.15 s shrink ends, so activeInHierarchy
			// stays true during it.
			InfoPanel.GetComponent<RectTransform>().DOSizeDelta(new Vector2(40, 40), 0.15f).OnComplete(() => { this.InfoPanel.SetActive(false); });
		}

		protected void Awake()
		{
			this.InfoPanel = this.transform.Find("InfoPanel").gameObject;
			this.mText = this.transform.Find("InfoPanel/Text - Log").GetComponent<Text>();
			this.mText.text = string.Empty;

			mCloseBtn = transform.Find("TaskIcon/Close").GetComponent<Button>();
			mCloseBtn.onClick.RemoveAllListeners();
			mCloseBtn.onClick.AddListener(()=> { closeTaskPanel(true); });

			mOpenBtn = transform.Find("TaskIcon/Open").GetComponent<Button>();
			mOpenBtn.onClick.RemoveAllListeners();
			
		}

        private string CurrMonster;

		private GameObject InfoPanel;
		private Text mText;

		private Button mCloseBtn;
		private Button mOpenBtn;
	}
}
