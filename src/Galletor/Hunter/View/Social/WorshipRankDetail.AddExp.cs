using DG.Tweening;
using UnityEngine;

namespace Galletor.Hunter.View.Social
{
    public partial class WorshipRankDetail
    {
        /// <summary>
        /// Floats "+exp" up over the row and fades it out, then hides the text where it started.
        /// </summary>
        private void ShowAddExp(string exp)
        {
            AddExpText.gameObject.SetActive(true);
            AddExpText.text = "+" + exp;

            var pos = AddExpText.rectTransform.anchoredPosition;
            var color = AddExpText.color;
            AddExpText.rectTransform.DOAnchorPosY(pos.y + 60f, 0.8f);
            AddExpText.DOColor(new Color(color.r, color.g, color.b, 0f), 0.5f).SetDelay(0.5f).OnComplete(() =>
            {
                AddExpText.rectTransform.anchoredPosition = pos;
                AddExpText.color = color;
                AddExpText.gameObject.SetActive(false);
            });
        }
    }
}
