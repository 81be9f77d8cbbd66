/*
 * Shows the items a chest draw awarded. Init queues the awarded entries, sets the grid alignment
 * from how many there are, and wires the award button to close the dialog while keeping it hidden.
 * ShowItem and ShowItemDelayed schedule AddItemIcon after 0.2 or 0.3 seconds. CreateItem builds
 * one tile under ItemGrid: icon, count, a name tinted by quality, and a quality frame, with a UV
 * effect for qualities 3 to 5.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;
namespace Galletor.Hunter.View.Shop
{
    [RequirePrefab("GUI/Shop/ShopChestAwardDialog")]
    public partial class TreasureAwardDialog:DialogBase
    {
        /// <summary>
        /// Parent for every tile CreateItem makes; Init sets the alignment of its GridLayoutGroup.
        /// </summary>
        public GameObject ItemGrid;
        public Button AwardBtn;
        /// <summary>
        /// Holds the awarded entries in the order Init received them.
        /// </summary>
        private Queue<PackageInfoVO> _getItemList =new Queue<PackageInfoVO>();
        /// <summary>
        /// Indexed directly by ItemVO.quality in CreateItem, so a quality outside 0..5 throws
        /// IndexOutOfRangeException; the fifth entry is the colour halfway between red and yellow.
        /// </summary>
        public static Color[] QualityColor = new Color[] { Color.white,  Color.green,  Color.blue,Color.magenta,
    Color.Lerp(Color.red,Color.yellow,0.5f), Color.red };
        protected override void Awake()
        {
            CachedTransform.Find("AwardPanel/Button/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-lingqu");
            CachedTransform.Find("AwardPanel/Name").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_huodexindaoju");          
        }
        /// <summary>
        /// Appends to the queue instead of replacing it, so calling Init twice shows both batches;
        /// a null array throws at the Length check.
        /// </summary>
        public void Init(PackageInfoVO[] changeVO)
        {
            for (int i = 0; i <changeVO.Length; i++)
            {
                _getItemList.Enqueue(changeVO[i]);
            }
            // Example: 3 items give centred tiles, while 10 or more start at the top-left so extra
            // rows fill downwards.
            if (_getItemList.Count<10 )
            {
                ItemGrid.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;
            }
            else
            {
                ItemGrid.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.UpperLeft;
            }
            // Each call adds another CloseDialog listener; the button starts hidden, so it stays
            // invisible until something else activates it.
            AwardBtn.onClick.AddListener(CloseDialog);
            AwardBtn.gameObject.SetActive(false);
        }
        public void ShowItem()
        {
            
            M6Main.Instance.DelayExecute((float)0.2,AddItemIcon);
        }
       
        void CloseSelf()
        {
            close();
        }

        void ShowItemDelayed()
        {
            M6Main.Instance.DelayExecute(0.3f, AddItemIcon);
        }

        /// <summary>
        /// Instantiates the AwardItem prefab as a child of ItemGrid and fills it from the item's
        /// ItemVO and count.
        /// </summary>
        GameObject CreateItem(PackageInfoVO item)
        {
            GameObject itemGo = DisplayUtils.CreateUiToParent("GUI/Shop/AwardItem", ItemGrid.transform);
            // An icon value of "0" means no icon of its own, so the generic item_1 sprite is used.
            if (item.ItemVO.icon== "0")
            {
                itemGo.transform.Find("BG/Image").GetComponent<Image>().overrideSprite =
                       ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                itemGo.transform.Find("BG/Image").GetComponent<Image>().overrideSprite =
                    ResourcesUtil.Load("icon/" + item.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            // Runs after the sprite is assigned so that the image takes the size of whichever
            // sprite was chosen.
            itemGo.transform.Find("BG/Image").GetComponent<Image>().SetNativeSize();
            // Example: num 5 displays as "×5".
            itemGo.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", item.num);
            itemGo.transform.Find("Name").GetComponent<Text>().text = item.ItemVO.name;
            itemGo.transform.Find("Name").GetComponent<Text>().color= QualityColor[item.ItemVO.quality];
//            add quality effect
            UIUVEffectItem mtf = itemGo.transform.Find("BG").GetComponent<UIUVEffectItem>();
            // The default frame is set first, so quality 0 and any quality the switch does not
            // list keep it.
            itemGo.transform.Find("BG").GetComponent<Image>().overrideSprite =
                    ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
            // Clears any running UV effect before the quality switch decides whether to configure
            // a new one.
            if (mtf != null)
            {
                mtf.DestoryEffect();
            }
            // Qualities 1 to 5 replace the frame sprite; 3, 4 and 5 also configure the UV effect
            // with their own texture, and 5 uses a scale of 2 instead of 1.2.
            switch (item.ItemVO.quality)
            {
                case 0:

                    break;

                case 1:
                    itemGo.transform.Find("BG").GetComponent<Image>().overrideSprite =
                        ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;

                case 2:
                    itemGo.transform.Find("BG").GetComponent<Image>().overrideSprite =
                        ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    itemGo.transform.Find("BG").GetComponent<Image>().overrideSprite =
                        ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    mtf.SetConfig(UnityEngine.Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 4:
                    itemGo.transform.Find("BG").GetComponent<Image>().overrideSprite =
                        ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    mtf.SetConfig(UnityEngine.Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 5:
                    itemGo.transform.Find("BG").GetComponent<Image>().overrideSprite =
                        ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    mtf.SetConfig(UnityEngine.Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2f, 2f, 2f), 16, 14, true, false);
                    break;
            }
            return itemGo;
        }
    }

}
