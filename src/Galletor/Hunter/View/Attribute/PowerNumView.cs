/*
 * Shows a total power value and briefly flashes how much it changed. SetPowerNum compares the new
 * value with the last one it stored, updates the main number, and shows the size of the difference
 * with a plus or minus marker for a set time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Attribute
{
    public class PowerNumView : MonoBehaviour
    {
        public ImgStrView Isv_power; //战力值

        public GameObject PlusNumGO; //战力变化值

        public ImgStrView Isv_addPower; //战力变化值

        /// <summary>
        /// The last power shown. It starts at 0, so the first call reports the whole value as a
        /// rise.
        /// </summary>
        private int _power = 0;

        private void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
            transform.Find("Label").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);            
        }

        public void SetPowerNum(int power, float plusNumShowTime = 1, bool showEffect = true, bool showPlus = true)
        {
            // Stored 1000 and new 1200 give plusVal 200. The main number animates only when the
            // value changed and showEffect is set.
            int plusVal = power - _power;

            Isv_power.SetValue(power, plusVal != 0 && showEffect);

            // Stored before the showPlus check, so the next difference is measured from this value
            // even when no change is shown.
            _power = power;

            if (!showPlus)
            {
                return;
            }

            
            PlusNumGO.gameObject.SetActive(true);
            
            // With plusVal 0 neither marker is switched, so the previous one stays, and 0 is
            // shown.
            if (plusVal > 0)
            {
                PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(true);
                PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(false);
            }
            else if (plusVal < 0)
            {
                PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(false);
                PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(true);
            }

            Isv_addPower.SetValue(Math.Abs(plusVal));

            // Hides the change after plusNumShowTime seconds; every call schedules its own hide.
            M6Main.Instance.DelayExecute(plusNumShowTime, ()=>
            {
                PlusNumGO.gameObject.SetActive(false);
            });
        }
    }
}
