/*
 * Fills one row of the advancement reward list. Init looks up the reward config by sid, shows the
 * artifact name and level, sets the claim button from a status code, and then parses the reward's
 * item string into icons under IconGrid. A claim posts the sid to the server and shows the award
 * dialog. When that dialog's callback runs, the row greys its button and invokes the callback
 * handed in by the owning list. Awake sets the values shared by every row, leaving Init to set
 * only the per-row ones.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Net;

namespace Galletor.Hunter.View.Activity
{
    public class AdvanceDayDetail : MonoBehaviour
    {
        public Button AwardBtn;
        public MyText NameImg;
        public UVImage LevelImg;

        private PackageInfoVO[] _itemInfo;
        public GameObject IconGrid;

        /// <summary>
        /// Invoked after a claim completes. AdvanceDayView passes its own Init here, so a claim
        /// reloads and rebuilds the whole list.
        /// </summary>
        private Action _refreshCallback;

        /// <summary>
        /// Static reward config for this row, read by Init and RewardItem. Init must run before the
        /// button can be clicked.
        /// </summary>
        private ArtifactRewardVO _rewardInfo;
        /// <summary>
        /// status  1可领取 2以领取 0未激活 3已领取
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="status"></param>
        public void Init(int sid, int status,Action callback)
        {
            _rewardInfo = StaticHttpData.Instance.GetArtifactRewardBySid(sid);
            SetArtifactName();
            // Stored before SetButton, so the RewardItem listener it may attach can reach the
            // callback.
            _refreshCallback = callback;
            SetButton(status);

            _itemInfo = GetItem(_rewardInfo.item_id.ToString());
            SetItem();

        }

        /// <summary>
        /// Parses "id_count[_level]" entries separated by ";". For example, "101_5;202_1_3" gives
        /// item 101 ×5 and item 202 ×1 at level 3. The split drops empty entries, and entries with
        /// fewer than two parts are skipped. A non-numeric part makes int.Parse throw a
        /// FormatException.
        /// </summary>
        private PackageInfoVO[] GetItem(string item)
        {
            string[] itemArr = item.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            List<PackageInfoVO> packageList = new List<PackageInfoVO>();
            for (int i = 0; i < itemArr.Length; i++)
            {
                string[] itemit = itemArr[i].Split('_');
                if (itemit.Length < 2) continue;
                PackageInfoVO pack = new PackageInfoVO();
                pack.itemId = int.Parse(itemit[0]);
                pack.num = int.Parse(itemit[1]);
                if (itemit.Length > 2)
                {
                    pack.level = int.Parse(itemit[2]);
                }
                packageList.Add(pack);

            }
            return packageList.ToArray();
        }

        /// <summary>
        /// Spawns one icon prefab per parsed item under IconGrid. Nothing is cleared first, so each
        /// call adds to the icons already there.
        /// </summary>
        private void SetItem()
        {
            for (int i = 0; i < _itemInfo.Length; i++)
            {
                GameObject icon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/AdvanDayItemIcon", IconGrid.transform);
                SetItemIcon(icon, _itemInfo[i]);
            }
        }

        private void SetItemIcon(GameObject ItemIcon, PackageInfoVO itemInfo)
        {
            Image Icon = ItemIcon.transform.Find("Image").GetComponent<Image>();

            // An icon value of "0" falls back to the generic item_1 sprite.
            if (itemInfo.ItemVO.icon == "0")
            {
                Icon.overrideSprite = ResourcesUtil.LoadSprite("icon/item_1");
            }
            else
            {
                Icon.overrideSprite = ResourcesUtil.LoadSprite("icon/" + itemInfo.ItemVO.icon);
            }
            Icon.SetNativeSize();
            ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", itemInfo.num);
            UIUVEffectItem item = ItemIcon.GetComponent<UIUVEffectItem>();
            // Default frame. It stays for any quality outside 1 to 5, because the default case
            // changes nothing. Any previous effect is removed before a quality case may configure
            // a new one.
            ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
            if (item != null)
            {
                item.DestoryEffect();
            }

            // Qualities 1 and 2 only swap the frame. Qualities 3, 4 and 5 also configure the UV
            // effect with their own texture, and quality 5 uses scale 2 instead of 1.2.
            switch (itemInfo.ItemVO.quality)
            {
                case 1:
                    //绿色品质
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    //蓝色品质
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    //紫色品质
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    if (item != null)
                        item.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 4:
                    //金色品质
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    if (item != null)
                        item.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 5:
                    //红色品质
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    if (item != null)
                        item.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2, 2, 2), 16, 14, true, false);
                    break;
                default: break;
            }

            PackageInfoVO packageInfo = new PackageInfoVO();

            GameObject parent = this.gameObject.transform.GetChild(0).gameObject;
            //tips点击

            parent.GetComponent<Button>().onClick.RemoveAllListeners();
            item.GetComponent<Button>().onClick.AddListener(() =>
            {
                DialogSystem.Instance.ShowItemTipsDialog(itemInfo, null, PropsController.PropsButton.NullBtn);
            });
        }

        /// <summary>
        /// The name text is read from the "button" table under "name_" plus the artifact id; for
        /// example, artifact 7 reads "name_7".
        /// </summary>
        private void SetArtifactName()
        {
            string _name = "name_" + _rewardInfo.artifact_id;
            LevelImg.SetCur(_rewardInfo.level);
            NameImg.text = LanguageSystem.Instance.getText("button", _name);
        }

        /// <summary>
        /// status  1可领取 2以领取 0未激活 3已领取
        /// </summary>
        /// <param name="status"></param>
        private void SetButton(int status)
        {
            // Only status 1 enables the button and attaches RewardItem. Every other status
            // disables it, but only 0 and 2 change its label.
            if (status != 1)
            {
                AwardBtn.interactable = false;
                if (status == 0)
                {
                    AwardBtn.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "NotAward-2");
                    AwardBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
                }
                else if (status == 2)
                {
                    AwardBtn.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "HasAward-2");
                    AwardBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
                }
            }
            else
            {
                AwardBtn.interactable = true;
                AwardBtn.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "GetAward-2");
                AwardBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
                AwardBtn.onClick.AddListener(RewardItem);
            }
        }

        /// <summary>
        /// Claims this row's reward by posting its sid. If the response has no "award" entry,
        /// nothing follows and the button stays enabled.
        /// </summary>
        public void RewardItem()
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", _rewardInfo.sid);
            HTTP.JsonAct("?act=ArtifactReward.getAward", form, (GameResponse ret) =>
            {
                if (ret.data["award"] != null)
                {
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], LanguageSystem.Instance.getText("activity", "artifact reward name"), LanguageSystem.Instance.getText("common", "get item"), () =>
                     {
                         // These steps run in the dialog's callback, not on the response. The
                         // button is set to claimed before the owner's callback, which in
                         // AdvanceDayView requests the list again and rebuilds this row.
                         TopMsgController.Instance.ShowSlide(ret.data["award"]);
                         SetButton(2);
                         _refreshCallback();
                     }, false, false, true);
                }
            }, true, false);
        }

        // Use this for initialization
        private void Awake()
        {

            // Sets the "advance to" label and the level-number image texture, which are the same
            // for every row.
            this.transform.Find("AdvanceText").GetComponent<Text>().text = LanguageSystem.Instance.getText("activity", "advance to");
            var path = ResourceManager.GetPath(false, true, "Attribute/advanceLevel");
            LevelImg.GetComponent<RawImage>().texture = ResourcesUtil.LoadSprite(path).texture;
        }
    }
}
