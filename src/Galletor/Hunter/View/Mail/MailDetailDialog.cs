/*
 * Shows the full text and rewards of one mail. Init stores the mail and builds the reward icons
 * before SetMailInfo, because the panel height is computed from the grid's child count. It then
 * wires the claim button. Claiming asks MailController for the mail and closes the dialog.
 */
using LitJson;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Mail;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Mail;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;

namespace Galletor.Hunter.View.Mail
{
    [RequirePrefab("GUI/Mail/MailDetailDialog")]
    public class MailDetailDialog : DialogBase
    {
        public Text TitleText;
        public Text InfoText;
        public GameObject ItemGridGO;
        public Button AwardBtn;


        MailVo _mailInfo;

        protected override void Awake()
        {
            // The claim button caption is localized when the dialog is created.
            CachedTransform.Find("MailInfo/Button/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-lingqu");
        }

        public void Init(MailVo info)
        {
            _mailInfo = info;
            // When award is a JSON array, no reward icons are built and the grid keeps whatever
            // children it already has.
            if (!info.award.IsArray)
            {
                ShowItem(info.award);
            }
            SetMailInfo();
            AwardBtn.onClick.AddListener(AwardMail);
        }

        /// <summary>
        /// 设置消息
        /// </summary>
        void SetMailInfo()
        {
            TitleText.text = _mailInfo.title;
            InfoText.text = _mailInfo.content;
            // The text's preferredHeight is read after the content is assigned, so the panel grows
            // with the text.
            float height = InfoText.preferredHeight;
            // Icons are counted at four per row. 3 icons give 3/4+1 = 1 row, 4 give 2 and 8 give
            // 3, and an empty grid gives 0.
            int itemrow = ItemGridGO.transform.childCount > 0 ? ItemGridGO.transform.childCount / 4 + 1 : 0;
            float itemH = itemrow * 103;
            float W = CachedTransform.Find("MailInfo").GetComponent<RectTransform>().sizeDelta.x;
            // Only the height changes: 250 plus the text height plus 103 per row. With 5 icons and
            // 60 of text, that is 250+60+206 = 516.
            CachedTransform.Find("MailInfo").GetComponent<RectTransform>().sizeDelta = new Vector2(W, 250 + height + itemH);
            CachedTransform.Find("MailInfo").transform.localPosition = new Vector3(0, 50);
        }

        /// <summary>
        /// 显示领取物品
        /// </summary>
        void ShowItem(JsonData Award)
        {
            // Old icons are removed first, so rewards from an earlier mail don't remain in the
            // grid.
            DisplayUtils.DestoryAllChildren(ItemGridGO.transform);
            // Icons are appended in a fixed order: gold, diamond, exp, credit, then the items.
            // Each currency icon shows its amount as "×" followed by the value.
            if (Award["gold"] != null)
            {
                GameObject itemIconGO = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGridGO.transform);
                itemIconGO.transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.Load(@"icon/common/icon_gold_88x88", typeof(Sprite)) as Sprite;
                itemIconGO.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                itemIconGO.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", Award["gold"]);
            }
            if (Award["diamond"] != null)
            {
                GameObject itemIconGO = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGridGO.transform);
                itemIconGO.transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.Load(@"icon/common/icon_diamond_88x88", typeof(Sprite)) as Sprite;
                itemIconGO.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                itemIconGO.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", Award["diamond"]);
            }
            if (Award["exp"] != null)
            {
                GameObject itemIconGO = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGridGO.transform);
                itemIconGO.transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.Load(@"icon/common/icon_EXP_88x88", typeof(Sprite)) as Sprite;
                itemIconGO.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                itemIconGO.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", Award["exp"]);
            }
            if (Award["credit"] != null)
            {
                GameObject itemIconGO = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGridGO.transform);
                itemIconGO.transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.Load(@"icon/common/icon_credit_88x88", typeof(Sprite)) as Sprite;
                itemIconGO.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                itemIconGO.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", Award["credit"]);
            }
            if (Award["items"] != null)
            {
                // The items entry is converted to a PackageInfoVO list before icons are created.
                List<PackageInfoVO> itemList = Award["items"].GetType<PackageInfoVO[]>().ToList();
                for (int i = 0; i < itemList.Count; i++)
                {
                    // The cap of 8 counts the currency icons already in the grid. With gold and
                    // diamond present, at most 6 items are shown.
                    if (ItemGridGO.transform.childCount >= 8)
                    {
                        break;
                    }
                    GameObject itemIconGO = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGridGO.transform);
                    // Clicking an item icon opens the tips dialog for that item; the extra
                    // argument is ignored.
                    itemIconGO.GetComponent<ItemIconView>().Init(itemList[i], (itemvo, extra) =>
                    {
                        DialogSystem.Instance.ShowItemTipsDialog(itemvo);
                    });
                }
            }
        }

        void AwardMail()
        {
            // The claim request is sent before the dialog closes.
            MailController.Instance.GetMail(_mailInfo);
            close();
        }
    }
}
