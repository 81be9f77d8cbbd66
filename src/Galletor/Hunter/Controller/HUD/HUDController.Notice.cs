using DG.Tweening;
using UnityEngine;

namespace Galletor.Hunter.Controller.HUD
{
    public partial class HUDController
    {
        /// <summary>
        /// A broadcast crosses the top bar NOTICE_SHOW_TIMES times, NOTICE_SCROLL_TIME each, from
        /// NOTICE_START_X to past its own width on the left.
        /// </summary>
        private const int NOTICE_SHOW_TIMES = 2;
        private const float NOTICE_SCROLL_TIME = 8f;
        private const float NOTICE_START_X = 320f;

        /// <summary>
        /// 播放广播: the player's name and society make way for the broadcast; when it has
        /// crossed enough times the next one waiting plays.
        /// </summary>
        private void ShowNotice(string noticeText)
        {
            View.Txt_SocietyName.gameObject.SetActive(false);
            View.VipIcon.gameObject.SetActive(false);
            View.NoticeText.text = noticeText;

            Transform text = View.NoticeText.transform;
            float y = text.localPosition.y;
            text.localPosition = new Vector3(NOTICE_START_X, y, 0);
            text.DOLocalMove(new Vector3(-NOTICE_START_X - View.NoticeText.preferredWidth, y, 0), NOTICE_SCROLL_TIME)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    showNoticeTimes++;
                    if (showNoticeTimes < NOTICE_SHOW_TIMES)
                    {
                        ShowNotice(noticeText);
                        return;
                    }
                    noticeList.RemoveAt(0);
                    closeNotice();
                    if (noticeList.Count > 0)
                    {
                        ShowNotice(noticeList[0]);
                    }
                });
        }
    }
}
