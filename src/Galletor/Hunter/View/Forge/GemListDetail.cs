/*
 * Fills one row of a gem list: the item's icon, a frame sprite chosen by quality with an extra
 * effect for qualities 3 to 5, its name, and either its level or its owned count. Init stores the
 * item and the mode before calling SetIcon, which reads both. It then wires the choose button so a
 * click hands the item back through the caller's callback.
 */
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Forge
{
    public class GemListDetail : MonoBehaviour
    {
        public UIUVEffectItem Effect;
        public Image _img_N;

        /// <summary>
        /// 物品Icon
        /// </summary>
        public Image IconImage;

        /// <summary>
        /// 物品等级或数量
        /// </summary>
        public Text LevelText;

        /// <summary>
        /// 名字
        /// </summary>
        public Text GemNameText;

        /// <summary>
        /// 选择按钮
        /// </summary>
        public Button ChooseBtn;

        /// <summary>
        /// 物品数据
        /// </summary>
        private PackageInfoVO _item;
        /// <summary>
        /// True for compose mode, which shows the Compose marker and an owned count instead of the
        /// ChooseIcon marker and a level.
        /// </summary>
        private bool _isCompose = false;

        public void Init(PackageInfoVO item, System.Action<PackageInfoVO> callback, bool isCompose = false)
        {
            _isCompose = isCompose;
            _item = item;
            SetIcon();
            GemNameText.text = _item.ItemVO.name;
            // Both markers are hidden first so only the one for the current mode ends up active,
            // even if this row was set up earlier in the other mode.
            ChooseBtn.transform.Find("Compose").gameObject.SetActive(false);
            ChooseBtn.transform.Find("ChooseIcon").gameObject.SetActive(false);
            if (_isCompose)
            {
                ChooseBtn.transform.Find("Compose").gameObject.SetActive(true);
            }
            else
            {
                ChooseBtn.transform.Find("ChooseIcon").gameObject.SetActive(true);
            }

            // The lambda reads the _item field at click time, so it passes the item from the most
            // recent Init.
            ChooseBtn.onClick.AddListener(() =>
            {
                callback(_item);
            });

            this.transform.Find("Info").GetComponent<Text>().text = LanguageSystem.Instance.getText("mosaic", "currentGem");
        }

        private void SetIcon()
        {
            IconImage.overrideSprite = ResourcesUtil.LoadSprite("icon/" + _item.ItemVO.icon);

            // The frame starts as the icon/0 sprite; a quality outside 1 to 5 matches no case
            // below and keeps it.
            Effect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
            if(Effect != null)
            {
                // Clears any effect from an earlier setup, so a lower-quality item does not keep
                // one.
                Effect.DestoryEffect();
            }
            
            switch (_item.ItemVO.quality)
            {
                case 1:
                    Effect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    Effect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    Effect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    // Qualities 3 to 5 also configure the effect with their own texture; quality 5
                    // uses scale 2 instead of 1.2.
                    Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                    //效果
                    break;
                case 4:
                    Effect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                    //效果
                    break;
                case 5:
                    Effect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2f, 2f, 2f), 16, 14, true);
                    //效果
                    break;
            }
            // For example, level 3 shows 3级, while in compose mode num 5 shows an orange ×5.
            if(!_isCompose)
            {
                LevelText.text = _item.ItemVO.level + "级";
            }
            else
            {
                LevelText.text = "<color=#FF7800>×" + _item.num + "</color>";
            }
            
        }
    }
}
