/*
 * Task screen, loaded from its prefab, with daily and achievement tab buttons, a task grid and a
 * task list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Task
{
    [RequirePrefab("GUI/Task/TaskView")]
    public class TaskView : SceneBase
    {

        public Button dailyTaskBtn;
        public Button achievementTaskBtn;

        public GameObject taskGrid;
        public Text icon;

        public List<TaskVO> tasks = new List<TaskVO>();

        protected override void Awake()
        {
            base.Awake();
            // After base.Awake, Find looks up both tab buttons by hierarchy path and replaces
            // whatever was assigned to the fields before.
            dailyTaskBtn = transform.Find("TaskPanel/TopBtn/BtnMask/BtnRect/Grid/DailyTaskBtn").GetComponent<Button>();
            achievementTaskBtn = transform.Find("TaskPanel/TopBtn/BtnMask/BtnRect/Grid/AchievementTaskBtn").GetComponent<Button>();
        }


    }
}
