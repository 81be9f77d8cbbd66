using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Society
{
    /// <summary>
    /// One territory on the manor map, placed at its map position. It names the guild holding it,
    /// and a click opens its teams.
    /// </summary>
    public class SocietyManorItem : MonoBehaviour
    {
        public Text NameText;
        public Text HolderText;
        public Button MapBtn;

        private SocietyManorVO _mediaData;

        public void Init(JsonData info, SocietyManorVO mediaData)
        {
            _mediaData = mediaData;
            transform.localPosition = new Vector3(mediaData.x, mediaData.y);
            NameText.text = string.Format("{0} Lv{1}", mediaData.name, mediaData.lv);
            // A territory nobody holds has no sociatyName.
            HolderText.text = info["sociatyName"] != null
                ? (string)info["sociatyName"]
                : Singleton<LanguageSystem>.Instance.getText("SocietyManor", "noHolder");

            MapBtn.onClick.RemoveAllListeners();
            MapBtn.onClick.AddListener(OpenTeams);
        }

        private void OpenTeams()
        {
            Singleton<SocietyManorModel>.Instance.SetCurrentMap(_mediaData.sid);
            SocietyController.Instance.View.SocietyManorPanel.ShowTeamView(_mediaData.sid);
        }
    }
}
