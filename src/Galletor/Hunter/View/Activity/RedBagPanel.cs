/*
 * Shows a daily diamond-saving red bag activity. Init requests the activity state. While lastTime
 * seconds remain, it lists each day's saved diamonds with their total; otherwise it shows the end
 * panel, whose claim button depends on status. RefreshTime and registerAlarm form a countdown
 * loop: each alarm calls RefreshTime, which lowers _remainTime and schedules the next alarm, with
 * at most one alarm registered at a time. OnDisable unregisters the pending alarm.
 */
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Util;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Activity
{
	public class RedBagPanel : MonoBehaviour
	{
		public GameObject notEndGO;
		public GameObject EndGO;
		public GameObject TopGrid;
		public GameObject BottonGrid;
		public ImgStrView AllDiamondView;
		public Text TitleText;
		public Text RuleText;
		public ImgStrView AllDiamondView2;
		public Button GetDiamondBtn;

		private Alarm _lastAlarm;
		/// <summary>
		/// Seconds left in the activity, counted down locally by RefreshTime rather than fetched
		/// again.
		/// </summary>
		private int _remainTime;

		public void Init()
		{
			HTTP.JsonAct("?act=User.showRedbagActivity", null, delegate(GameResponse ret)
			{
				int[] diamonds = ret.data["diamonds"].GetType<int[]>();
				_remainTime = (int)ret.data["lastTime"];
				// RefreshTime runs before the branch, so the rule text is set in both the running
				// and the ended state.
				RefreshTime();
				if (_remainTime > 0)
				{
					SetRedBagGO(diamonds);
				}
				else
				{
					int day = (int)ret.data["status"];
					SetEndPanel(diamonds, day);
				}
				ActivityController.Instance.View.OnRefreshOfSeverData();
			});
		}

		private void SetRedBagGO(int[] diamonds)
		{
			notEndGO.SetActive(true);
			EndGO.SetActive(false);
			DisplayUtils.DestoryAllChildren(TopGrid.transform);
			DisplayUtils.DestoryAllChildren(BottonGrid.transform);
			int allNum = 0;
			for (int i = 0; i < diamonds.Length; i++)
			{
				// The first four days go to TopGrid and the rest to BottonGrid; day labels are
				// numbered from 1.
				GameObject dayGO = DisplayUtils.CreateUiToParent("GUI/Activity/RedBagDetail", i < 4 ? TopGrid.transform : BottonGrid.transform);
				dayGO.transform.Find("Day").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("activity", "sevenData", (i + 1).ToString()) + LanguageSystem.Instance.getText("activity", "hasSave");
				dayGO.transform.Find("DiamondNum").GetComponent<Text>().text = diamonds[i] + LanguageSystem.Instance.getText("common", "diamond");
				allNum += diamonds[i];
			}
			AllDiamondView.SetValue(allNum, false, ImgStrView.PivotType.Left);
		}

		private void RefreshTime()
		{
			System.TimeSpan time = new System.TimeSpan(0);
			if (_remainTime > 0)
			{
				// The first tick aligns to a whole minute. With 3725 seconds left, the text shows
				// 1h 2m, 5 seconds are subtracted to reach 3720, and the alarm fires 5 seconds
				// later. A seconds remainder of 0 waits a full 60 seconds.
				if (_lastAlarm == null)
				{
					time = new System.TimeSpan(0, 0, _remainTime);
					int second = time.Seconds == 0 ? 60 : time.Seconds;
					_remainTime -= second;
					registerAlarm(TimeManager.NowServerMs + second * 1000);
				}
				else
				{
					// Later ticks subtract a minute before formatting, so 3720 shows as 1h 1m.
					// Once _remainTime is no longer positive, the text stays at zero and no alarm
					// is scheduled.
					_remainTime -= 60;
					time = new System.TimeSpan(0, 0, _remainTime);
					registerAlarm(TimeManager.NowServerMs + 60000);
				}
			}
			RuleText.text = LanguageSystem.Instance.getReplaceTxt("activity", "activity time", time.Days, time.Hours, time.Minutes);
			RuleText.text += "\n" + LanguageSystem.Instance.getText("activity", "redbag rule");
		}

		private void SetEndPanel(int[] diamonds, int state)
		{
			notEndGO.SetActive(false);
			EndGO.SetActive(true);
			int allNum = 0;
			foreach (int num in diamonds)
			{
				allNum += num;
			}
			AllDiamondView2.SetValue(allNum, false, ImgStrView.PivotType.Left);
			// Claiming is enabled only when status is 0 and some diamonds were saved; clearing the
			// material removes the grey look.
			if (state == 0 && allNum > 0)
			{
				GetDiamondBtn.GetComponent<Image>().material = null;
				GetDiamondBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
				GetDiamondBtn.onClick.RemoveAllListeners();
				GetDiamondBtn.onClick.AddListener(GetRedBagAward);
			}
			else
			{
				Material material = Resources.Load<Material>("Materials/Grey Material");
				GetDiamondBtn.GetComponent<Image>().material = material;
				GetDiamondBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
				GetDiamondBtn.onClick.RemoveAllListeners();
			}
		}

		private void GetRedBagAward()
		{
			HTTP.JsonAct("?act=User.getRedbagAward", null, delegate(GameResponse ret)
			{
				// The response content is not read. After the confirm dialog, the button is greyed
				// and stripped of handlers so it cannot be claimed twice.
				DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("GiftItem", "received") , delegate() {
					Material material = Resources.Load<Material>("Materials/Grey Material");
					GetDiamondBtn.GetComponent<Image>().material = material;
					GetDiamondBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
					GetDiamondBtn.onClick.RemoveAllListeners();
					});
			});
		}

		private void registerAlarm(long time)
		{
			// Replacing the previous alarm keeps a single pending tick.
			if (_lastAlarm != null)
			{
				TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
			}

			_lastAlarm = new Alarm(time,
				delegate()
				{
					RefreshTime();
				});

			TimeManager.Instance.RegisterAlarm(_lastAlarm);
		}

		protected void OnDisable()
		{
			if (_lastAlarm != null)
			{
				TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
			}
		}

		private void Awake()
		{
			TitleText.text = LanguageSystem.Instance.getText("activity", "red bag title");
			transform.Find("notEndGO/BottonAllGO/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "leijikeling");
			transform.Find("notEndGO/GetItemBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-lingqu");
		}
	}
}
