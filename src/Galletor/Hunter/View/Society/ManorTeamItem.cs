using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Society
{
    /// <summary>
    /// One team of a territory's team list: its leader, power needed, members and lock.
    /// </summary>
    public class ManorTeamItem : MonoBehaviour
    {
        public Text LeaderText;
        public Text FightValText;
        public Text MemberText;
        public GameObject LockGO;
        public Button JoinBtn;

        /// <summary>
        /// joinClick gets the team when the row is clicked.
        /// </summary>
        public void Init(SocietyManorTeamVO info, Action<SocietyManorTeamVO> joinClick)
        {
            LeaderText.text = string.Format("{0} {1} {2}级", info.officeString, info.leaderName, info.leaderlv);
            FightValText.text = info.fightVal.ToString();
            MemberText.text = (info.members != null ? info.members.Length : 0).ToString();
            LockGO.SetActive(info.haspasswd != 0);

            JoinBtn.onClick.RemoveAllListeners();
            JoinBtn.onClick.AddListener(() => joinClick(info));
        }
    }
}
