/*
 * Displays one equipment slot of the attribute panel. SetData stores a package item, and
 * UpdateView rebuilds the slot from it. With no item, the slot clears its icon, background and
 * quality frame, and may show a pulsing add marker driven by HidePlus and ShowPlus. With an item,
 * it shows the icon, quality frame, forge level, a reincarnation caption, and a new marker when a
 * different item is commended for the slot's part. The slot's part is looked up by the
 * GameObject's name in EquipmentPartEntity.Entitys, and Awake must cache the child components
 * before SetData runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.View.Package;

namespace Galletor.Hunter.View.Attribute
{
    public partial class AttrEquipItem : MonoBehaviour
    {
        /// <summary>
        /// Item currently shown in the slot; null means the slot is drawn as empty.
        /// </summary>
        PackageInfoVO _attrEquipVO;

        Image _img_Bg;

        Image _img_Add;

        Image _imge_Item;

        Image _img_N;

        /// <summary>
        /// Quality border taken from the Bg child; quality 0 is used for an empty slot.
        /// </summary>
        ItemQualityFrame _iqf_Frame;

        /// <summary>
        /// 开启动画
        /// </summary>
        bool DoTweenOn = false;

        public PackageInfoVO GetData()
        {
            return _attrEquipVO;
        }

        /// <summary>
        /// Every call redraws the slot, so passing null switches it to the empty look.
        /// </summary>
        public void SetData(PackageInfoVO attrEquipVO)
        {
            _attrEquipVO = attrEquipVO;

            UpdateView();
        }

        void UpdateView()
        {
            // True whenever the game mode is anything other than ShowOtherUser; it gates both the
            // add marker and the new marker.
            bool isOtherUser = (MpassportController.Instance().CurGameStatusMode != GameStatusMode.ShowOtherUser);
            if (_attrEquipVO == null)
            {
                bool hasCommEquip = false;
                // A slot whose GameObject name has no entry skips the part lookup, so hasCommEquip
                // stays false and the add marker ends up hidden.
                if (EquipmentPartEntity.Entitys.ContainsKey(gameObject.name))
                {
                    EquipmentPart part = EquipmentPartEntity.Entitys[gameObject.name].Part;
                    // This visibility is provisional; the hasCommEquip branch below sets the final
                    // state of the add marker.
                    _img_Add.gameObject.SetActive(EquipmentModel.Instance.CommendEquipmentsByPart(part) != null);

                    _img_Bg.overrideSprite = _imge_Item.overrideSprite = null;

                    _iqf_Frame.Quality = 0;

                    transform.Find("EquipInfo").gameObject.SetActive(false);

                    if(isOtherUser && EquipmentModel.Instance.CommendEquipmentsByPart(part)!=null)
                    {
                        hasCommEquip = true;
                    }
                }



                // DoTweenOn must be set before HidePlus, otherwise the fade loop would not start
                // and the marker would only be snapped to full alpha.
                if (hasCommEquip)
                {
                    _img_Add.gameObject.SetActive(true);
                    DoTweenOn = true;
                    HidePlus();
                    RefreshAdd();
                 }
                else
                {
                    _img_Add.gameObject.SetActive(false);
                    
                 }

                _img_N.gameObject.SetActive(false);
            }
            else
            {
                // Clearing the flag ends any running add-marker loop: the next fade completion
                // sets alpha to 1 instead of chaining another fade.
                DoTweenOn = false;
                _iqf_Frame.Quality = _attrEquipVO.ItemVO.quality;

                _img_Add.gameObject.SetActive(false);

                _imge_Item.overrideSprite = ResourcesUtil.LoadSprite("icon/" + _attrEquipVO.ItemVO.icon);

                transform.Find("EquipInfo").gameObject.SetActive(true);

                // Example: with nMaxLev at 10, level 10 or more shows the diamond, level 0 shows
                // neither, and level 3 shows "+3".
                if (_attrEquipVO.level >= ForgeController.Instance.nMaxLev)
                {
                    transform.Find("EquipInfo/PlusText").gameObject.SetActive(false);
                    transform.Find("EquipInfo/diamondIcon").gameObject.SetActive(true);
                }
                else if (_attrEquipVO.level == 0)
                {
                    transform.Find("EquipInfo/PlusText").gameObject.SetActive(false);
                    transform.Find("EquipInfo/diamondIcon").gameObject.SetActive(false);
                }
                else
                {
                    transform.Find("EquipInfo/PlusText").gameObject.SetActive(true);
                    transform.Find("EquipInfo/diamondIcon").gameObject.SetActive(false);
                    transform.Find("EquipInfo/PlusText").GetComponent<Text>().text = string.Format("+{0}", _attrEquipVO.level);
                }

                EquipmentPart part = EquipmentPartEntity.Entitys[gameObject.name].Part;
                // The new marker appears only when a commended item exists for this part and its
                // ItemId differs from the equipped itemId.
                if(isOtherUser && EquipmentModel.Instance.CommendEquipmentsByPart(part)!=null && EquipmentModel.Instance.CommendEquipmentsByPart(part).ItemId != _attrEquipVO.itemId)
                {
                    _img_N.gameObject.SetActive(true);
                }
                else
                {
                    _img_N.gameObject.SetActive(false);
                }
                // Reincarnation 0 uses the turntolv format with both reincarnation and level; any
                // other value uses the turn format with reincarnation only.
                if (_attrEquipVO.ItemVO.reincarnation == 0)
                {
                    transform.Find("EquipInfo/LevelText").GetComponent<Text>().text = string.Format(LanguageSystem.Instance.getText("common", "turntolv"),
                                                                                                    _attrEquipVO.ItemVO.reincarnation, _attrEquipVO.ItemVO.level);
                }
                else
                {
                    transform.Find("EquipInfo/LevelText").GetComponent<Text>().text = string.Format(LanguageSystem.Instance.getText("common", "turn"),
                                                                                                    _attrEquipVO.ItemVO.reincarnation);
                }
                transform.Find("EquipInfo/LevelText").GetComponent<Text>().color = new Color(0.34f, 0.95f, 0.04f);
            }
        }


        /// <summary>
        /// ShowPlus and HidePlus call each other when their one-second fades complete, pulsing the
        /// add marker between opaque and transparent while DoTweenOn is set.
        /// </summary>
        void ShowPlus()
        {
            if(DoTweenOn)
            {
                _img_Add.DOFade(1, 1).OnComplete(HidePlus);
            }
            else
            {
                // With the loop off, the marker is set to full alpha at once.
                _img_Add.DOFade(1, 0);
            }
        }
        void HidePlus()
        {
            if (DoTweenOn)
            {
                _img_Add.DOFade(0, 1).OnComplete(ShowPlus);
            }
            else
            {
                _img_Add.DOFade(1, 0);
            }
        }
        /// <summary>
        /// Caches child components by their fixed names Bg, Add, Item and newIcon; UpdateView
        /// relies on these fields being set.
        /// </summary>
        void Awake()
        {
            Transform self = this.transform;

            _img_Bg = self.Find("Bg").GetComponent<Image>();
            _img_Add = self.Find("Add").GetComponent<Image>();
            _imge_Item = self.Find("Item").GetComponent<Image>();
            _iqf_Frame = _img_Bg.GetComponent<ItemQualityFrame>();
            _img_N = self.Find("newIcon").GetComponent<Image>();
        }
   }
}
