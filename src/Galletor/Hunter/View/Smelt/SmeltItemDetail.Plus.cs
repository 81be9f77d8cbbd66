using UnityEngine.UI;

namespace Galletor.Hunter.View.Smelt
{
    public partial class SmeltItemDetail
    {
        /// <summary>
        /// Shows the pulsing plus of an empty slot, or hides it. Hidden, its fade loop stops at
        /// the next turn; shown again while the loop still runs, no second loop starts.
        /// </summary>
        private void ToShowPlus(bool show)
        {
            Image plus = transform.Find("Image").GetComponent<Image>();
            bool running = DoTweenOn;
            DoTweenOn = show;
            plus.gameObject.SetActive(show);
            if (show && !running)
            {
                HidePlus();
            }
        }
    }
}
