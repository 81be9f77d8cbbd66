/*
 * Runs the task screen, which has a daily tab and an achievement tab. Show, ShowDaily and
 * ShowAchievement reset the view and call updateTaskData. That method fetches every task chain
 * from the server, picks one visible row per chain with a status (1 not done, 2 award ready, 3
 * chain finished), drops rows above the player's level, sorts both lists and then runs the tab
 * renderer it was given. Claim buttons post drawAward, and the reply patches the claimed row
 * through UpdateDailyTask or UpdateAssigmentTask before redrawing. The Daily and Achievement flags
 * feed the red-dot notices that Init registers with ShowIconTipsController.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Task;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Controller.Bazaar;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Smelt;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Controller.Props;
using System.Linq;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Controller.HUD;

namespace Galletor.Hunter.View.Task
{
	public class TaskController : BasicSceneController<TaskView>
	{
		/// <summary>
		/// Created eagerly and shared through Instance, so the lists below persist between openings
		/// of the screen.
		/// </summary>
		private static readonly TaskController mInstance = new TaskController();

		/// <summary>
		/// One row per server chain for each tab, in render order. updateTaskData rebuilds them,
		/// and a successful claim patches one row in place.
		/// </summary>
		private List<TaskInfo> dailyList = new List<TaskInfo>();
		private List<TaskInfo> achieveList = new List<TaskInfo>();

		List<int> achieveSubTypeList = new List<int>();
		List<int> dailySubTypeList = new List<int>();

		public class mission
		{
			public int value;
			public int maxCompletedId;
			public int maxAwardId;
			public int[] idList;
		}

		/// <summary>
		/// A value type, so code that changes a row must build a new value and write it back into
		/// the list.
		/// </summary>
		public struct TaskInfo
		{
			/// <summary>
			/// Id of the single task of the chain that is currently shown; it is looked up in the
			/// static task table for name, target and rewards.
			/// </summary>
			public int id;
			/// <summary>
			/// 1 means not yet completed, 2 means completed with the award unclaimed, and 3 means
			/// the last id of the chain is already claimed. SortTaskList and both renderers switch
			/// on these values.
			/// </summary>
			public int status;
			/// <summary>
			/// Server progress for the chain. The Update methods copy it unchanged, so it only
			/// refreshes on the next updateTaskData.
			/// </summary>
			public long number;
			/// <summary>
			/// The server's dictionary key for the chain, parsed to int; it is sent back as subtype
			/// when claiming.
			/// </summary>
			public int type;
			public List<int> idList;
			public int maxCompletedId;
			public int maxAwardId;
		}
		public TaskController()
		{
		}

		public static TaskController Instance
		{
			get { return mInstance; }
		}

		/// <summary>
		/// Entry point from the main view. It logs the task-icon event, sets the HUD bars, then
		/// does the same reset as ShowDaily and opens on the daily tab.
		/// </summary>
		public override void Show()
		{
			AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_TaskIcon);
			HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);
			dailyList.Clear();

			dailySubTypeList.Clear();

			achieveList.Clear();

			achieveSubTypeList.Clear();

			DisplayUtils.DestoryAllChildren(this.View.taskGrid.transform);
			this.View.Show();
			this.View.tasks = StaticHttpData.Instance.GetAllTasks();
			// Listeners are removed before adding so that repeated openings do not stack duplicate
			// handlers on the tab buttons.
			this.View.dailyTaskBtn.onClick.RemoveAllListeners();
			this.View.dailyTaskBtn.onClick.AddListener(ShowDailyTaskList);
			this.View.achievementTaskBtn.onClick.RemoveAllListeners();
			this.View.achievementTaskBtn.onClick.AddListener(ShowAchievementTaskList);

            // The grid stays empty until the server replies; the callback draws the daily tab once
            // both lists are filled and sorted.
            updateTaskData(ShowDailyTaskList);
		}

        /// <summary>
        /// Same reset as Show, without the analytics event or HUD change, and it lands on the daily
        /// tab.
        /// </summary>
        public void ShowDaily()
        {
            dailyList.Clear();

            dailySubTypeList.Clear();

            achieveList.Clear();

            achieveSubTypeList.Clear();

            DisplayUtils.DestoryAllChildren(this.View.taskGrid.transform);
            this.View.Show();
            this.View.tasks = StaticHttpData.Instance.GetAllTasks();
            this.View.dailyTaskBtn.onClick.RemoveAllListeners();
            this.View.dailyTaskBtn.onClick.AddListener(ShowDailyTaskList);
            this.View.achievementTaskBtn.onClick.RemoveAllListeners();
            this.View.achievementTaskBtn.onClick.AddListener(ShowAchievementTaskList);

            updateTaskData(ShowDailyTaskList);
        }

        /// <summary>
        /// Same reset as ShowDaily, but the reply draws the achievement tab.
        /// </summary>
        public void ShowAchievement()
        {
            dailyList.Clear();

            dailySubTypeList.Clear();

            achieveList.Clear();

            achieveSubTypeList.Clear();

            DisplayUtils.DestoryAllChildren(this.View.taskGrid.transform);
            this.View.Show();
            this.View.tasks = StaticHttpData.Instance.GetAllTasks();
            this.View.dailyTaskBtn.onClick.RemoveAllListeners();
            this.View.dailyTaskBtn.onClick.AddListener(ShowDailyTaskList);
            this.View.achievementTaskBtn.onClick.RemoveAllListeners();
            this.View.achievementTaskBtn.onClick.AddListener(ShowAchievementTaskList);

            updateTaskData(ShowAchievementTaskList);
        }

		/// <summary>
		/// Advances the daily row whose id was just claimed, then re-sorts and redraws. With idList
		/// [101,102,103] and maxCompletedId 103, claiming 101 gives row 102 with status 2. With
		/// maxCompletedId 101, the same claim gives row 102 with status 1. Claiming 103 keeps row
		/// 103 with status 3.
		/// </summary>
		public void UpdateDailyTask(TaskInfo task)
		{

			for (int i = 0; i < dailyList.Count; i++) {
				if (dailyList [i].id == task.id) {
					// The row is rebuilt rather than edited, because indexing a List of structs
					// returns a copy.
					TaskInfo newTask = new TaskInfo();
					newTask.number = dailyList [i].number;
					newTask.maxCompletedId = task.maxCompletedId;
					// The claimed id becomes the new award mark for the chain.
					newTask.maxAwardId = task.id;
					newTask.idList = task.idList;
					newTask.type = task.type;
					for (int j = 0; j < task.idList.Count; j++) {
						if (task.id == task.idList [j]) {					
							// A later id is already completed, so the next link can be claimed at
							// once.
							if (task.id != 0 && task.id < task.maxCompletedId) {
								if (j < task.idList.Count - 1) {
									newTask.id = task.idList [j + 1];
									newTask.status = 2;
								} else {
									newTask.id = task.idList [j];
									newTask.status = 3;
								}
							} else if (task.id >= task.maxCompletedId) {
								if (j < task.idList.Count - 1) {
									newTask.id = task.idList [j + 1];
									newTask.status = 1;
								} else {
									newTask.id = task.idList [j];
									newTask.status = 3;
								}
							} 
						}
					}
					// If the claimed id is missing from idList, the loop never sets id or status,
					// so the row becomes id 0 with status 0.
					dailyList [i] = newTask;
				}
			}
			dailyList.Sort(SortTaskList);
			ShowDailyTaskList();
		}

		/// <summary>
		/// Achievement version of UpdateDailyTask with the same transition rules; it redraws the
		/// achievement tab.
		/// </summary>
		public void UpdateAssigmentTask(TaskInfo task)
		{

			for (int i = 0; i < achieveList.Count; i++) {
				if (achieveList [i].id == task.id) {
					TaskInfo newTask = new TaskInfo();
					newTask.number = achieveList [i].number;
					newTask.maxCompletedId = task.maxCompletedId;
					newTask.maxAwardId = task.id;
					newTask.type = task.type;
					newTask.idList = task.idList;
					for (int j = 0; j < task.idList.Count; j++) {
						if (task.id == task.idList [j]) {					
							if (task.id != 0 && task.id < task.maxCompletedId) {
								if (j < task.idList.Count - 1) {
									newTask.id = task.idList [j + 1];
									newTask.status = 2;
								} else {
									newTask.id = task.idList [j];
									newTask.status = 3;
								}
							} else if (task.id >= task.maxCompletedId) {
								if (j < task.idList.Count - 1) {
									newTask.id = task.idList [j + 1];
									newTask.status = 1;
								} else {
									newTask.id = task.idList [j];
									newTask.status = 3;
								}
							} 
						}
					}
					achieveList [i] = newTask;
				}
			}
			achieveList.Sort(SortTaskList);
			ShowAchievementTaskList();
		}

        /// <summary>
        /// Clears both lists, asks the server for all assignment chains and rebuilds the lists in
        /// its reply. The callback only runs after that reply, so callers must do their drawing
        /// inside it.
        /// </summary>
        public void updateTaskData(Action callback)
        {
            dailyList.Clear();
            dailySubTypeList.Clear();
            achieveList.Clear();
            achieveSubTypeList.Clear();
            List<TaskVO> taskVOList = StaticHttpData.Instance.GetAllTasks();
            HTTP.JsonAct("?act=Assignment.getassignmentList", null, (GameResponse ret) =>
            {
				Debug.Log(ret.data.ToJson()+"&&&&&&&&&&&&");

				// Each key is a chain's subtype and each value holds value, maxCompletedId,
				// maxAwardId and idList.
				foreach (KeyValuePair<string, JsonData> dict in ret.data["dailyList"].asDict()) {
                    
					int nType = Convert.ToInt32 (dict.Key);
                    
                        
                       	long value = 0;
					int status = 0;
					// Progress is optional; a missing value leaves 0. Otherwise the JSON number's
					// text is parsed as a 64-bit integer.
					JsonData valueJson = dict.Value ["value"];
					if (valueJson != null) {
						value = Convert.ToInt64 (valueJson.ToJson ());
					}
					int maxCompletedId =(int)dict.Value ["maxCompletedId"];
					int maxAwardId = (int)dict.Value ["maxAwardId"];
					int nTaskId = 0;
					// Nothing completed yet: the first id is shown as not done.
					if (maxCompletedId == 0) {
						nTaskId =(int) dict.Value ["idList"] [0];
						status = 1;
					} else if (maxAwardId == 0 && maxCompletedId>0) {
						nTaskId = (int)dict.Value ["idList"] [0];
						status = 2;
					}
					// Daily chains move past maxAwardId as achievements do. Example: idList
					// [201,202,203], completed 203, awarded 202 gives row 203 with status 2;
					// completed and awarded 202 gives row 203 with status 1; awarded 203 is the
					// last id and gives status 3.
					if (maxAwardId != 0 && maxAwardId <= maxCompletedId) {
						for (int i = 0; i < dict.Value["idList"].Count; i++) {
							if (maxAwardId == (int)dict.Value["idList"] [i]) {
								if (i < dict.Value["idList"].Count - 1) {
									nTaskId = (int)dict.Value["idList"] [i + 1];
									status = maxAwardId < maxCompletedId ? 2 : 1;
								} else {
									nTaskId = (int)dict.Value ["idList"] [i];
									status = 3;
								}
							}
						}
					}
					// nTaskId stays 0 when maxAwardId is above maxCompletedId or is not found in
					// idList; such chains get no row.
					if (nTaskId != 0) {
						// The static task entry for the chosen id supplies the level gate. A chain
						// whose current task needs a higher level than the player has is skipped
						// entirely.
						var data = taskVOList.Find (s => s.id == nTaskId);
                        if (UserModel.Instance.Level < data.level) {
                        continue;
                        }
                        TaskController.TaskInfo task = new TaskController.TaskInfo ();
						task.id = nTaskId;
						task.number = value;
						task.status = status;
						task.type = Convert.ToInt32 (dict.Key);
						// Keeps the full chain so a later claim can step to the next id without
						// another request.
						task.idList = dict.Value ["idList"].GetType<int[]> ().ToList ();
						task.maxAwardId = maxAwardId;
						task.maxCompletedId = maxCompletedId;
							dailyList.Add (task);
					}
				}
				// Same derivation as the daily loop. Example: idList [101,102,103] with nothing
				// completed gives 101 status 1. Completed 102 and awarded 0 gives 101 status 2.
				// Awarded 102 and completed 102 gives 103 status 1.
				foreach (KeyValuePair<string, JsonData> dict in ret.data["achievementList"].asDict()) {
					Debug.LogError ("dict.Key" + dict.Key);
					int nType = Convert.ToInt32 (dict.Key);
					long value = 0;
					int status = 0;
					JsonData valueJson = dict.Value ["value"];
					if (valueJson != null) {
						value = Convert.ToInt64 (valueJson.ToJson ());
					}
					int maxCompletedId = (int)dict.Value ["maxCompletedId"];
					int maxAwardId = (int)dict.Value ["maxAwardId"];
					int nTaskId = 0;
					if (maxCompletedId == 0) {
						nTaskId = (int)dict.Value ["idList"] [0];
						status = 1;
					} else if (maxAwardId == 0 && maxCompletedId>0) {
						nTaskId = (int)dict.Value ["idList"] [0];
						status = 2;
					} else if (maxAwardId != 0 && maxAwardId <= maxCompletedId) {
						for (int i = 0; i < dict.Value["idList"].Count; i++) {
							if (maxAwardId == (int)dict.Value["idList"] [i]) {
								if (i < dict.Value["idList"].Count - 1) {
									nTaskId = (int)dict.Value["idList"] [i + 1];
									status = maxAwardId < maxCompletedId ? 2 : 1;
								} else {
									nTaskId = (int)dict.Value ["idList"] [i];
									status = 3;
								}
							}
						}
					}
					if (nTaskId != 0) {
						var data = taskVOList.Find (s => s.id == nTaskId);
                        if (UserModel.Instance.Level < data.level) {
                        continue;
                        }
                        TaskController.TaskInfo task = new TaskController.TaskInfo ();
						task.id = nTaskId;
						task.number = value;
						task.status = status;
						task.type = Convert.ToInt32 (dict.Key);
						task.idList = dict.Value ["idList"].GetType<int[]> ().ToList ();
						task.maxAwardId = maxAwardId;
						task.maxCompletedId = maxCompletedId;
						
                            achieveList.Add (task);
					}
				}
                // Both lists are sorted here so the callback and any later tab switch draw them in
                // SortTaskList order.
                dailyList.Sort(SortTaskList);

                achieveList.Sort(SortTaskList);

                callback.Invoke();

            }, true,false);
        }

        /// <summary>
        /// Claims a daily award. The form carries the task's id and type from the static table,
        /// plus the chain key as subtype.
        /// </summary>
        private void OnDailyGetTaskAward(TaskVO taskVo, Button taskBtn, GameObject imageBtn, TaskInfo task)
        {
			WWWForm wf = new WWWForm();
			wf.AddField ("id",taskVo.id);
			wf.AddField ("type",taskVo.type);
			wf.AddField ("subtype",task.type);
            HTTP.JsonAct("?act=Assignment.drawAward", wf, (GameResponse ret) =>
            {
				// The reply may carry fresh red-dot flags for either tab; each is assigned only
				// when present, and the setters skip values that have not changed.
				if (ret.data["assignment"] != null) {
					AnalySDKManager.TrackEvent (AnalySdkKey.TaskDetail, AnalySdkValue.TaskDetail_DailyTaskGetAward);
					if (ret.data["assignment"]["daily"] != null) {
						TaskController.Instance.Daily = (bool)ret.data["assignment"] ["daily"];
					}
					if (ret.data["assignment"]["achievement"] != null) {
						TaskController.Instance.Achievement = (bool)ret.data["assignment"] ["achievement"];
					}
				}
				// Inventory changes from the award are applied to the package model before the
				// award slide is shown.
				if(ret.Data.Contains("packageChange")){
					PackageChangeVO packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
					Singleton<PackageModel>.Instance.ModifyPackage(packageChange);
				}
				TopMsgController.Instance.ShowSlide(ret.data["award"]);
				// Steps the claimed row to its next state and redraws the daily tab, which
				// replaces the greyed button set below.
				UpdateDailyTask(task);

            }, true, false);
			// The button is disabled and relabelled right away, before the reply arrives, so it
			// cannot be tapped again while the request is pending.
			taskBtn.interactable = false;
			imageBtn.GetComponent<MyText> ().SetGrey (true);
			imageBtn.GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText ("button", "HasAward-2");
        }

		/// <summary>
		/// Achievement version of the daily claim. It logs its own event and advances the row
		/// through UpdateAssigmentTask.
		/// </summary>
		private void OnAchievementGetTaskAward(TaskVO taskVO, Button taskBtn, GameObject imageBtn, TaskInfo task)
		{
			WWWForm wf = new WWWForm();
			wf.AddField ("id",taskVO.id);
			wf.AddField ("type",taskVO.type);
			wf.AddField ("subtype",task.type);
			HTTP.JsonAct("?act=Assignment.drawAward", wf, (GameResponse ret) =>
				{
					if (ret.data["assignment"] != null) {
						AnalySDKManager.TrackEvent (AnalySdkKey.TaskDetail, AnalySdkValue.TaskDetail_AchievementTaskGetAward);
						if (ret.data["assignment"]["daily"] != null) {
							TaskController.Instance.Daily = (bool)ret.data["assignment"] ["daily"];
						}
						if (ret.data["assignment"]["achievement"] != null) {
							TaskController.Instance.Achievement = (bool)ret.data["assignment"] ["achievement"];
						}
					}
					if(ret.Data.Contains("packageChange")){
						PackageChangeVO packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
						Singleton<PackageModel>.Instance.ModifyPackage(packageChange);
					}
					TopMsgController.Instance.ShowSlide(ret.data["award"]);
					UpdateAssigmentTask(task);
				}, true, false);
			taskBtn.interactable = false;
			imageBtn.GetComponent<MyText> ().SetGrey (true);
			imageBtn.GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText ("button", "HasAward-2");
		}

        /// <summary>
        /// Handles the "go" button of a not-done daily row. It opens the screen where the task can
        /// be done, chosen by the task's subtype.
        /// </summary>
        private void OnleaveFor(TaskVO task)
        {
			// Only type 1 tasks are routed; any other type does nothing.
			if (task.type == 1) {
				switch (task.subtype) {
				case 1:
					//普通商店
					ShopController.Instance.InitShop (ShopController.ShopType.Shop, ShopController.SubNormalShopType.Normal);
					break;
				case 2:
					// Subtypes 2 and 20 both start the combat UI coroutine.
					M6Main.Instance.StartCoroutine (CombatUIController.Instance.ShowCombat (null));
					break;
				case 3:
					//异界BOSS
					DialogSystem.Instance.ShowBossList();
					break;
				case 4:
					//武器锻造
					ForgeController.Instance.ChooseWeapon();
					break;
				case 5:
					//熔炼
					SmeltController.Instance.Show();
					break;
				case 6:
					MartialController.Instance.Show();
					break;
				case 7:
					//答题
					AdventureController.Instance.Show(ModuleEnum.Questions);
					break;
				case 8:
					//异世界boss
					AdventureController.Instance.Show (ModuleEnum.WorldBoss);
					break;
				case 9:
					LeaderboardController.Instance.Show(LeaderboardType.Challenge);
					break;
				case 10:
					AdventureController.Instance.Show(ModuleEnum.Endless);
					break;
				case 11:
                    BazaarViewController.Instance.Show(BazaarViewController.AllBazaarSubtype.BuyGold);
					break;
				case 12:
					AdventureController.Instance.Show(ModuleEnum.SenceCopy);
					break;
				case 13:
					//屠宰场
					AdventureController.Instance.Show(ModuleEnum.Abattoir);
					break;
				case 14:
					//坐骑
					AttributeController.Instance.Show (ArtifactType.mount);
					break;
				case 15:
					AttributeController.Instance.Show (ArtifactType.likewise);
					break;
				case 16:
					AttributeController.Instance.Show (ArtifactType.eternal);
					break;
				case 17:
					AttributeController.Instance.Show (ArtifactType.godhead);
					break;
				case 18:
					//VIP副本
					AdventureController.Instance.Show(ModuleEnum.VIPSence);
					break;
				case 19:
					MainInterfaceController.Instance.Show ();
					break;
				case 20:
					M6Main.Instance.StartCoroutine (CombatUIController.Instance.ShowCombat (null));
					break;
				case 21:
					MartialController.Instance.ToRegulating ();
					break;
				case 22:
					MartialController.Instance.ToTotemDetail ();
					break;
					// Unlisted subtypes leave the player on the task screen.
					default:
						break;
				}

			}
		}

		/// <summary>
		/// Comparison for List.Sort. Status 2 comes first, then the other statuses in ascending
		/// order, with ties broken by ascending id. Example: (102,s1), (105,s2), (101,s3), (103,s2)
		/// sorts to 103, 105, 102, 101. Equal status and equal id return 0.
		/// </summary>
		private int SortTaskList(TaskInfo task1, TaskInfo task2)
		{
			if (task1.status == 2 && task2.status != 2) {
				return -1;
			}
			if (task1.status != 2 && task2.status == 2) {
				return 1;
			}
			if (task1.status == task2.status && task1.status == 2) {
				if (task1.id > task2.id) {
					return 1;
				} else if (task1.id < task2.id) {
					return -1;
				}
			}
			if (task1.status != 2 && task2.status != 2) {
				if (task1.status < task2.status) {
					return -1;
				} else if (task1.status > task2.status) {
					return 1;
				} else if (task1.status == task2.status) {
					if (task1.id > task2.id) {
						return 1;
					} else if (task1.id < task2.id) {
						return -1;
					}
				}
			}
			return 0;
		}



        /// <summary>
        /// Draws the daily tab from dailyList. Each row joins the TaskInfo with its static TaskVO
        /// for name, target and rewards.
        /// </summary>
        private void ShowDailyTaskList()
        {
            // The event is logged only when this tab was not already selected. The check must run
            // before the indicator is switched on below.
            if (!this.View.dailyTaskBtn.transform.Find("Icon/Choose").GetComponent<Image>().gameObject.activeInHierarchy) {
                AnalySDKManager.TrackEvent(AnalySdkKey.TaskView, AnalySdkValue.TaskView_DailyTaskShow);
            }
            
			this.View.achievementTaskBtn.transform.Find("Icon/Choose").GetComponent<Image>().gameObject.SetActive(false);
			this.View.dailyTaskBtn.transform.Find("Icon/Choose").GetComponent<Image>().gameObject.SetActive(true);
			this.View.icon.text = Singleton<LanguageSystem>.Instance.getText ("dialog", "task daily");
			// Rows are rebuilt from scratch on every redraw, so no old listeners or icons carry
			// over.
			DisplayUtils.DestoryAllChildren (this.View.taskGrid.transform);
			List<TaskVO> taskVOList = StaticHttpData.Instance.GetAllTasks();
			foreach (TaskInfo task in dailyList) {
				var taskVo = taskVOList.Find (s => s.id == task.id);
				
				GameObject taskObj = DisplayUtils.CreateUiToParent ("GUI/Task/TaskList", this.View.taskGrid.transform);
				taskObj.transform.Find ("TaskName").GetComponent<Text> ().text = taskVo.name;

				// Progress is capped at the target. For example, number 7 with value 5 shows
				// "(5/5)". A show_pace other than 0 or 1 leaves the prefab's text untouched.
				if(taskVo.show_pace==1){
					long num = task.number;
					if (task.number > taskVo.value) {
						num = taskVo.value;
					}
					taskObj.transform.Find ("TaskProgress").GetComponent<Text> ().text ="("+num +"/" + taskVo.value.ToString () + ")";
				}
				if(taskVo.show_pace==0){
					taskObj.transform.Find ("TaskProgress").GetComponent<Text> ().text = string.Empty;
				}
				Transform parentTransform = taskObj.transform.Find ("TaskAward");

			Button taskBtn = taskObj.transform.Find ("TaskBtn").GetComponent<Button> ();
			Image taskImage = taskObj.transform.Find ("TaskBtn").GetComponent<Image> ();
			GameObject imageBtn = taskObj.transform.Find ("TaskBtn/Image").gameObject;
			switch (task.status) {
			// Not done: a blue "go" button that sends the player to the matching screen through
			// OnleaveFor.
			case 1:
				taskImage.sprite =  (ResourcesUtil.Load ("icon/Task/按钮-蓝", typeof(Sprite))) as Sprite;
				imageBtn.GetComponent<MyText>().redtoblue();
				imageBtn.GetComponent<MyText> ().text = Singleton<LanguageSystem>.Instance.getText ("button", "zi-qianwang");
				taskBtn.onClick.AddListener (() => {
					OnleaveFor(taskVo);
				});
				break;
			// Completed and unclaimed: a red button that posts the claim for this row.
			case 2:
				taskImage.overrideSprite = (ResourcesUtil.Load ("icon/Task/按钮-红", typeof(Sprite))) as Sprite;
				imageBtn.GetComponent<MyText>().bluetored();
				imageBtn.GetComponent<MyText> ().text = Singleton<LanguageSystem>.Instance.getText ("button", "GetAward-2");
				taskBtn.onClick.AddListener (() => {
					OnDailyGetTaskAward(taskVo, taskBtn, imageBtn, task);
				});
				break;
			// Chain finished: the button is disabled and progress is hidden.
			case 3:
				taskBtn.interactable = false;
				imageBtn.GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText ("button", "HasAward-2");
				imageBtn.GetComponent<MyText> ().SetGrey (true);
				taskObj.transform.Find ("TaskProgress").GetComponent<Text> ().text = string.Empty;
				break;
			}
					
			// SetItemGrid clears TaskAward before adding item icons, so it must run before the
			// currency icons. Those are appended afterwards and would otherwise be destroyed.
			if (taskVo.item != null) {

				SetItemGrid (taskVo.item, parentTransform);
						
			}
			if (taskVo.gold != 0) {
				disPlayGoldItem (taskVo.gold, parentTransform);
			}
			if (taskVo.diamond != 0) {
				disPlayDiamondItem (taskVo.diamond, parentTransform);
			}
			if (taskVo.exp != 0) {
				disPlayExpItem (taskVo.exp, parentTransform);
			}
			if (taskVo.prestige != 0) {
				disPrestigeItem (taskVo.prestige, parentTransform);
			}
			if (taskVo.smelting != 0) {
				disSmeltItem (taskVo.smelting, parentTransform);
			}
			}
		}
		


		/// <summary>
		/// Draws the achievement tab. It differs from the daily tab in that not-done rows get a
		/// disabled button instead of a "go" button, and progress uses 万 (ten-thousand) units.
		/// </summary>
		private void ShowAchievementTaskList()
		{
            if(!this.View.achievementTaskBtn.transform.Find("Icon/Choose").GetComponent<Image>().gameObject.activeInHierarchy){
                AnalySDKManager.TrackEvent(AnalySdkKey.TaskView, AnalySdkValue.TaskView_AchievementTaskShow);
            }
			this.View.achievementTaskBtn.transform.Find("Icon/Choose").GetComponent<Image>().gameObject.SetActive(true);
			this.View.dailyTaskBtn.transform.Find("Icon/Choose").GetComponent<Image>().gameObject.SetActive(false);
			this.View.icon.text = Singleton<LanguageSystem>.Instance.getText ("dialog", "task achievement");
			DisplayUtils.DestoryAllChildren (this.View.taskGrid.transform);
			List<TaskVO> taskVOList = StaticHttpData.Instance.GetAllTasks();
			foreach (TaskInfo task in achieveList) {
				var taskVO = taskVOList.Find (s => s.id == task.id);
				GameObject taskObj = DisplayUtils.CreateUiToParent ("GUI/Task/TaskList", this.View.taskGrid.transform);
				taskObj.transform.Find ("TaskName").GetComponent<Text> ().text = taskVO.name;
				long num = 0;
				if(taskVO.show_pace==1){
					num = task.number;
					if (num > taskVO.value) {
						num = taskVO.value;
					}
					// Subtypes 19 and 20 show the player's current diamond or gold balance instead
					// of the capped server value, and this balance is not capped at the target.
					if (taskVO.subtype == 19) {
						num = UserModel.Instance.Diamond;
					}
					if (taskVO.subtype == 20) {
						num = UserModel.Instance.Gold;
					}

					// Integer division truncates. Num 9000 with value 50000 shows "(9000/5万)", and
					// num 25000 with value 50000 shows "(2万/5万)". Num exactly 10000 fails both
					// tests and shows "(10000/50000)".
					if (taskVO.value > 10000 && num < 10000) {
						taskObj.transform.Find ("TaskProgress").GetComponent<Text> ().text = "(" + num + "/" + taskVO.value / 10000 + "万)";
					} else if (num > 10000 && taskVO.value > 10000) {
						taskObj.transform.Find ("TaskProgress").GetComponent<Text> ().text = "(" + num / 10000 + "万/" + taskVO.value / 10000 + "万)";
					} else {
						taskObj.transform.Find ("TaskProgress").GetComponent<Text> ().text = "(" + num + "/" + taskVO.value + ")";
					}
				}
				if(taskVO.show_pace==0){
					taskObj.transform.Find ("TaskProgress").GetComponent<Text> ().text =string.Empty;
				}

				Transform parentTransform = taskObj.transform.Find ("TaskAward");

				Button taskBtn = taskObj.transform.Find ("TaskBtn").GetComponent<Button> ();
				GameObject imageBtn = taskObj.transform.Find ("TaskBtn/Image").gameObject;
				switch (task.status) {
				// Not done: achievements offer no shortcut, just a disabled "not awarded" label.
				case 1:
					taskBtn.interactable = false;
					imageBtn.GetComponent<MyText> ().SetGrey (true);
					imageBtn.GetComponent<MyText> ().text = Singleton<LanguageSystem>.Instance.getText ("button", "NotAward-2");
					break;
				case 2:
					imageBtn.GetComponent<MyText>().bluetored();
					imageBtn.GetComponent<MyText> ().text = Singleton<LanguageSystem>.Instance.getText ("button", "GetAward-2");
					taskBtn.onClick.AddListener (() => {
						OnAchievementGetTaskAward(taskVO, taskBtn, imageBtn, task);
					});
					break;
				case 3:
					taskBtn.interactable = false;
					imageBtn.GetComponent<MyText> ().SetGrey (true);
					imageBtn.GetComponent<MyText> ().text = Singleton<LanguageSystem>.Instance.getText ("button", "HasAward-2");
					taskObj.transform.Find ("TaskProgress").GetComponent<Text> ().text = string.Empty;
					break;
				}
				
				if (taskVO.item != null) {
					
					SetItemGrid (taskVO.item, parentTransform);
					
				}
				if (taskVO.gold != 0) {
					disPlayGoldItem (taskVO.gold, parentTransform);
				}
				if (taskVO.diamond != 0) {
					disPlayDiamondItem (taskVO.diamond, parentTransform);
				}
				if (taskVO.exp != 0) {
					disPlayExpItem (taskVO.exp, parentTransform);
				}
				
				if (taskVO.prestige != 0) {
					disPrestigeItem (taskVO.prestige, parentTransform);
				}
				if (taskVO.smelting != 0) {
					disSmeltItem (taskVO.smelting, parentTransform);
				}

			}


		}

		/// <summary>
		/// Builds item reward icons from a string such as "1001_2;0;1002_5", which gives two icons:
		/// item 1001 ×2 and item 1002 ×5. Empty or "0" entries are skipped. Each remaining entry
		/// must be id_count with integer parts, or int.Parse or the index throws.
		/// </summary>
		private void SetItemGrid(string item, Transform parentTF){
			// Clears the reward row first, which is why callers add currency icons only after this
			// call.
			DisplayUtils.DestoryAllChildren (parentTF);

			string[] item_ = item.Split (';');
			for (int i = 0; i < item_.Length; i++) {
				if (item_ [i] == "" || item_[i] == "0") {
					continue;
				}
				string[] itemInfo_ = item_[i].Split('_');
				ItemVO itemVo = new ItemVO();
				itemVo = StaticHttpData.Instance.GetItem(int.Parse(itemInfo_[0]));
				GameObject item_GO = DisplayUtils.CreateUiToParent ("GUI/Activity/RebateActivity/ItemIcon", parentTF);
				PackageInfoVO info = new PackageInfoVO ();
				info.itemId = int.Parse (itemInfo_ [0]);
				info.num = int.Parse (itemInfo_ [1]);
				// Tapping an icon opens the item tips dialog for that item.
				item_GO.GetComponent<ItemIconView> ().Init (info, (clickInfo, obj) => {
					DialogSystem.Instance.ShowItemTipsDialog (clickInfo, null, PropsController.PropsButton.NullBtn, null, 0, null, true);
				}, false, 0);
			}

		}

		

		/// <summary>
		/// This method and the four after it share the item icon prefab, swap in a fixed currency
		/// sprite at native size and label it "×N". They append to the reward row and never clear
		/// it.
		/// </summary>
		private void disPlayDiamondItem(int diamond, Transform parentTF){
			GameObject item_GO=DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon",parentTF);
			item_GO.transform.Find ("Image").GetComponent<Image> ().overrideSprite = (ResourcesUtil.Load ("icon/common/icon_diamond_88x88", typeof(Sprite))) as Sprite;
			item_GO.transform.Find ("Image").GetComponent<Image> ().SetNativeSize ();
			item_GO.transform.Find ("NumText").GetComponent<Text> ().text = string.Format ("×{0}", diamond);
		}
		private void disPlayGoldItem(int gold, Transform parentTF){
			GameObject item_GO=DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon",parentTF);
			item_GO.transform.Find ("Image").GetComponent<Image> ().overrideSprite = (ResourcesUtil.Load ("icon/common/icon_gold_88x88", typeof(Sprite))) as Sprite;
			item_GO.transform.Find ("Image").GetComponent<Image> ().SetNativeSize ();
			item_GO.transform.Find ("NumText").GetComponent<Text> ().text = string.Format ("×{0}", gold);
		}
		private void disPlayExpItem(int exp, Transform parentTF){
			GameObject item_GO=DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon",parentTF);
			item_GO.transform.Find ("Image").GetComponent<Image> ().overrideSprite = (ResourcesUtil.Load ("icon/common/icon_EXP_88x88", typeof(Sprite))) as Sprite;
			item_GO.transform.Find ("Image").GetComponent<Image> ().SetNativeSize ();
			item_GO.transform.Find ("NumText").GetComponent<Text> ().text = string.Format ("×{0}", exp);
		}
		private void disPrestigeItem(int prestige , Transform parentTF){
			GameObject item_GO=DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon",parentTF);
			item_GO.transform.Find ("Image").GetComponent<Image> ().overrideSprite = (ResourcesUtil.Load ("icon/common/icon_credit_88x88", typeof(Sprite))) as Sprite;
			item_GO.transform.Find ("Image").GetComponent<Image> ().SetNativeSize ();
			item_GO.transform.Find ("NumText").GetComponent<Text> ().text = string.Format ("×{0}", prestige);
		}

		private void disSmeltItem (int smelt, Transform parentTF)
		{
			GameObject item_GO = DisplayUtils.CreateUiToParent ("GUI/Activity/RebateActivity/ItemIcon", parentTF);
			item_GO.transform.Find ("Image").GetComponent<Image> ().overrideSprite = (ResourcesUtil.Load ("icon/common/icon-熔炼值-88x88", typeof(Sprite))) as Sprite;
			item_GO.transform.Find ("Image").GetComponent<Image> ().SetNativeSize ();
			item_GO.transform.Find ("NumText").GetComponent<Text> ().text = string.Format ("×{0}", smelt);
		}


        /// <summary>
        /// The setter does nothing when the value is unchanged. Otherwise it pushes the daily tab
        /// badge and recomputes the HUD task badge, which depends on both flags.
        /// </summary>
        public bool Daily {
            get { return _daily; }
            set {
                if (_daily == value)
                    return;
                _daily = value;
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Task_Daily.ToString(), _daily);
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_TaskBtn.ToString(), ValidateHUDtask(null));
            }
        }
        /// <summary>
        /// Starts false. Within this class it is only set from claim replies that carry an
        /// assignment block.
        /// </summary>
        bool _daily;
        public bool Achievement {
            get { return _achievement; }
            set {
                if (_achievement == value)
                    return;
                _achievement = value;
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Task_Achievement.ToString(), _achievement);
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_TaskBtn.ToString(), ValidateHUDtask(null));
            }
        }
        bool _achievement;
        /// <summary>
        /// Registers the callbacks that ShowIconTipsController uses to query the badges. Their JSON
        /// argument is ignored, and each returns the current flag.
        /// </summary>
        public void Init() {
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_TaskBtn.ToString(), ValidateHUDtask);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Task_Daily.ToString(), (date) => {
                return Daily;
            });
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Task_Achievement.ToString(), (date) => {
                return Achievement;
            });
        }
        /// <summary>
        /// The HUD badge stays off below the daily task unlock level. Above it, the badge shows
        /// when either tab has something to claim. The argument is not read.
        /// </summary>
        public bool ValidateHUDtask(JsonData jd) {
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.DailyTask).unlock_lv)
                return false;
            return Daily || Achievement;
        }
	}
}
