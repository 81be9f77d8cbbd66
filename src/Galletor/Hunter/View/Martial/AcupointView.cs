/*
 * Shows one acupoint on the martial screen: a state icon plus a name label placed left or right of
 * it, both opening a tips dialog. Init stores the AcupointVO and must run before any click,
 * because the name, position, dialog text and effect list all read it. SetState can also be called
 * alone to change the icon later, and it records the state that the click handler uses to pick the
 * activation wording. The dialog text combines the name, activation status, a colour chosen by
 * comparing the user's level with the point's unlock level, the unlock level, the chance and a
 * list of positive stat bonuses.
 */
using Galletor.Hunter.Model.User;
using Galletor.Framework.Log;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Martial
{
    public class AcupointView : MonoBehaviour
    {
        public Image PointImage;
        public Text PointName;
        private AcupointVO _acupointInfo;

        /// <summary>
        /// Holds the last value passed to SetState, even one that falls through to the error
        /// branch; ClickBtn treats only 1 as activated.
        /// </summary>
        private int status;

        public void Init(AcupointVO info, int state)
        {
            _acupointInfo = info;
            SetName();
            SetState(state);

            // Listeners are cleared before adding so calling Init again on a reused view does not
            // stack duplicate click handlers.
            PointImage.GetComponent<Button>().onClick.RemoveAllListeners();
            PointImage.GetComponent<Button>().onClick.AddListener(ClickBtn);
            PointName.transform.Find("Image").GetComponent<Button>().onClick.RemoveAllListeners();
            PointName.transform.Find("Image").GetComponent<Button>().onClick.AddListener(ClickBtn);
        }

        private void SetName()
        {
            PointName.text = _acupointInfo.name;
            int offset;
            // Half the label's preferred width plus 30 keeps the text clear of the icon: an
            // 80-pixel name gives offset 70, so z 1 puts it at -70 and z 2 at +70. Any other z
            // leaves the label where it already was.
            offset = 30 + (int)PointName.preferredWidth / 2;
            if (_acupointInfo.z == 1)
            {
                PointName.transform.localPosition = new Vector3(-offset, 0);
            }
            else if(_acupointInfo.z == 2)
            {
                PointName.transform.localPosition = new Vector3(offset, 0);
            }
        }

        /// <summary>
        /// 这个方法做的是比较丑的，为法驼和劲道UI写的简易方法
        /// </summary>
        public void SetState(int state)
        {
            status = state;

            string url;
            switch (state)
            {
                // 未激活
                case 0:
                    url = "icon/Regulating/Regulating_3";
                    break;
                // 已激活
                case 1:
                    url = "icon/Regulating/Regulating_1";
                    break;
                // 可激活
                case 2:
                    url = "icon/Regulating/Regulating_2";
                    break;
                // An unknown state is logged and the sprite is left unchanged.
                default:
                    MLogger.LogError("regulating state error");
                    return;
            }
            PointImage.overrideSprite = ResourcesUtil.LoadSprite(url);
        }
        /// <summary>
        /// 点击穴点的显示界面
        /// </summary>
        private void ClickBtn()
        {
            string info = _acupointInfo.name;
            // States 0 and 2, and any invalid value, all get the not-activated wording.
            if (status == 1)
            {
                info += LanguageSystem.Instance.getText("martial","activate");
            }
            else
            {
                info += LanguageSystem.Instance.getText("martial", "not activate");
            }
            info += "\n";
            string color;
            // The colour passed to the replace text depends only on whether the user's level is
            // below the point's unlock level.
            if (UserModel.Instance.Level < _acupointInfo.unlock)
            {
                color = "E41401";
            }
            else
            {
                color = "57F10B";
            }
            info +=
                LanguageSystem.Instance.getReplaceTxt("martial","regulating point", getEffectString(),
                    color, _acupointInfo.unlock,
                    _acupointInfo.chance);
            Framework.Dialog.DialogSystem.Instance.ShowTipsDialog(info,300);
        }

        /// <summary>
        /// 显示穴点效果
        /// </summary>
        /// <returns></returns>
        private string getEffectString()
        {
            string result = string.Empty;
            if (_acupointInfo.hp > 0)
            {
                // Each positive stat adds a line of localized label, plus sign and value, in fixed
                // order; for hp 50 and attack 10 the result is the hp line then the attack line,
                // with the final newline trimmed below.
                result += LanguageSystem.Instance.getText("common", "hp") + "+" + _acupointInfo.hp + "\n";
            }
            if (_acupointInfo.mp >0)
            {
                result += LanguageSystem.Instance.getText("common", "mp") + "+" + _acupointInfo.mp + "\n";
            }
            if (_acupointInfo.attack>0)
            {
                result += LanguageSystem.Instance.getText("common", "attack") + "+" + _acupointInfo.attack + "\n";
            }
            if (_acupointInfo.armor>0)
            {
                result += LanguageSystem.Instance.getText("common", "armor") + "+" + _acupointInfo.armor + "\n";
            }
            if (_acupointInfo.hit>0)
            {
                result += LanguageSystem.Instance.getText("common", "hit") + "+" + _acupointInfo.hit + "\n";
            }
            if (_acupointInfo.dodge>0)
            {
                result += LanguageSystem.Instance.getText("common", "dodge") + "+" + _acupointInfo.dodge + "\n";
            }
            if (_acupointInfo.crit>0)
            {
                result += LanguageSystem.Instance.getText("common", "crit") + "+" + _acupointInfo.crit + "\n";
            }
            if (_acupointInfo.uncrit>0)
            {
                result += LanguageSystem.Instance.getText("common", "uncrit") + "+" + _acupointInfo.uncrit + "\n";
            }
            // If every stat is zero or below, result is empty and is returned as it is.
            return result.Length > 0 ? result.Substring(0,result.Length - 1) : result;
        }
    }
}
