using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Controller.Smelt
{
    public partial class SmeltResultDialog
    {
        private const string LABEL_PATH = "GUI/Smelt/SmeltResultLabel";
        /// <summary>
        /// A label rises this far in LABEL_RISE_TIME as it comes; the labels still shown move up
        /// by LABEL_SPACE for it.
        /// </summary>
        private const float LABEL_RISE = 40f;
        private const float LABEL_RISE_TIME = 0.3f;
        private const float LABEL_SPACE = 36f;

        /// <summary>
        /// Shows text in color as the newest line of the result, then goes on with the next item
        /// of the queue (ShowList).
        /// </summary>
        private void CreateLabel(string text, Color color)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).localPosition += new Vector3(0, LABEL_SPACE, 0);
            }

            GameObject go = DisplayUtils.CreateUiToParent(LABEL_PATH, transform);
            Text label = go.GetComponentInChildren<Text>();
            label.text = text;
            label.color = color;
            go.transform.localPosition = new Vector3(0, -LABEL_RISE, 0);
            go.transform.DOLocalMove(Vector3.zero, LABEL_RISE_TIME).OnComplete(() => ShowList(label));
        }
    }
}
