/*
 * Shows one god stone's icon and level and opens its sacrifice dialog when clicked. SetGodStone
 * stores the level data and experience, picks the icon from data_type and greys it below level 1.
 * The click passes SetGodStone as the dialog's callback, so a sacrifice that changes level or
 * experience redraws this same icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Attribute;

namespace Galletor.Hunter.View.Martial
{
    public class GodSacrificeItem : MonoBehaviour
    {
        public Image GodStoneImg;
        public Text LevelText;

        private GodSacrificeVO _godStoneInfo;
        private int _godStoneExp;
        public void SetGodStone(GodSacrificeVO info,int exp)
        {
            _godStoneInfo = info;
            _godStoneExp = exp;
            GodStoneImg.overrideSprite = ResourcesUtil.LoadSprite("icon/Sacrifice/shenshi_" + _godStoneInfo.data_type);
            LevelText.text = string.Format("{0}级",_godStoneInfo.lv);

            if (_godStoneInfo.lv < 1)
            {
                Material greyM = Resources.Load<Material>("Materials/Grey Material");
                GodStoneImg.material = greyM;
            }
            else
            {
                GodStoneImg.material = null;
            }

            // Cleared before adding so repeated SetGodStone calls, including those from the dialog
            // callback, keep a single click handler.
            GodStoneImg.GetComponent<Button>().onClick.RemoveAllListeners();
            GodStoneImg.GetComponent<Button>().onClick.AddListener(ClickStone);
        }

        /// <summary>
        /// 点击图标，出现神石的祭祀详情面板
        /// </summary>
        private void ClickStone()
        {
            DialogSystem.Instance.ShowGodSacrificeDialog(_godStoneInfo.id, _godStoneExp,SetGodStone);
        }
    }
}
