/*
 * Shows a single purchased shop item: Init looks up the item's static data by item_id, writes the
 * count into Number, draws the item into the fixed ItemGO slot and wires OKBtn to close the
 * dialog.
 */
namespace Galletor.Hunter.View.Dialog
{
    using Controller.Attribute;
    using Framework;
    using Framework.Common;
    using Framework.Dialog;
    using Framework.Language;
    using Model.VO.Common;
    using Util;
    using UnityEngine;
    using UnityEngine.UI;

    [RequirePrefab("GUI/Dialog/GetShopItemDialog")]
    public class GetShopItemDialog : DialogBase
    {
        public GameObject ItemGO;
        public Text Number;
        public Button OKBtn;
        public ShopItemVo info;
        /// <summary>
        /// Static item data resolved in Init; ShowItem reads it and is only called from Init.
        /// </summary>
        private ItemVO ItemVo;

        protected override void Awake()
        {
            CachedTransform.Find("ItemTips/btns/useItem/ok_btn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-queren-red");
        }

        public void Init(ShopItemVo item, int count)
        {
            ItemVo = Singleton<StaticHttpData>.Instance.GetItem(item.item_id);
            // The count is shown as a bare number, without the "×" prefix.
            Number.text = count.ToString();
            ShowItem();
            // Clearing listeners first keeps a single CloseView handler when Init runs again on
            // the same dialog.
            OKBtn.onClick.RemoveAllListeners();
            OKBtn.onClick.AddListener(CloseView);
        }

        private void CloseView()
        {
            close();
        }

        /// <summary>
        /// ItemGO is one slot reused across Init calls, so resetting the frame to icon/0 and
        /// destroying the old effect before the switch keeps a previous item's quality look from
        /// carrying over.
        /// </summary>
        private void ShowItem()
        {
            Image component = ItemGO.transform.Find("Image").GetComponent<Image>();
            if (ItemVo.icon == "0")
            {
                component.overrideSprite =  ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                component.overrideSprite =  ResourcesUtil.Load("icon/" + ItemVo.icon, typeof(Sprite)) as Sprite;
            }
            UIUVEffectItem effect = ItemGO.GetComponent<UIUVEffectItem>();
            ItemGO.GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
            if (effect != null)
            {
                effect.DestoryEffect();
            }
            // Quality 5 scales the effect by 1.28 here; qualities outside 1–5 keep the plain
            // icon/0 frame and no effect.
            switch (ItemVo.quality)
            {
                case 1:
                    ItemGO.GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    
                    break;
                case 2:
                    ItemGO.GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    
                    break;
                case 3:
                    ItemGO.GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(0.77f, 0.77f, 0.77f));
                    break;
                case 4:
                    ItemGO.GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(0.77f, 0.77f, 0.77f));
                    break;
                case 5:
                    ItemGO.GetComponent<Image>().overrideSprite =  ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(1.28f, 1.28f, 1.28f));
                    break;
            }
            // The name is always shown and coloured by quality through QualityColor.
            ItemGO.transform.Find("Name").GetComponent<Text>().color = GodHeadController.QualityColor[ItemVo.quality];
            ItemGO.transform.Find("Name").GetComponent<Text>().text = ItemVo.name;
        }
    }
}
