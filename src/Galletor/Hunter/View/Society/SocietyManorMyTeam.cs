/*
 * Shows the player's current manor team: the member list, the team score and the team buttons.
 * While enabled it redraws through Init whenever the shared SocietyManorModel raises ChangedEvent.
 * When the model reports no team, it hands control back to the manor panel to show the team list
 * for the current map.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.View.Society
{
    public class SocietyManorMyTeam : MonoBehaviour
    {
        public GameObject TeamGrid;
        public Button StartBattleBtn, ExitTeamBtn;
        public Text ScoreText;

        private Model.Society.SocietyManorModel _model;

        /// <summary>
        /// Relies on Awake having set _model. Unity runs Awake before the first OnEnable, so the
        /// subscription has a model to attach to.
        /// </summary>
        void OnEnable()
        {
            _model.ChangedEvent += Init;
        }
        /// <summary>
        /// Unsubscribing while disabled keeps hidden instances from redrawing on model changes.
        /// </summary>
        void OnDisable()
        {
            _model.ChangedEvent -= Init;
        }
        void Awake()
        {
            StartBattleBtn.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi_kszd");
            ExitTeamBtn.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-tuichuduiwu");
            _model = Singleton<Model.Society.SocietyManorModel>.Instance;
        }
        public void Init()
        {
            // With no team there is nothing to list. The panel's ShowTeamView then shows the team
            // list for the current map.
            if (!_model.hasTeam)
            {
                SocietyController.Instance.View.SocietyManorPanel.ShowTeamView(_model.GetCurrentMap());
                return;
            }
            // The grid is cleared before rebuilding, so each redraw shows exactly the current
            // members.
            TeamGrid.transform.DestoryAllChildren();
            foreach (var item in _model.TeamMemberList.memberList)
            {
                GameObject go = DisplayUtils.CreateUiToParent("GUI/SOciety/Manor/ManorTeamMemberDetail", TeamGrid.transform);
                go.GetComponent<ManorTeamMember>().Init(item, _model.GetLeaderId());
            }
            ScoreText.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "teamScore") + "\n" +_model.TeamMemberList.score;
            SetButton();
        }
        private void SetButton()
        {
            // The leader id is compared as a string with the player's Uid. Only the leader sees
            // the start button, and only the leader's button is bound to StartMatch.
            if (_model.GetLeaderId().ToString() == Singleton<Model.User.UserModel>.Instance.Uid)
            {
                StartBattleBtn.gameObject.SetActive(true);
                StartBattleBtn.onClick.RemoveAllListeners();
                StartBattleBtn.onClick.AddListener(() => { _model.StartMatch(); });
            }
            else
            {
                StartBattleBtn.gameObject.SetActive(false);
            }
            // Listeners are cleared on each Init because Init can run many times through
            // ChangedEvent.
            ExitTeamBtn.onClick.RemoveAllListeners();
            ExitTeamBtn.onClick.AddListener(_model.ExitTeam);
        }
    }
}
