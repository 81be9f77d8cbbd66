/*
 * Renders one reward row of a recharge rebate list and lets the player claim it. Init or
 * InitRecharge looks up the activity config by sid, stores the claim count and callback, and turns
 * the config's item string into reward records. It then fills the texts, creates one icon per
 * reward and sets the claim button from the server status. A claim sends the sid to the server,
 * shows the returned rewards, then runs the stored callback so the owning view can rebuild. Each
 * call adds icons and listeners without clearing them, so it is meant to run once on a freshly
 * created row.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter.Util;
using DG.Tweening;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using UnityEngine.UI;
using UnityEngine;
using LitJson;

namespace Galletor.Hunter.View.Activity
{
    public class SingleRebateDetail : MonoBehaviour 
    {
        public Text IntroText;
        public GameObject IconGrid;
        public Button RewardBtn;
        public Text RewardText;
        /// <summary>
        /// Static config for this row; its item, diamond_misc, receive_num, sid and type fields are
        /// read by every later step.
        /// </summary>
        RechargeActivityVO _recharge;
        PackageInfoVO[] _itemInfo;
        /// <summary>
        /// Claims already made, taken from the server's receive_num and shown against the config's
        /// receive_num limit.
        /// </summary>
        int _receive;
        /// <summary>
        /// The owning views pass their own Init here, so a successful claim refetches server data
        /// and rebuilds the whole list.
        /// </summary>
        System.Action _refreshCallback;

        /// <summary>
        /// The order matters: _recharge and _itemInfo must be set before SetInfo and SetItem read
        /// them.
        /// </summary>
        public void Init(int sid, int status, int receive, Action callback)
        {
            _recharge = StaticHttpData.Instance.GetRechargeBySid(sid);
            _receive = receive;
            _itemInfo = GetItem(_recharge.item);
            _refreshCallback = callback;
            SetInfo();
            SetItem();
            SetButton(status);
        }

        /// <summary>
        /// Same steps as Init; only the intro text key differs ("single recharge intro" instead of
        /// "single rebate intro").
        /// </summary>
        public void InitRecharge(int sid, int status, int receive, Action callback)
        {
            _recharge = StaticHttpData.Instance.GetRechargeBySid(sid);
            _receive = receive;
            _itemInfo = GetItem(_recharge.item);
            _refreshCallback = callback;
            SetRechargeInfo();
            SetItem();
            SetButton(status);
        }

        void SetInfo()
        {
            IntroText.text = LanguageSystem.Instance.getReplaceTxt("activity", "single rebate intro", _recharge.diamond_misc, _recharge.receive_num);
            // Claim progress line; with _receive 1 and receive_num 3 the template is filled with 1
            // and 3.
            transform.Find("Back/Single/Text").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("activity", "award time", _receive, _recharge.receive_num);
        }

        void SetRechargeInfo()
        {
            IntroText.text = LanguageSystem.Instance.getReplaceTxt("activity", "single recharge intro", _recharge.diamond_misc, _recharge.receive_num);
            transform.Find("Back/Single/Text").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("activity", "award time", _receive, _recharge.receive_num);
        }

        /// <summary>
        /// Parses ';'-separated entries of the form id_num or id_num_level, so "101_5;202_1_3"
        /// gives item 101 ×5 and item 202 ×1 at level 3. An empty string gives an empty array, and
        /// a non-numeric field makes int.Parse throw.
        /// </summary>
        PackageInfoVO[] GetItem(string item)
        {
            string[] itemArr = item.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            List<PackageInfoVO> itemList = new List<PackageInfoVO>();
            for (int i = 0; i < itemArr.Length; i++)
            {
                string[] perItemArr = itemArr[i].Split('_');
                // Entries with fewer than two fields, such as "101", are skipped rather than
                // failing the whole list.
                if (perItemArr.Length < 2)
                {
                    continue;
                }
                PackageInfoVO vo = new PackageInfoVO();
                vo.itemId = int.Parse(perItemArr[0]);
                vo.num = int.Parse(perItemArr[1]);
                // The optional third field is the level; without it the level keeps whatever
                // default PackageInfoVO gives it.
                if (perItemArr.Length > 2)
                {
                    vo.level = int.Parse(perItemArr[2]);
                }
                itemList.Add(vo);
            }
            return itemList.ToArray();
        }

        void SetItem()
        {
            // Icons are appended to IconGrid in the order the item string lists them.
            for (int i = 0; i < _itemInfo.Length; i++)
            {
                GameObject Item = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", IconGrid.transform);
                SetItemIcon(Item, _itemInfo[i]);
            }
        }

        void SetItemIcon(GameObject ItemIcon, PackageInfoVO itemInfo)
        {
            Image icon = ItemIcon.transform.Find("Image").GetComponent<Image>();
            // An item whose icon name is "0" uses the item_1 sprite instead.
            if (itemInfo.ItemVO.icon == "0")
                icon.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            else
                icon.overrideSprite = ResourcesUtil.Load("icon/" + itemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            icon.SetNativeSize();

            UIUVEffectItem effect = ItemIcon.GetComponent<UIUVEffectItem>();
            ItemIcon.GetComponent<Button>().onClick.AddListener(() =>
            {
                DialogSystem.Instance.ShowItemTipsDialog(itemInfo, null, PropsController.PropsButton.NullBtn);
            });
            // The frame is first reset to the "icon/0" sprite and any old effect is removed.
            // Quality 1–5 then replace the frame; any other quality keeps the reset sprite and
            // gets no effect.
            ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/" + 0, typeof(Sprite)) as Sprite;
            if (effect != null)
            {
                effect.DestoryEffect();
            }
            // Quality 3, 4 and 5 also get an animated effect, with the quality 5 effect scaled 2
            // instead of 1.2.
            switch (itemInfo.ItemVO.quality)
            {
                case 1:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/" + "Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/" + "Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/" + "Purple", typeof(Sprite)) as Sprite;
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new UnityEngine.Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                    break;
                case 4:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/" + "Yellow", typeof(Sprite)) as Sprite;
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new UnityEngine.Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                    break;
                case 5:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/" + "Red", typeof(Sprite)) as Sprite;
                    if (effect != null)
                        effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new UnityEngine.Vector3(2, 2, 2), 16, 14, true);
                    break;
            }

            // A level strictly between 0 and nMaxLev shows "+level"; for example, level 5 with a
            // max of 10 shows "+5". A level at or above the max shows the Diamond marker instead,
            // and a level of 0 or less shows neither.
            if (itemInfo.level < ForgeController.Instance.nMaxLev && itemInfo.level > 0)
            {
                ItemIcon.transform.Find("LevelText").gameObject.SetActive(true);
                ItemIcon.transform.Find("LevelText").GetComponent<Text>().text = string.Format("+{0}", itemInfo.level);
            }
            else if (itemInfo.level >= ForgeController.Instance.nMaxLev)
            {
                ItemIcon.transform.Find("Diamond").gameObject.SetActive(true);
            }

            // A count above 1 shows "×count". For a single item the same label shows the item
            // definition's level with a suffix.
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

        void SetButton(int status)
        {
            // Status 1 means claimable, 0 means not yet reached and 2 means already claimed. Any
            // other value disables the button and leaves its label unchanged.
            if (status == 1)
            {
                RewardBtn.interactable = true;
                RewardBtn.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "GetAward-2");
                RewardBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
                // The listener is added only in the claimable case, so disabled rows never send a
                // claim.
                RewardBtn.onClick.AddListener(RewardItem);
            }
            else
            {
                RewardBtn.interactable = false;
                if (status == 0)
                {
                    RewardBtn.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "NotAward-2");
                    RewardBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
                }
                else if (status == 2)
                {
                    RewardBtn.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "HasAward-2");
                    RewardBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
                }
            }
           
        }

        void RewardItem()
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", _recharge.sid);
            // Sends this row's sid to Recharge.award. If the reply has no award, nothing happens
            // and the row keeps its state.
            HTTP.JsonAct("?act=Recharge.award", form, (GameResponse ret) =>
            {
                if (ret.data["award"] != null)
                {
                    // Config types 2 and 4 use the "all rebate" title; every other type uses the
                    // "consume rebate" title.
                    string title = _recharge.type == 2 || _recharge.type == 4 ? "all rebate title" : "consume rebate title";
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], LanguageSystem.Instance.getText("activity", title), LanguageSystem.Instance.getText("common", "get item"), () =>
                    {
                        TopMsgController.Instance.ShowSlide(ret.data["award"]);
                        // Runs only after the reward dialog closes, so the list is rebuilt after
                        // the player has seen the rewards.
                        _refreshCallback();
                    });
                }                           
            });
        }
    }
}
