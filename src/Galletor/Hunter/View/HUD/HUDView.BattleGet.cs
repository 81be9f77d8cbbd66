using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.HUD
{
    public partial class HUDView
    {
        /// <summary>
        /// What a battle gave stays BATTLE_GET_TIME on the HUD, then fades out in
        /// BATTLE_GET_FADE_TIME.
        /// </summary>
        private const float BATTLE_GET_TIME = 2f;
        private const float BATTLE_GET_FADE_TIME = 0.5f;

        /// <summary>
        /// 战斗收获: shows text (one gain a line) over the bottom bar; nothing when it is empty.
        /// </summary>
        public void ShowBattleGet(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            GameObject panel = CachedTransform.Find("BattleGet").gameObject;
            Text label = panel.transform.Find("Text").GetComponent<Text>();
            label.text = text.TrimEnd('\n');
            label.color = new Color(label.color.r, label.color.g, label.color.b, 1f);
            panel.SetActive(true);
            label.DOFade(0f, BATTLE_GET_FADE_TIME).SetDelay(BATTLE_GET_TIME).OnComplete(() => panel.SetActive(false));
        }
    }
}
