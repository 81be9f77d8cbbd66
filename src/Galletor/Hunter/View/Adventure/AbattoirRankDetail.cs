using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;


namespace Galletor.Hunter.View.Adventure
{
    /// <summary>
    /// Renders one row of the Abattoir ranking list from an AbattoirMemberVO: the VIP badge, level,
    /// name, fight value, score and rank. All of them are wrapped in one rich-text color chosen by
    /// Init.
    /// </summary>
    public class AbattoirRankDetail : MonoBehaviour
    {
        public GameObject VipGO;
        public Text LevelText;
        public Text NameText;
        public Text BattleNumText;
        public Text ScoreText;
        public Text RankText;

        /// <summary>
        /// With showColor false every field uses the default color. With showColor true, ranks 1, 2
        /// and 3 each get their own color and any other rank gets #FFFFFF. Example: rank 5 with
        /// showColor true shows all fields in #FFFFFF.
        /// </summary>
        public void Init(AbattoirMemberVO info, bool showColor)
        {
            if (info.viplv > 0)
            {
                VipGO.transform.Find("VIP").gameObject.SetActive(false);
                VipGO.transform.Find("VIP2").gameObject.SetActive(true);
            }
            else
            {
                VipGO.transform.Find("VIP").gameObject.SetActive(true);
                VipGO.transform.Find("VIP2").gameObject.SetActive(false);
            }
            // VIP levels above 0 show VIP2 instead of VIP, and the number sprite path is built
            // from the raw level.
            VipGO.transform.Find("Num/0").GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("icon/VipNum/" + info.viplv);

            string color = "#57F10B";
            if (showColor)
            {
                if (info.rank == 1)
                {
                    color = "#FF7800";
                }
                else if (info.rank == 2)
                {
                    color = "#E30BFD";
                }
                else if (info.rank == 3)
                {
                    color = "#57F10B";
                }
                else
                {
                    color = "#FFFFFF";
                }
            }

            LevelText.text = string.Format("<color={0}>{1}级</color>", color, info.lv);
            NameText.text = string.Format("<color={0}>{1}</color>", color, info.name);
            BattleNumText.text = string.Format("<color={0}>{1}</color>", color, info.fightVal);
            ScoreText.text = string.Format("<color={0}>{1}</color>", color, info.score);
            // The rank line's layout comes from the localized "dm" string, which receives the
            // color as {0} and the rank as {1}.
            RankText.text = string.Format(Singleton<LanguageSystem>.Instance.getText("AbattoirRankDetail", "dm"), color, info.rank);
        }
    }
}
