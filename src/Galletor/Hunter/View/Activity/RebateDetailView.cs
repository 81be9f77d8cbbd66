/*
 * Shows one recharge-rebate entry and lets the player claim it. Init looks up the activity record
 * by sid in static data and parses its reward string into a PackageInfoVO. It then fills the intro
 * text, draws the reward icon and sets the claim button from status. SetInfo must run before
 * SetButton, because SetInfo is what picks _rewardBtn from the AllServer or Single sub-tree. A
 * claim posts the sid to Recharge.award; once the reward dialog is dismissed, type 2 entries lock
 * the button as claimed locally, while other types leave the refresh to the caller's callback.
 */
using System;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Mail;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Activity
{
	public class RebateDetailView : MonoBehaviour
	{
		public GameObject ItemIcon;
		public Text IntroText;

		private Button _rewardBtn;
		private RechargeActivityVO _recharge;
		private PackageInfoVO _itemInfo;
		/// <summary>
		/// Number of times the reward has been taken, shown against the activity's receive_num on
		/// Single entries.
		/// </summary>
		private int _receive;
		/// <summary>
		/// Called after a non-type-2 claim so the owner can reload its state; may be null.
		/// </summary>
		private Action _refreshCallback;

		public void Init(int sid, int status, int receive = 0, Action callback = null)
		{
			_recharge = StaticHttpData.Instance.GetRechargeBySid(sid);
			_receive = receive;
			_itemInfo = GetItem(_recharge.item);
			_refreshCallback = callback;
			SetInfo();
			SetItemIcon();
			SetButton(status);
		}

		private void SetInfo()
		{
			// Type 2 uses the AllServer layout; any other type uses Single, which also shows the
			// receive count. The chosen sub-tree is only activated here and never hidden.
			if (_recharge.type == 2)
			{
				transform.Find("AllServer").gameObject.SetActive(true);
				_rewardBtn = transform.Find("AllServer/Button").GetComponent<Button>();
				IntroText.text = LanguageSystem.Instance.getReplaceTxt("activity", "all rebate intro", _recharge.diamond_misc);
			}
			else
			{
				transform.Find("Single").gameObject.SetActive(true);
				_rewardBtn = transform.Find("Single/Button").GetComponent<Button>();
				IntroText.text = LanguageSystem.Instance.getReplaceTxt("activity", "consume rebate intro", _recharge.diamond_misc, _recharge.receive_num);
				transform.Find("Single/Text").GetComponent<Text>().text = LanguageSystem.Instance.getReplaceTxt("activity", "award time", _receive, _recharge.receive_num);
			}
		}

		private PackageInfoVO GetItem(string item)
		{
			// Only the first ';'-separated entry is used, read as underscore fields id_num with an
			// optional _level: "1001_5_3;2002_1" gives itemId 1001, num 5, level 3. Fewer than two
			// fields returns null, and a non-numeric field makes int.Parse throw.
			string[] content = item.Split(new string[] {";"}, StringSplitOptions.RemoveEmptyEntries);
			string[] data = content[0].Split('_');

			if (data.Length < 2)
			{
				return null;
			}

			PackageInfoVO packageInfo = new PackageInfoVO();
			packageInfo.itemId = int.Parse(data[0]);
			packageInfo.num = int.Parse(data[1]);
			if (data.Length > 2)
			{
				packageInfo.level = int.Parse(data[2]);
			}
			return packageInfo;
		}

		private void SetItemIcon()
		{
			Transform iconImg = ItemIcon.transform.Find("Image");
			Image image = iconImg.GetComponent<Image>();
			// An icon value of "0" falls back to the item_1 sprite.
			if (_itemInfo.ItemVO.icon == "0")
			{
				image.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof (Sprite)) as Sprite;
			}
			else
			{
				image.overrideSprite = ResourcesUtil.Load("icon/" + _itemInfo.ItemVO.icon, typeof (Sprite)) as Sprite;
			}
			image.SetNativeSize();
			UIUVEffectItem itemBg = ItemIcon.GetComponent<UIUVEffectItem>();
			// The frame is reset to the neutral sprite and any old effect is destroyed first.
			// Qualities outside 1 to 5 therefore keep a plain frame, and a reused icon does not
			// carry over a previous effect.
			ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof (Sprite)) as Sprite;
			if (itemBg != null)
			{
				itemBg.DestoryEffect();
			}
			switch (_itemInfo.ItemVO.quality)
			{
				case 1:
					ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof (Sprite)) as Sprite;
					break;
				case 2:
					ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof (Sprite)) as Sprite;
					break;
				case 3:
					ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof (Sprite)) as Sprite;
					if (itemBg != null) itemBg.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f));
					break;
				case 4:
					ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof (Sprite)) as Sprite;
					if (itemBg != null) itemBg.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f));
					break;
				case 5:
					ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof (Sprite)) as Sprite;
					if (itemBg != null) itemBg.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2.0f, 2.0f, 2.0f));
					break;
				default:
					break;
			}
			// Levels from 1 to nMaxLev - 1 show "+level", levels of nMaxLev and above show the
			// Diamond marker, and zero or negative levels show neither.
			if (_itemInfo.level < ForgeController.Instance.nMaxLev && _itemInfo.level > 0)
			{
				ItemIcon.transform.Find("LevelText").gameObject.SetActive(true);
				ItemIcon.transform.Find("LevelText").GetComponent<Text>().text = string.Format("+{0}", _itemInfo.level);
			}
			else if (_itemInfo.level >= ForgeController.Instance.nMaxLev)
			{
				ItemIcon.transform.Find("Diamond").gameObject.SetActive(true);
			}
			if (_itemInfo.num > 1)
			{
				ItemIcon.transform.Find("NumText").gameObject.SetActive(true);
				ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", _itemInfo.num);
			}
			else
			{
				// A single item shows reincarnation text instead of a count: the turntolv format
				// (which also takes the item level) when reincarnation is 0, otherwise the turn
				// format.
				ItemIcon.transform.Find("NumText").gameObject.SetActive(true);
				if (_itemInfo.ItemVO.reincarnation == 0)
				{
					ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format(LanguageSystem.Instance.getText("common", "turntolv"), _itemInfo.ItemVO.reincarnation, _itemInfo.ItemVO.level);
				}
				else
				{
					ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format(LanguageSystem.Instance.getText("common", "turn"), _itemInfo.ItemVO.reincarnation);
				}
			}
			// The first child of this view is the clickable icon; clearing its listeners first
			// keeps repeated Init calls from stacking tip dialogs.
			GameObject _itemIcon = gameObject.transform.GetChild(0).gameObject;
			_itemIcon.GetComponent<Button>().onClick.RemoveAllListeners();
			_itemIcon.GetComponent<Button>().onClick.AddListener(delegate()
			{
				DialogSystem.Instance.ShowItemTipsDialog(_itemInfo);
			});
		}

		private void SetButton(int status)
		{
			// Status 1 means claimable, 0 not yet reached, and 2 already claimed; any other value
			// only disables the button and leaves its label unchanged.
			if (status != 1)
			{
				_rewardBtn.interactable = false;
				if (status == 0)
				{
					_rewardBtn.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "NotAward-2");
					_rewardBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
				}
				else if (status == 2)
				{
					_rewardBtn.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "HasAward-2");
					_rewardBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
				}
			}
			else
			{
				_rewardBtn.interactable = true;
				_rewardBtn.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "GetAward-2");
				_rewardBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
				// Removing before adding keeps a single RewardItem handler when SetButton(1) runs
				// more than once.
				_rewardBtn.onClick.RemoveListener(RewardItem);
				_rewardBtn.onClick.AddListener(RewardItem);
			}
		}

		private void RewardItem()
		{
			WWWForm form = new WWWForm();
			form.AddField("sid", _recharge.sid);

			HTTP.JsonAct("?act=Recharge.award", form, delegate(GameResponse ret)
			{
				// A response without an award shows nothing and leaves the button as it is.
				if (ret.data["award"] != null)
				{
					string title = _recharge.type == 2 ? "all rebate title" : "consume rebate title";
					DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], LanguageSystem.Instance.getText("activity", title), LanguageSystem.Instance.getText("common", "get item"), delegate
					{
						TopMsgController.Instance.ShowSlide(ret.data["award"]);
						// Type 2 is locked locally through SetButton(2); other types rely on
						// _refreshCallback to redraw with fresh counts.
						if (_recharge.type == 2)
						{
							SetButton(2);
						}
						else if (_refreshCallback != null)
						{
							_refreshCallback();
						}
					});
				}
			});
		}
	}
}
