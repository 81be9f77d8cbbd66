/*
 * Shows the super red bag dialog: the live red packets and a log of grabs. Init fetches both lists
 * and endTime, rebuilds the rows, and schedules a poll that calls Init(true) three seconds later,
 * repeating until server time reaches endTime. HUDController.hasRedBagDlgShow is set while the
 * dialog is open and checked by the poll; CloseDlg clears it and unregisters the poll alarm.
 */
using System.Collections.Generic;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.GameTime;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
namespace Galletor.Hunter.View.Dialog
{
	[Galletor.Hunter.Framework.RequirePrefab("GUI/Activity/RedPackct/RedPackctDlg")]
	public class RedPackctDialog : DialogBase
	{	
		public GameObject PackctGrid;
		public GameObject PackctLogGrid;
		public Button CloseMask;

		private List<JsonData> _logList;
		private List<JsonData> _redBagList;
		private Alarm _alarm;
		private Alarm _endAlarm;
		/// <summary>
		/// Activity end, in the same unit as TimeManager.NowServer; alarms receive it multiplied by
		/// 1000.
		/// </summary>
		private int endTime;

		protected override void Awake()
		{
			CachedTransform.Find("backGround/Title/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "chaojihongbao");
		}

		public void Init(bool isRefresh = false)
		{
			HUDController.Instance.hasRedBagDlgShow = true;
			HTTP.JsonAct("?act=User.showRedBag", null, delegate(GameResponse ret) {
				_logList = ret.data["logList"].asList();
				_redBagList = ret.data["redbagList"].asList();
				endTime = (int)ret.data["endTime"];
				SetRedBagList();
				SetLogList();
				RegisterAlarm();
				// Only the first response registers the end alarm, which hides the HUD red bag
				// icon at endTime; refreshes skip it.
				if (_endAlarm == null)
				{
					_endAlarm = new Alarm(endTime * 1000L, delegate {
						HUDController.Instance.ShowRedBagIcon(false);
					});
					TimeManager.Instance.RegisterAlarm(_endAlarm);
				}
			}, true, isRefresh);
			CloseMask.onClick.AddListener(CloseDlg);
		}

		void CloseDlg()
		{
			if (_alarm != null)
			{
				TimeManager.Instance.UnRegisterAlarm(_alarm);
			}
			HUDController.Instance.hasRedBagDlgShow = false;
			base.close();
		}

		void SetRedBagList()
		{
			// Rows are destroyed and rebuilt on every refresh rather than updated.
			DisplayUtils.DestoryAllChildren(PackctGrid.transform);
			for (int i = 0; i < _redBagList.Count; i++)
			{
				GameObject PacketDetail = DisplayUtils.CreateUiToParent("GUI/Activity/RedPackct/PacketDetail", PackctGrid.transform);
				PacketDetail.GetComponent<RedPackctDetail>().Init(_redBagList[i]);
			}
		}

		void SetLogList()
		{
			DisplayUtils.DestoryAllChildren(PackctLogGrid.transform);
			for (int i = 0; i < _logList.Count; i++)
			{
				CreateLogDetail(_logList[i]);
			}
		}

		void CreateLogDetail(JsonData info)
		{
			GameObject logDetail = DisplayUtils.CreateUiToParent("GUI/Activity/RedPackct/PacketLogDetail", PackctLogGrid.transform);
			// The format takes the entry's name and toName fields, in that order.
			logDetail.transform.Find("InfoText").GetComponent<Text>().text = string.Format(LanguageSystem.Instance.getText("RedPackctDialog", "qdhb"), info["name"], info["toName"]);
			logDetail.transform.Find("DiamondText").GetComponent<Text>().text = info["diamond"].ToString();
		}
		void RegisterAlarm()
		{
			if (_alarm != null)
			{
				TimeManager.Instance.UnRegisterAlarm(_alarm);
			}
			if (TimeManager.NowServer >= endTime)
			{
				return;
			}
			// Polls 3 seconds from now. The callback does nothing if the dialog was closed in the
			// meantime, and no poll is set once NowServer reaches endTime.
			_alarm = new Alarm(((TimeManager.NowServer + 3) * 1000L), delegate
			{
				if (!HUDController.Instance.hasRedBagDlgShow)
				{
					return;
				}
				Init(true);
			});
			TimeManager.Instance.RegisterAlarm(_alarm);
		}
	}
}
