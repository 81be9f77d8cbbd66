/*
 * Acts as one slot in the smelting selection. SetButton binds the click and updates the plus hint.
 * Clicking an empty slot opens the bag weapon list with SmeltController's choose list and SetItem
 * as the callback; clicking a filled slot removes its item from the controller and resets the
 * slot. SetItem shows the item's icon, level, enhancement and quality frame, then registers it
 * with the controller. ShowPlus and HidePlus call each other to pulse the plus image while
 * DoTweenOn is true.
 */
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Smelt;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Galletor.Hunter.View.Smelt
{

    public partial class SmeltItemDetail : MonoBehaviour
    {
        public Image ItemImage;
        public Text LevelText;
        public Text PlusText;
        public Image Diamond;
        /// <summary>
        /// The item this slot holds; null means the slot is empty.
        /// </summary>
        PackageInfoVO Choose = null;
        /// <summary>
        /// While true, ShowPlus and HidePlus keep chaining into each other; when false, either call
        /// leaves the image fully opaque.
        /// </summary>
        private bool DoTweenOn;
        /// <summary>
        /// Clearing listeners first keeps a single click handler however often SetButton is called.
        /// </summary>
        public void SetButton()
        {
            transform.GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetComponent<Button>().onClick.AddListener(CLickButton);
            ShowItem();
        }

        void CLickButton()
        {
            if (Choose == null)
            {
                DialogSystem.Instance.ShowBagWeaponList(SmeltController.Instance.getChooseList(), SetItem);
            }
            else
            {
                // The item is removed from the controller while Choose still refers to it;
                // DestoryItem then resets the visuals and redraws the plus state.
                SmeltController.Instance.RemoveFromChooseList(Choose);
                Choose = null;
                DestoryItem();
                ShowItem();
            }

        }

        private void ShowItem()
        {
            // The plus hint is requested only when this slot is empty and the controller's choose
            // list has entries.
            if (SmeltController.Instance.getChooseList().Count > 0 && Choose ==null)
            {
                ToShowPlus(true);
            }
            else
            {
                ToShowPlus(false);
            }
        }

        /// <summary>
        /// Fades to opaque over 1 second, then hands off to HidePlus, which fades back out over 1
        /// second, giving a 2-second pulse.
        /// </summary>
        void ShowPlus()
        {
            if (DoTweenOn)
            {
                transform.Find("Image").GetComponent<Image>().DOFade(1, 1).OnComplete(HidePlus);
            }
            else
            {
                transform.Find("Image").GetComponent<Image>().DOFade(1, 0);
            }
        }
        void HidePlus()
        {
            if (DoTweenOn)
            {
                transform.Find("Image").GetComponent<Image>().DOFade(0, 1).OnComplete(ShowPlus);
            }
            else
            {
                transform.Find("Image").GetComponent<Image>().DOFade(1, 0);
            }
        }
        public void SetItem(PackageInfoVO item)
        {
            // An icon value of "0" falls back to the generic item_1 sprite.
            if (item.ItemVO.icon == "0")
            {
                ItemImage.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                ItemImage.overrideSprite = ResourcesUtil.Load("icon/" + item.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            ItemImage.gameObject.SetActive(true);
            LevelText.gameObject.SetActive(true);
            // With reincarnation 0, the "turntolv" format receives both reincarnation and level;
            // otherwise the "turn" format receives only reincarnation.
            if (item.ItemVO.reincarnation == 0)
            {
                LevelText.text = string.Format(
                    LanguageSystem.Instance.getText("common",
                        "turntolv"), item.ItemVO.reincarnation, item.ItemVO.level);
            }
            else
            {
                LevelText.text = string.Format(LanguageSystem.Instance.getText("common",
                    "turn"), item.ItemVO.reincarnation);
            }

            // Red when the item's required level exceeds the player's level, green otherwise.
            if (item.ItemVO.level > UserModel.Instance.Level)
            {
                LevelText.color = new Color(0.9f, 0.08f, 0.0f);
            }
            else
            {
                LevelText.color = new Color(0.34f, 0.95f, 0.04f);
            }

            // Both markers are hidden first, then item.level picks one. With nMaxLev 10, level 3
            // shows "+3", level 10 or more shows the diamond, and level 0 shows neither.
            Diamond.gameObject.SetActive(false);
            PlusText.gameObject.SetActive(false);
            if (item.level < ForgeController.Instance.nMaxLev && item.level > 0)
            {
                PlusText.gameObject.SetActive(true);
                PlusText.text = string.Format("+{0}",item.level);
            }
            else if (item.level >= ForgeController.Instance.nMaxLev)
            {
                Diamond.gameObject.SetActive(true);
            }
            UIUVEffectItem mtf = transform.GetComponent<UIUVEffectItem>();
            // Qualities 0 to 2 clear the effect and set a frame, and 3 to 5 set a frame and
            // configure the effect; any other value keeps the frame and effect from before.
            switch (item.ItemVO.quality)
            {
                case 0:
                    if (mtf != null)
                    {
                        mtf.DestoryEffect();
                    }
                    transform.GetComponent<Image>().overrideSprite =
                        ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;

                case 1:
                    if (mtf != null)
                    {
                        mtf.DestoryEffect();
                    }
                    transform.GetComponent<Image>().overrideSprite =
                        ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;

                case 2:
                    if (mtf != null)
                    {
                        mtf.DestoryEffect();
                    }
                    transform.GetComponent<Image>().overrideSprite =
                        ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    transform.GetComponent<Image>().overrideSprite =
                        ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    if (mtf != null)
                        mtf.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4,
                            new Vector3(1.2f, 1.2f, 1.2f), 16, 16, true, false);
                    break;
                case 4:
                    transform.GetComponent<Image>().overrideSprite =
                        ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    if (mtf != null)
                        mtf.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4,
                            new Vector3(1.2f, 1.2f, 1.2f), 16, 16, true, false);
                    break;
                case 5:
                    transform.GetComponent<Image>().overrideSprite =
                        ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    if (mtf != null)
                        mtf.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4,
                            new Vector3(2, 2, 2), 16, 14, true, false);
                    break;
            }
            // Called before Choose is overwritten, so the controller receives the previous item
            // (null for an empty slot) together with the new one.
            SmeltController.Instance.AddItemToList(item, Choose);
            Choose = item;
            ToShowPlus(false); 
        }

        public bool hasItem()
        {
            return Choose != null;
        }

        /// <summary>
        /// Resets the slot to its empty look and clears Choose, but does not touch SmeltController;
        /// CLickButton removes the item from the controller before calling this.
        /// </summary>
        public void DestoryItem()
        {
            ItemImage.overrideSprite = ResourcesUtil.Load("icon/plus", typeof(Sprite)) as Sprite;
            transform.GetComponent<UIUVEffectItem>().DestoryEffect();
            transform.GetComponent<Image>().overrideSprite =
                        ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
            LevelText.gameObject.SetActive(false);
            PlusText.gameObject.SetActive(false);
            Diamond.gameObject.SetActive(false);
            Choose = null;
            ShowItem();
        }

     
    }
}
