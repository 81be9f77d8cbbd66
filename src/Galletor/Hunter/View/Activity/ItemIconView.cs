/*
 * Draws one item slot: the icon sprite, a quality-coloured frame with an optional animated effect,
 * count or level text, an 'N' badge and a blinking new-item marker. Init fills the slot from a
 * PackageInfoVO, while InitAddIcon, SetNoneIcon and hideGodHeadEquipIcon turn it into an empty
 * slot. All of them start with SetMode, which resets visibility and the frame so a reused slot
 * carries nothing over. SetExtraData stores a payload that click handlers read at click time, and
 * it may set the badge by comparing gem power. The marker's fade loop runs only while isShow is
 * true.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Package;
using System.Collections.Generic;
using Galletor.Hunter.Controller.Package;
using DG.Tweening;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Language;
namespace Galletor.Hunter.View.Activity
{
    public partial class ItemIconView : MonoBehaviour
    {
        public Image              Icon;
        public Image              _img_N;
        public Text               NumText;
        public Text               LvText;
        public Image              DiamondImg;
        public Image              _NewIcon;
        public UIUVEffectItem     Effect;
        public GameObject         Name;

        /// <summary>
        /// Set by Init and by SetExtraData. SetNewIcon checks the second gem list only while this
        /// is below 3.
        /// </summary>
        private int _type=0;
        private PackageInfoVO _info;
        /// <summary>
        /// True while the marker's fade loop runs; each step of the loop checks it to decide
        /// whether to continue.
        /// </summary>
        private bool isShow;   
        private object _extraData;

        public void Init(PackageInfoVO info, Action<PackageInfoVO, object> click = null, bool IsScene = false, int type = 0)
        {
            _type = type;
            _info = info;
            // Resets visibility first, so SetItemInfo turns on only the parts this item needs.
            SetMode(false);
            HideNewNIcon();
            SetItemInfo(IsScene);
            Effect.GetComponent<Button>().onClick.RemoveAllListeners();
            if (click != null)
            {
                // The handler reads _info and _extraData when clicked, so a later SetExtraData
                // changes what it receives.
                Effect.GetComponent<Button>().onClick.AddListener(() => { click(_info, _extraData); });
            }
        }

        private void SetNewIcon(PackageInfoVO gems)
        {
            List<PackageInfoVO> gemList = new List<PackageInfoVO>();
            List<PackageInfoVO> equList = new List<PackageInfoVO>();
            gemList = PackageModel.Instance.GetItemsByType(ItemType.Gem, 1);
            equList = PackageModel.Instance.GetItemsByType(ItemType.Gem, 2);
            // The badge shows if any gem in the first list has more power than the given one,
            // whatever its sub type.
            if(gemList != null && gemList.Count > 0)
            {
                foreach (var item in gemList)
                {
                    var gem = StaticHttpData.Instance.GetGemBySid(item.itemId);
                    var gem2 = StaticHttpData.Instance.GetGemBySid(gems.itemId);
                    if (gem.power > gem2.power)
                    {
                        _img_N.gameObject.SetActive(true);
                        return;
                    }
                }
            }
            
            // The second list counts only for types below 3, and only for gems of the same sub
            // type with more power.
            if(_type < 3)
            {
                Debug.Log("bbbbbbbbbbbbbbbbbbbbbbb");
                if (equList != null && equList.Count > 0)
                {
                    foreach (var item in equList)
                    {
                        var gem = StaticHttpData.Instance.GetGemBySid(item.itemId);
                        var gem2 = StaticHttpData.Instance.GetGemBySid(gems.itemId);
                        if (gem.sub_type == gem2.sub_type && gem.power > gem2.power)
                        {
                            Debug.Log("lolololololololo");
                            _img_N.gameObject.SetActive(true);
                            return;
                        }
                    }
                }
            }

            // No gem in either list beat the given one, so the badge is hidden.
            _img_N.gameObject.SetActive(false);
        }

        /// <summary>
        /// 新增按钮
        /// </summary>
        public void InitAddIcon(Action<object> click)
        {
            SetMode(true);
            RestartNIcon();//重新播放
            // SetMode(true) has already shown the marker; ShowNewNIcon starts the fade loop unless
            // one is already running.
            ShowNewNIcon();
            Effect.GetComponent<Button>().onClick.RemoveAllListeners();
            // Unlike Init, this handler receives only the extra data, because the slot holds no
            // item.
            Effect.GetComponent<Button>().onClick.AddListener(() => { click(_extraData); });
        }

        public void SetNoneIcon()
        {
            SetMode(true);
            if (_NewIcon != null)
            {
                // SetMode(true) turns the marker on, so it is switched off again here; the click
                // listeners are kept.
                _NewIcon.gameObject.SetActive(false);
            }
        }

        public void hideGodHeadEquipIcon()
        {
            SetMode(true);
            // Gives the same empty state as SetNoneIcon, but also removes the click handlers.
            Effect.GetComponent<Button>().onClick.RemoveAllListeners();
            if (_NewIcon != null)
            {
                _NewIcon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 设置额外数据
        /// </summary>
        public void SetExtraData(object extaData, PackageInfoVO gem = null, int type = 0)
        {
            _type = type;
            _extraData = extaData;
            // The badge is computed only with a non-zero type and a gem; otherwise it is hidden.
            if(_type != 0 && gem != null)
            {
                SetNewIcon(gem);
            }
            else if (_img_N != null)
            {
                _img_N.gameObject.SetActive(false);
            }
        }

        void SetItemInfo(bool IsScene = false)
        {
            ///更新ICON
            if (Icon != null)
            {                               
                // An icon name of '0' falls back to the item_1 sprite.
                if (_info.ItemVO.icon == "0")
                {
                    Icon.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
                }
                else
                {
                    Icon.overrideSprite = ResourcesUtil.Load("icon/" + _info.ItemVO.icon, typeof(Sprite)) as Sprite;

                }
                if (_info.ItemVO.SetNativeSize)
                {

                    Icon.SetNativeSize();//图片尺寸与原生图片一样尺寸
                }

            }

            //更新框的品质
            if (Effect != null)
            {
                // Resets the frame to the 'icon/0' sprite and removes any old effect, so a quality
                // outside 1 to 5 keeps a plain frame.
                Effect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                if (Effect != null)
                {
                    Effect.DestoryEffect();
                }
                
                switch (_info.ItemVO.quality)
                {
                    case 1:
                        Effect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                        break;
                    case 2:
                        Effect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                        break;
                    case 3:
                        Effect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                            // Qualities 3 to 5 also get an animated frame texture; quality 5 uses
                            // a scale of 2 instead of 1.2.
                            Effect.SetConfig(UnityEngine.Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                        break;
                    case 4:
                        Effect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                        Effect.SetConfig(UnityEngine.Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                        break;
                    case 5:
                        Effect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                        Effect.SetConfig(UnityEngine.Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2, 2, 2), 16, 14, true, false);
                        break;
                    default:
                        break;
                }
            }

            // Without a LvText, NumText shows the item's level, for example 'LV.30'.
            if(NumText != null && LvText == null)
            {
                NumText.text = string.Format("LV.{0}", _info.ItemVO.level);
            }

            if (NumText != null && LvText != null)
            {
                // A stack above one shows the count, for example '×5', and skips the equipment
                // labels.
                if (_info.num > 1)
                {
                    NumText.text = string.Format("×{0}", _info.num);
                }
                else if(_info.ItemVO.type == (int)ItemTypeEnum.Equip)
                {
                    // Red when the item's level is above the player's level, green otherwise.
                    NumText.color= _info.ItemVO.level > UserModel.Instance.Level ? new Color(0.9f, 0.08f, 0.0f) : new Color(0.34f, 0.95f, 0.04f);
                    if (_info.ItemVO.reincarnation == 0)
                    {
                        NumText.text = string.Format(LanguageSystem.Instance.getText("common","turntolv"), _info.ItemVO.reincarnation, _info.ItemVO.level);
                    }
                    else
                    {
                        NumText.text = string.Format(LanguageSystem.Instance.getText("common", "turn"), _info.ItemVO.reincarnation);
                    }

                    // An enhancement level below the forge maximum shows as '+n'; at or above it,
                    // the diamond image shows instead. SetMode hid both, so both stay off when the
                    // level is 0.
                    if (_info.level > 0)
                    {
                        if (_info.level < ForgeController.Instance.nMaxLev)
                        {
                            LvText.gameObject.SetActive(true);
                            LvText.text = string.Format("+{0}", _info.level);
                        }
                        else
                        {
                            DiamondImg.gameObject.SetActive(true);
                        }
                    }
                }
                else 
                {
                    // A single item that is not equipment shows no number.
                    NumText.gameObject.SetActive(false);
                }
            }
        }

        private void ShowNewNIcon()
        {
            // The guard keeps a second call from starting a parallel fade chain.
            if (_NewIcon == null || isShow) { return; }
            isShow = true;
            _NewIcon.gameObject.SetActive(true);
            HideIconFunc();
        }

        private void HideNewNIcon()
        {
            if(_NewIcon == null) { return; }
            // Clearing isShow ends the fade loop at its next completion, where the alpha snaps
            // back to 1.
            isShow = false;
            _NewIcon.gameObject.SetActive(false);
        }

        /// <summary>
        /// ShowIconFunc and HideIconFunc chain each other: fade out over one second, then fade in
        /// over one second, repeating while isShow is true. Once it is false, the alpha is set to 1
        /// at once and no further tween is queued.
        /// </summary>
        private void ShowIconFunc()
        {
            if (isShow)
            {
                _NewIcon.DOFade(1, 1).OnComplete(HideIconFunc);
            }
            else
            {
                _NewIcon.DOFade(1, 0);
            }
        }

        private void HideIconFunc()
        {
            if (isShow)
            {
                _NewIcon.DOFade(0, 1).OnComplete(ShowIconFunc);
            }
            else
            {
                _NewIcon.DOFade(1, 0);
            }
        }

        /// <summary>
        /// LvText and DiamondImg are always hidden here, and only SetItemInfo turns them on. When
        /// isNone is true, the icon and count are hidden and the marker is shown.
        /// </summary>
        void SetMode(bool isNone)
        {
            if (Icon != null)
            {
                Icon.gameObject.SetActive(!isNone);
            }
            if (NumText != null)
            {
                NumText.gameObject.SetActive(!isNone);
            }
            if (LvText != null)
            {
                LvText.gameObject.SetActive(false);
            }
            if (DiamondImg != null)
            {
                DiamondImg.gameObject.SetActive(false);
            }

            if (_NewIcon != null)
            {
                _NewIcon.gameObject.SetActive(isNone);
            }
            if (Effect != null)
            {
                Effect.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                Effect.DestoryEffect();
            }
        }
    }
}
