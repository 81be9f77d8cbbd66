using DG.Tweening;
using UnityEngine;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Martial
{
    public partial class RegulatingDetail
    {
        private const string ACUPOINT_PATH = "GUI/Martial/AcupointView";
        /// <summary>
        /// A meridian shown with isMove slides in from this far to the side: from the right when
        /// the player went on (_fromLeft), from the left when going back.
        /// </summary>
        private const float MOVE_OFFSET = 640f;
        private const float MOVE_TIME = 0.3f;

        /// <summary>
        /// 显示经脉: draws the points of meridian sid where the table puts them, lit (1) when
        /// opened, marked (2) when the next to open, else dark (0), with its title and line, and
        /// sets the arrows for it.
        /// </summary>
        private void ShowMeridians(int sid, bool isMove)
        {
            MeridiansVO meridian = StaticHttpData.Instance.GetMeridiansBySid(sid);
            if (meridian == null)
                return;

            TitleImg.sprite = ResourcesUtil.LoadSprite(ResourceManager.GetPath(false, true, "Martial/meridian_" + sid));
            RegulatingLine.GetComponent<UnityEngine.UI.Image>().sprite = ResourcesUtil.LoadSprite(ResourceManager.GetPath(false, true, "Martial/line_" + sid));

            // A point's sid is its meridian's sid times 1000 plus its place, so the meridian's
            // points are its first one (1001 for meridian 1) and its next_ids while they stay in it.
            RegulatingPont.transform.DestoryAllChildren();
            AcupointVO acupoint = StaticHttpData.Instance.GetAcupointBySid(sid * 1000 + 1);
            while (acupoint != null && acupoint.sid / 1000 == sid)
            {
                GameObject point = DisplayUtils.CreateUiToParent(ACUPOINT_PATH, RegulatingPont.transform);
                point.name = acupoint.sid.ToString();
                point.transform.localPosition = new Vector3(acupoint.x, acupoint.y, 0);

                int state = 0;
                if (_hasRewardSids != null && _hasRewardSids.Contains(acupoint.sid))
                    state = 1;
                else if (acupoint.sid == _nextAcupoint)
                    state = 2;
                point.GetComponent<AcupointView>().Init(acupoint, state);

                acupoint = acupoint.next_id == 0 ? null : StaticHttpData.Instance.GetAcupointBySid(acupoint.next_id);
            }

            if (isMove)
            {
                Transform content = RegulatingPont.transform;
                Vector3 place = content.localPosition;
                content.localPosition = place + new Vector3(_fromLeft ? MOVE_OFFSET : -MOVE_OFFSET, 0, 0);
                content.DOLocalMove(place, MOVE_TIME);
            }

            SetButton();
        }
    }
}
