/*
 * Shows one VIP level's gift row. Init looks up the level's static VIPVo, parses its item string
 * into reward entries, fills the intro text, creates one icon per reward under IconGrid, and sets
 * up the reward button for a status. Depending on status, the button opens recharge, claims the
 * gift or shows it as claimed. Claiming posts the VIP level to the server. When the reply carries
 * the gift, a get-item dialog shows, and after it closes a slide message appears and the refresh
 * callback passed to Init runs.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Vip;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Manager;

/// <summary>
/// 单个VIP等級
/// </summary>
namespace Galletor.Hunter.View.vip
{
    public class VipGiftBagRebateDetail: MonoBehaviour
    {
        public Text IntroText;       
        public GameObject IconGrid;
        public Button RewardBtn;
        public Text RewardText;

        /// <summary>
        /// Vip具体等級
        /// </summary>
        private VIPVo _recharge;
        /// <summary>
        /// 奖励
        /// </summary>
        private PackageInfoVO[] _itemInfo;

        private int _receive;

        private UserVO _vipLv;

        /// <summary>
        /// Stored by Init and called without a null check once a claimed gift's dialog closes, so
        /// claiming only completes when Init got a non-null callback.
        /// </summary>
        private System.Action _refreshCallback;

        /// <summary>
        /// The VIP level passed to Init; RewardItem sends it as the vip form field.
        /// </summary>
        private int _UserVipLev;

        /// <summary>
        /// Steps run in dependency order. _recharge must be loaded before GetItem, SetInfo and
        /// SetItem read it. _UserVipLev is set before SetButton attaches RewardItem, which reads it
        /// on click. receive is only stored.
        /// </summary>
        public void Init(int vip,int status,int receive,System.Action callback)
        {
            _recharge = Singleton<StaticHttpData>.Instance.GetVipByVipLevel(vip);
            _receive = receive;
            _itemInfo = GetItem(_recharge.item.ToString());
            _refreshCallback = callback;
            SetInfo();
            SetItem();
            _UserVipLev = vip;
            SetButton(status);
        }

        /// <summary>
        /// 设置VIP说明
        /// </summary>
        private void SetInfo()
        {
            IntroText.text = LanguageSystem.Instance.getReplaceTxt("activity", "vip intro", _recharge.vip);
        }

        /// <summary>
        /// 获取单个vip等级的奖励
        /// </summary>
        private PackageInfoVO[] GetItem(string item)
        {
            // Parses entries of the form id_num or id_num_level, separated by ";". Empty segments
            // are dropped, and segments with fewer than two parts are skipped; a non-numeric part
            // makes int.Parse throw. Example: "1001_5;;7;1002_1_3" gives two entries, {1001, num
            // 5} and {1002, num 1, level 3}.
            string[] substrs = item.Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);
            List<PackageInfoVO > info = new List<PackageInfoVO>();
            for (int i = 0, length = substrs.Length; i < length; i++)
            {
                string[] item_per = substrs[i].Split('_');
                if (item_per.Length < 2)
                {
                    continue;
                }

                PackageInfoVO _item = new PackageInfoVO();
                _item.itemId = int.Parse(item_per[0]);
                _item.num = int.Parse(item_per[1]);
                if (item_per.Length > 2)
                {
                    _item.level = int.Parse(item_per[2]);
                }
                info.Add(_item);
            }
            return info.ToArray();
        }


        /// <summary>
        /// 填充物品
        /// </summary>
        private void SetItem()
        {
            // Creates one icon per reward under IconGrid, in reward order; icons from an earlier
            // call are not removed here.
            for (int i = 0; i < _itemInfo.Length; i++)
            {
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", IconGrid.transform);
                SetItemIcon(go,_itemInfo[i]);
            }
        }

        private void SetItemIcon(GameObject ItemIcon,PackageInfoVO itemInfo)
        {
            Image _icon = ItemIcon.transform.Find("Image").GetComponent<Image>();
            if (itemInfo.ItemVO.icon == "0")
            {
                _icon.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                _icon.overrideSprite = ResourcesUtil.Load("icon/" + itemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
            // Resizes the image to the loaded sprite's own pixel size.
            _icon.SetNativeSize();
            // The effect is only fetched, never added. Qualities 3 to 5 get an animated effect
            // only when the icon already carries a UIUVEffectItem, which is why each use is
            // null-checked.
            UIUVEffectItem effect = ItemIcon.GetComponent<UIUVEffectItem>();
            // The lambda captures this itemInfo, so each icon opens the tips dialog for its own
            // reward.
            ItemIcon.GetComponent<Button>().onClick.AddListener(() =>
            {
                DialogSystem.Instance.ShowItemTipsDialog(itemInfo);
            });
            // The frame starts at icon/0, so a quality with no case below, such as 0, keeps that
            // frame.
            ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0",typeof(Sprite)) as Sprite;
            if (effect != null)
            {
                effect.DestoryEffect();
            }
            switch (itemInfo.ItemVO.quality)
            {
                case 1:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green",typeof(Sprite)) as Sprite;
                   
                    break;
                case 2:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
               
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 4:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
     
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 5:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
          
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2f, 2f, 2f), 16, 14);
                    break;
            }
            // Uses the same badge rule as the weapon entry: levels 1 to nMaxLev - 1 show "+N",
            // nMaxLev and above show Diamond, and 0 or below shows neither. Nothing here switches
            // either badge off.
            if (itemInfo.level< ForgeController.Instance.nMaxLev && itemInfo.level>0)
            {
                ItemIcon.transform.Find("LevelText").gameObject.SetActive(true);
                ItemIcon.transform.Find("LevelText").GetComponent<Text>().text = string.Format("+{0}", itemInfo.level);
            }
            else if (itemInfo.level >= ForgeController.Instance.nMaxLev)
            {
                ItemIcon.transform.Find("Diamond").gameObject.SetActive(true);
            }
            // A count above 1 shows "×N". A single item instead shows the item's static ItemVO
            // level with the 级 suffix, not the forge level.
            if (itemInfo.num > 1)
            {
                ItemIcon.transform.Find("NumText").gameObject.SetActive(true);
                ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", itemInfo.num);
            }
            else
            {
                ItemIcon.transform.Find("NumText").gameObject.SetActive(true);
                ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("{0}级", itemInfo.ItemVO.level);
            }
           
        }
        /// <summary>
        /// Status 0 offers recharge, 1 offers the claim, and 2 disables the button as claimed; any
        /// other status leaves the button untouched. Listeners are cleared before adding, so a
        /// repeated call does not stack handlers on one click.
        /// </summary>
        private void SetButton(int status)
        {
            switch (status)
            {
                case 1:
                    RewardBtn.interactable = true;
                    string path = ResourceManager.GetPath(false, true, "Activity/GetAward-2");
                    RewardBtn.gameObject.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "GetAward-2");
                    RewardBtn.gameObject.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
                    RewardBtn.onClick.RemoveAllListeners();
                    RewardBtn.onClick.AddListener(RewardItem);
                    break;

                case 0:
                    RewardBtn.interactable = true;
                    RewardBtn.GetComponent<Image>().sprite = ResourcesUtil.Load("icon/Task/按钮-蓝", typeof(Sprite)) as Sprite;
                    RewardBtn.gameObject.transform.Find("Image").GetComponent<MyText>().redtoblue();
                    RewardBtn.gameObject.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-chongzhi");
                    RewardBtn.onClick.RemoveAllListeners();
                    RewardBtn.onClick.AddListener(MoveToRechargeView);
                    break;

                case 2:
                    RewardBtn.interactable = false;
                    RewardBtn.gameObject.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "HasAward-2");
                    RewardBtn.gameObject.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
                    break;
            }
        }

        private void MoveToRechargeView()
        {
            RechargeController.Instance.Init();
        }

        private void RewardItem()
        {
            WWWForm data = new WWWForm();
            data.AddField("vip", _UserVipLev);
            Debug.Log(_UserVipLev);
            // The response callback acts only when the reply's data has a getVipGift entry;
            // otherwise nothing is shown and the row is not refreshed. The same getVipGift value
            // feeds both the dialog and the slide message.
            HTTP.JsonAct("?act=Vip.getVipGift", data, ret =>
            {
                if (ret.data["getVipGift"] != null)
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.ActivityDetail_Vip, AnalySdkValue.ActivityDetail_Vip_GetAward);
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["getVipGift"], LanguageSystem.Instance.getText("activity", "vip title"), LanguageSystem.Instance.getText("common", "get item"), () =>
                    {
                        TopMsgController.Instance.ShowSlide(ret.data["getVipGift"]);
                        _refreshCallback();
                    });
                }
            }, true);
        }
    }
}
