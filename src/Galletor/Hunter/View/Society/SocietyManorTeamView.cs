/*
 * Lists the open teams for one manor map, ten per page, and lets the player create a team or join
 * one. Init records the map id in the shared model, resets to the first page and requests the team
 * list from the server. When the reply arrives, SetList draws the current page. The arrow buttons
 * move the page and redraw. Joining and creating go through SocietyManorModel, using a password
 * prompt when the team has a password.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Adventure;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.View.Society
{
    public class SocietyManorTeamView : MonoBehaviour
    {
        public GameObject TeamGrid;
        public Text TitleText;
        public Button CreateTeamBtn;
        public Text PageText;
        public Button LeftBtn, RightBtn;

        /// <summary>
        /// Filled only by the server reply in Init. SetList reads it, so drawing waits for that
        /// reply.
        /// </summary>
        private List<SocietyManorTeamVO> _SMTeamList;
        /// <summary>
        /// Zero-based page index. PageText shows it plus one.
        /// </summary>
        private int page;
        private int sid;

        public void Init(int sid)
        {
            SocietyManorVO info = Singleton<StaticHttpData>.Instance.GetSocietyManorBySid(sid);
            Singleton<Model.Society.SocietyManorModel>.Instance.SetCurrentMap(sid);
            TitleText.text = info.name;
            this.sid = sid;
            // Each Init starts on the first page, even when it is called again for the same map.
            page = 0;

            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(LeftClick);
            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(RightClick);

            WWWForm wForm = new WWWForm();
            wForm.AddField("sid", sid);
            // The reply's list is converted to team records, and then the first page is drawn.
            HTTP.JsonAct("?act=GulidFight.getTeamList", wForm, ret =>
            {
                _SMTeamList = ret.data["list"].GetType<SocietyManorTeamVO[]>().ToList();
                SetList();
            }, true, false);

            CreateTeamBtn.onClick.RemoveAllListeners();
            CreateTeamBtn.onClick.AddListener(CreateTeamClick);
        }
        private void SetList()
        {
            PageText.text = (page + 1).ToString();
            LeftBtn.gameObject.SetActive(true);
            RightBtn.gameObject.SetActive(true);

            // The left arrow is hidden on the first page.
            if (page < 1)
            {
                LeftBtn.gameObject.SetActive(false);
            }
            // (Count - 1) / 10 is the last page index. With 25 teams it is 24 / 10 = 2, so the
            // right arrow hides on page 2. With 0 teams, -1 / 10 truncates to 0, so it hides at
            // once.
            if (page >= (_SMTeamList.Count - 1) / 10)
            {
                RightBtn.gameObject.SetActive(false);
            }

            TeamGrid.transform.DestoryAllChildren();
            for (int i = 0; i < 10; i++)
            {
                // Stops early on a partial last page. With 25 teams, page 2 draws only indices 20
                // to 24.
                if (page * 10 + i >= _SMTeamList.Count) { break; }

                GameObject go = DisplayUtils.CreateUiToParent("GUI/Society/Manor/ManorTeamItem", TeamGrid.transform);
                go.GetComponent<ManorTeamItem>().Init(_SMTeamList[page * 10 + i], AddTeamClick);
            }
        }
        private void LeftClick()
        {
            page--;
            SetList();
        }
        private void RightClick()
        {
            page++;
            SetList();
        }
        private void CreateTeamClick()
        {
            ManorCreateTeamDlg dlg = ManorCreateTeamDlg.Create();
            dlg.Btn_Create.onClick.AddListener(() =>
            {
                string strpower = dlg.Input_Power.text.Trim();
                // An empty power field means a requirement of 0. Any other text goes through
                // int.Parse.
                int power = string.IsNullOrEmpty(strpower) ? 0 : int.Parse(strpower);
                string pswd = dlg.Input_Pswd.text.Trim();
                if (string.IsNullOrEmpty(pswd)) { pswd = string.Empty; }

                // The dialog closes after the request is passed to the model. Any refresh comes
                // from the model.
                Singleton<Model.Society.SocietyManorModel>.Instance.CreateTeam(sid, power, pswd);
                dlg.close();
            });
            DialogSystem.Instance.Show(dlg);
        }
        private void AddTeamClick(SocietyManorTeamVO info)
        {
            // A haspasswd of 0 means the team is open, so the join is sent at once with an empty
            // password.
            if (info.haspasswd == 0)
            {
                Singleton<Model.Society.SocietyManorModel>.Instance.AddTeam(info.teamId, string.Empty);
            }
            else
            {
                // Otherwise the player is prompted for the password, and the join is sent with
                // whatever they enter.
                DialogSystem.Instance.ShowInputDialog(
                    Singleton<LanguageSystem>.Instance.getText("MainInterFaceView", "input_pwd"),
                    Singleton<LanguageSystem>.Instance.getText("MainInterFaceView", "team_pwd"),
                    4,
                    pwd => { Singleton<Model.Society.SocietyManorModel>.Instance.AddTeam(info.teamId, pwd); },
                    null);
            }
        }

        void Awake()
        {
            CreateTeamBtn.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi_chuangjianduiwu");
        }
    }
}
