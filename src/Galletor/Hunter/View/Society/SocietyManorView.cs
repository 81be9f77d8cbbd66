/*
 * Drives the society manor screen. It shows the map of manors with a held-count line, and it
 * switches between the team list and the player's own team. Init shows the map, hides both team
 * views, binds the rule button and asks SocietyManorModel for map data. The reply builds one item
 * per manor and fills the held-count text. ShowTeamView picks which team view to activate from the
 * model's hasTeam flag.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Society
{
    public class SocietyManorView : MonoBehaviour
    {
        public Button RuleBtn;
        public Text HoldText;

        public GameObject ScrollGO;
        public GameObject MapGO;
        public SocietyManorTeamView TeamListGO;
        public SocietyManorMyTeam MyTeamGO;

        private Model.Society.SocietyManorModel _model;

        public void Init()
        {
            MapGO.gameObject.SetActive(true);
            TeamListGO.gameObject.SetActive(false);
            MyTeamGO.gameObject.SetActive(false);

            RuleBtn.onClick.RemoveAllListeners();
            RuleBtn.onClick.AddListener(() => { DialogSystem.Instance.ShowLogScrollDialog(Singleton<LanguageSystem>.Instance.getText("SocietyManor", "rule"), Singleton<LanguageSystem>.Instance.getText("SocietyManor", "ruleTitle"), null); });

            // The reply gives the manor entries and the number held, and the text shows that
            // number against the total manor count from the static data.
            _model.InitManorMap((infoList ,holdnum) => { CreateMap(infoList); HoldText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyManor", "holdNum", holdnum, Singleton<StaticHttpData>.Instance.GetManorCount()); });
            SocietyController.Instance.View.OnRefreshOfSeverData();
        }

        /// <summary>
        /// Each entry's sid is used to look up the matching static manor data, which goes to the
        /// item together with the server entry.
        /// </summary>
        private void CreateMap(List<JsonData> infoList)
        {
            foreach (var info in infoList)
            {
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Society/Manor/SocietyManorItem", ScrollGO.transform);
                var mediaData = Singleton<StaticHttpData>.Instance.GetSocietyManorBySid((int)info["sid"]);
                go.GetComponent<SocietyManorItem>().Init(info, mediaData);
            }
        }
        /// <summary>
        /// Each view is activated before its Init runs. Activating the own-team view subscribes it
        /// to model changes in its OnEnable.
        /// </summary>
        public void ShowTeamView(int Sid)
        {
            if (!_model.hasTeam)
            {
                TeamListGO.gameObject.SetActive(true);
                MyTeamGO.gameObject.SetActive(false);
                TeamListGO.Init(Sid);
            }
            else
            {
                // SocietyManorMyTeam.Init calls back into this method when the model reports no
                // team, which switches the display back to the list.
                TeamListGO.gameObject.SetActive(false);
                MyTeamGO.gameObject.SetActive(true);
                MyTeamGO.Init();
            }
        }

        void Awake()
        {
            transform.Find("MainView/TopInfo/TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "tips");
            RuleBtn.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi_guize");
            _model = Singleton<Model.Society.SocietyManorModel>.Instance;
            if (M6Main.Instance.IsPrilerelTV)
            {
                // The scroll content is shrunk to 0.6, and its background is enlarged by 1/0.6
                // (about 1.667), so the background keeps its size: 0.6 × 1.667 ≈ 1.
                ScrollGO.transform.localScale *= 0.6f; ScrollGO.transform.Find("background").localScale /= 0.6f;
            }
        }
    }
}
