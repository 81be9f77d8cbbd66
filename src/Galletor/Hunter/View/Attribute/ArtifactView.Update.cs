using DG.Tweening;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Attribute
{
    public partial class ArtifactView
    {
        /// <summary>
        /// How far the gain of blessing rises above the bar before it goes.
        /// </summary>
        private const float ADD_RISE = 60f;
        private const float ADD_TIME = 0.8f;

        /// <summary>
        /// The artifact of the tab shown, as the player has it now: its power, rank, the blessing
        /// gathered towards the next rank and what the next advance costs. isChange animates what
        /// changed since the last time (the bar, the power and the blessing gained).
        /// </summary>
        public void UpdateArtifact(bool isChange = false)
        {
            int id = GetArtifactId();
            ArtifactVO vo = Singleton<StaticHttpData>.Instance.GetArtifact(id);
            if (vo == null)
                return;

            Isv_power.SetValue(_userModel.MilitaryPower, isChange, ImgStrView.PivotType.Middle);
            Img_ArtifactName.text = Singleton<Framework.Language.LanguageSystem>.Instance.getText("button", "name_" + vo.sid);
            UVI_ArtifactAdvanceLevel.SetCur(vo.level);

            int current;
            int tmpSch;
            GetSchedule(out current, out tmpSch);
            _lastProgessValue = _curProgessValue;
            _curProgessValue = current;
            SetProgress(current, tmpSch, vo.schedule_max, isChange);
            if (isChange && _curProgessValue > _lastProgessValue)
                ShowAdd(_curProgessValue - _lastProgessValue);

            // The last rank has no next one: nothing is left to pay for.
            bool canAdvance = vo.next_id != 0;
            Btn_Advance.gameObject.SetActive(canAdvance);
            Btn_AutoAdvance.gameObject.SetActive(canAdvance);
            Btn_DiamondAdvance.gameObject.SetActive(canAdvance);
            gold.text = vo.cop_num.ToString();
            long owned = PackageModel.Instance.GetItemNumById(vo.item_id, true) + PackageModel.Instance.GetItemNumById(vo.item2_id, true);
            Txt_Consume.text = string.Format("{0}/{1}", owned, vo.item_num);
            ItemVO item = Singleton<StaticHttpData>.Instance.GetItem(vo.item_id);
            if (item != null)
                SetStroneInfo(Strone, item, vo.item_num);

            ui3dCamera.ShowArtifact(_type + "_rank" + vo.level, new Vector3(0, -1f, 10f), Quaternion.identity, this, 0);
        }

        private int GetArtifactId()
        {
            switch (_type)
            {
                case ArtifactType.eternal:
                    return _userModel.Eternal;
                case ArtifactType.mount:
                    return _userModel.Mount;
                default:
                    return _userModel.Likewise;
            }
        }

        /// <summary>
        /// The blessing gathered for the tab's artifact, and the part of it gained today.
        /// </summary>
        private void GetSchedule(out int current, out int tmpSch)
        {
            switch (_type)
            {
                case ArtifactType.eternal:
                    current = _userModel.ArtifactValues.eternalsch;
                    tmpSch = _userModel.ArtifactValues.tmpeternalsch;
                    break;
                case ArtifactType.mount:
                    current = _userModel.ArtifactValues.mountsch;
                    tmpSch = _userModel.ArtifactValues.tmpmountsch;
                    break;
                default:
                    current = _userModel.ArtifactValues.likewisesch;
                    tmpSch = _userModel.ArtifactValues.tmplikewisesch;
                    break;
            }
        }

        /// <summary>
        /// The blessing just gained rises from the bar and goes.
        /// </summary>
        private void ShowAdd(int add)
        {
            if (_addTweener != null)
                _addTweener.Kill();
            Isv_Add.transform.localPosition = _isvAddInitPosition;
            Isv_Add.gameObject.SetActive(true);
            Isv_Add.SetValue(add, false, ImgStrView.PivotType.Left);
            _addTweener = Isv_Add.transform.DOLocalMove(_isvAddInitPosition + new Vector3(0, ADD_RISE, 0), ADD_TIME);
            _addTweener.OnComplete(ENextToHide);
        }
    }
}
