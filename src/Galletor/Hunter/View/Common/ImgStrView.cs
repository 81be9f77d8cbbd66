/*
 * Shows a number or string as a row of image digits built from unitPrefab and placed under this
 * object with a chosen pivot. SetValue(long) either rebuilds the row or, when a row exists and the
 * digit count is unchanged, tweens the number over one second. The tween works by switching which
 * digit image is active in each slot. The last long passed is kept in _intValue and exposed
 * through value.
 */
using UnityEngine;
using DG.Tweening;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Common
{
    public class ImgStrView : MonoBehaviour
    {
        public enum PivotType
        {
            Left,
            Middle,
            Right
        }

        public GameObject unitPrefab;

        public Vector3 localScale = Vector3.one;

        private RectTransform _numTran;
        private long _intValue;
        private long _effectValue;
        private PivotType _type;

        public string value
        {
            get 
            {
                return _intValue.ToString();
            }
        }

        public void SetValue(long ivalue, bool effect = true, PivotType type = PivotType.Left) 
        {
            _type = type;
            DOTween.Kill(this);
            // A tween needs equal lengths because slots are only switched, never added: 120 to 345
            // animates, but 99 to 100 rebuilds. The string overload does not update _intValue, so
            // this check compares against the last long set.
            if (effect && _numTran != null && ivalue.ToString().Length == _intValue.ToString().Length)
            {
                _effectValue = _intValue;
                DOTween.To(() => _effectValue, x => 
                {
                    _effectValue = x;
                    SetEqualLengthIntValue(_effectValue.ToString()); 
                }, ivalue, 1f).SetTarget(this);
            }
            else
            {
                SetValue(ivalue.ToString(), _type);
            }
            _intValue = ivalue;
        }

        private void SetEqualLengthIntValue(string valueStr)
        {
            if (_numTran == null)
            {
                return;
            }

            char[] cs = valueStr.ToCharArray();
            for (int i = 0; i < cs.Length; i++)
            {
                // Expects slot children named "0", "1" and so on, each holding one child per
                // character named by that character; for "345", slot "0" activates its child "3".
                var num = _numTran.Find(i.ToString());
                DisplayUtils.ActiveAllChild(num, false);
                num.Find(cs[i].ToString()).gameObject.SetActive(true);
            }
        }

        public void SetValue(string strValue, PivotType type = PivotType.Left)
        {
            if (_numTran != null)
            {
                Destroy(_numTran.gameObject);
            }
            _type = type;
            createImg(strValue);
        }

        public void SetLocalScale(Vector3 value)
        {
            localScale = value;
            if (_numTran != null)
            {
                _numTran.localScale = localScale;
            }
        }

        private void createImg(string value)
        {
            if (unitPrefab == null || string.IsNullOrEmpty(value))
            {
                return;
            }

            var go = DisplayUtils.CreateStrGameObj(unitPrefab, value);
            _numTran = go.transform as RectTransform; 
            _numTran.SetParent(transform);
            
            // The pivot decides which edge sits on this object's origin once localPosition is
            // zeroed: Left keeps the left edge fixed so the row grows rightward, and Right keeps
            // the right edge fixed.
            if (_type == PivotType.Left)
            {
                _numTran.pivot = new Vector2(0, 0.5f);
            }
            else if (_type == PivotType.Middle)
            {
                _numTran.pivot = new Vector2(0.5f, 0.5f);
            }
            else if (_type == PivotType.Right)
            {
                _numTran.pivot = new Vector2(1, 0.5f);
            }

            _numTran.localPosition = Vector3.zero;
            _numTran.localScale = localScale;
        }

        // Use this for initialization
        void Start()
        {

        }
    }
}
