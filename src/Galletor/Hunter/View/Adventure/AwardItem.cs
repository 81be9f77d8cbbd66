/*
 * Fills one reward slot. SetData looks up the item's config record and loads its icon. It then
 * writes the count or level text and picks a frame and effect by quality. It also stores the id,
 * count and level for OnClick. SetOtherData instead shows a named common icon with a count and
 * disables the Button, so OnClick returns before opening the tip dialog. Awake registers OnClick
 * as the Button's click listener.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Adventure
{
    public class AwardItem : MonoBehaviour
    {
        /// <summary>
        /// Read only by OnClick to build the tip data; SetData sets it and SetOtherData leaves it
        /// unchanged.
        /// </summary>
        private int _itemId;
        public int _num;
        public int _level;

        public void SetData(int itemId, int num, int level =0,bool Isleve = false)
        {
            _itemId = itemId;
            _num = num;
            _level = level;

            //从配置表获取物品。
            ItemVO addItem = Singleton<StaticHttpData>.Instance.GetItem(itemId);
            
            // An icon value of "0" loads the item_1 sprite rather than a sprite named 0.
            transform.Find("Item").gameObject.SetActive(true);
            if (addItem.icon == "0")
            {
                transform.Find("Item").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                transform.Find("Item").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/" + addItem.icon, typeof(Sprite)) as Sprite;
            }
            // Resizes the Item image to the loaded sprite's pixel size, so the slot's icon size
            // follows each sprite.
            transform.Find("Item").GetComponent<Image>().SetNativeSize();

            // When num is 0 the Num text is not written here, so it keeps whatever text it already
            // had, such as from an earlier SetData on the same slot.
            if(num != 0)
            {
                transform.Find("Num").GetComponent<Text>().text = string.Format("×{0}", num);
            }
            
            //是否是属性丹。
            if(Isleve && (addItem.type == 2))
            {
                // Reached only when Isleve is true and the item type is 2, and it replaces the
                // count text. With reincarnation 0 the turntolv template gets 0 and level;
                // otherwise the turn template gets the reincarnation value.
                if (addItem.reincarnation == 0)
                {
                    transform.Find("Num").GetComponent<Text>().text = string.Format(Singleton<LanguageSystem>.Instance.getText("common", "turntolv"), addItem.reincarnation, level);
                }
                else
                {
                    transform.Find("Num").GetComponent<Text>().text = string.Format(Singleton<LanguageSystem>.Instance.getText("common", "turn"), addItem.reincarnation);
                }
               
            }




            //UI特效处理。
            UIUVEffectItem tf = transform.GetComponent<UIUVEffectItem>();
            // The frame is reset to icon/0 and any previous effect is destroyed first. A quality
            // outside 1 to 5 therefore leaves the reset frame with no effect, not one left from
            // earlier data.
            transform.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
            if (tf != null)
            {
                tf.DestoryEffect();
            }

            switch (addItem.quality) //背景框颜色处理
            {
                case 1:
                    transform.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;//绿色
                    break;
                case 2:
                    transform.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;//蓝色
                    break;
                case 3:
                    transform.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;//紫色
                    // Qualities 3 to 5 also configure the UV effect if the component exists; 1 and
                    // 2 only change the frame. Case 5 uses a 2.0 scale where 3 and 4 use 1.2.
                    if (tf != null) tf.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 4:
                    transform.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;//金色
                    if (tf != null) tf.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 5:
                    transform.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;//彩色
                    if (tf != null) tf.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2.0f, 2.0f, 2.0f), 16, 14);
                    break;
            }
        }

        public void SetOtherData(string name,long num)
        {
            // Disabling the Button makes OnClick return early, so this slot never opens an item
            // tip.
            GetComponent<Button>().enabled = false;
            transform.Find("Item").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/common/icon_"+name+"_88x88", typeof(Sprite)) as Sprite;
            transform.Find("Item").GetComponent<Image>().SetNativeSize();
            transform.Find("Num").GetComponent<Text>().text = string.Format("×{0}", num);
        }

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            if(!GetComponent<Button>().enabled)
                return;

            // A new PackageInfoVO carries the id, count and level stored by SetData to the tip
            // dialog.
            PackageInfoVO data = new PackageInfoVO();
            data.itemId = _itemId;
            data.num = _num;
            data.level = _level;
            DialogSystem.Instance.ShowItemTipsDialog(data);

        }
    }
}
