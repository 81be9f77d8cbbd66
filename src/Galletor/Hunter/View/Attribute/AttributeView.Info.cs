using System.Text;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Attribute
{
    public partial class AttributeView
    {
        /// <summary>
        /// 全部属性: shows the player's stats in the user detail panel; pressed again, hides it.
        /// </summary>
        private void ShowUserInfo()
        {
            if (!_showUserInfo)
            {
                HideUserInfo();
                return;
            }
            _showUserInfo = false;
            var user = _data.user;
            ShowInfo("UserDetailInfo", user.hp, user.mp, user.attack, user.armor, user.hit, user.dodge, user.crit, user.uncrit);
        }

        /// <summary>
        /// The stats artifact adds, in the artifact detail panel; pressed again, hides it.
        /// </summary>
        private void ShowArtifactInfo(ArtifactVO artifact)
        {
            if (!_showUserInfo)
            {
                HideArtifactInfo();
                return;
            }
            _showUserInfo = false;
            ShowInfo("ArtifactDetailInfo", artifact.hp, artifact.mp, artifact.attack, artifact.armor, artifact.hit, artifact.dodge, artifact.crit, artifact.uncrit);
        }

        /// <summary>
        /// The stats of the god head shown, in the god head detail panel; pressed again, hides it.
        /// </summary>
        private void ShowGodInfo()
        {
            if (!_showUserInfo)
            {
                HideGodInfo();
                return;
            }
            _showUserInfo = false;
            var info = _godHeadInfo.godHood;
            ShowInfo("GodDetailnfo", info.hp, info.mp, info.attack, info.armor, info.hit, info.dodge, info.crit, info.uncrit);
        }

        /// <summary>
        /// Fills the panel's text with one line a stat, each under its common name.
        /// </summary>
        private void ShowInfo(string panel, int hp, int mp, int attack, int armor, int hit, int dodge, int crit, int uncrit)
        {
            LanguageSystem lang = Singleton<LanguageSystem>.Instance;
            StringBuilder text = new StringBuilder();
            text.Append(lang.getText("common", "hp")).Append(" ").Append(hp).Append('\n');
            text.Append(lang.getText("common", "mp")).Append(" ").Append(mp).Append('\n');
            text.Append(lang.getText("common", "attack")).Append(" ").Append(attack).Append('\n');
            text.Append(lang.getText("common", "armor")).Append(" ").Append(armor).Append('\n');
            text.Append(lang.getText("common", "hit")).Append(" ").Append(hit).Append('\n');
            text.Append(lang.getText("common", "dodge")).Append(" ").Append(dodge).Append('\n');
            text.Append(lang.getText("common", "crit")).Append(" ").Append(crit).Append('\n');
            text.Append(lang.getText("common", "uncrit")).Append(" ").Append(uncrit);

            var go = CachedTransform.Find(panel).gameObject;
            go.SetActive(true);
            go.transform.Find("Text").GetComponent<Text>().text = text.ToString();
        }
    }
}
