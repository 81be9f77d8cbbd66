/*
 * Drives a seven-day login reward panel by fetching each day's claim status from the server and
 * rendering the chosen day's gift. Init posts a request and, in its callback, fills LoginAward and
 * picks DateNow; it then enables the day buttons, draws that day's gift and tells
 * ActivityController to refresh. Clicking a day button calls SetDateGift, which redraws the
 * featured icon, the full gift list and the claim button. The claim button calls GetItem, which
 * posts DateNow, shows the reward dialogs and marks that day claimed locally. BtnList child i is
 * taken to be day i+1 throughout.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Activity
{
	public class SevenLoginView : MonoBehaviour
	{
		public GameObject BtnList;

		public GameObject ScheduleList;

		public Text DateTitle;

		public GameObject ItemIcon;

		public Text ItemIntro;

		public GameObject GetItemList;

		public Button GetItemBtn;

		/// <summary>
		/// Reward data keyed by day number, built fresh by each successful Init; SetDateGift and
		/// GetItem index it directly, so a day missing from the server list throws
		/// KeyNotFoundException.
		/// </summary>
		private Dictionary<int, LoginAwardVO> LoginAward;

		/// <summary>
		/// The day that Init selects and GetItem claims; clicking a day button changes only what is
		/// displayed, not this value.
		/// </summary>
		private int DateNow;

		public SevenLoginView()
		{
		}

		public void Init()
		{
			// Reset before the request so a day with no nonzero status still leaves day 1
			// selected.
			this.DateNow = 1;
			WWWForm postForm = new WWWForm();
			postForm.AddField("type", 1);
			HTTP.json(Framework.Config.Config.HTTPROOT + "?act=User.showGift", postForm, delegate(GameResponse ret)
			{
				if (ret.code != 0)
				{
					MLogger.Log(ret.msg, null);
				}
				else
				{
					// Add throws if the server list repeats a date, which aborts the rest of this
					// callback.
					this.LoginAward = new Dictionary<int, LoginAwardVO>();
					List<JsonData> allinfo = ret.data["list"].asList();
					foreach (JsonData info in allinfo)
					{
						// Static reward data for the date, with its status then overwritten from
						// the server entry.
						LoginAwardVO LoginInfo = Singleton<StaticHttpData>.Instance.GetSevenLoginAward((int)info["date"]);
						LoginInfo.status = (int)info["status"];
						// DateNow becomes the highest date whose status is nonzero. For example,
						// statuses 2,2,1,0,0,0,0 for days 1 to 7 give DateNow 3.
						if (LoginInfo.status != 0 && LoginInfo.date > this.DateNow)
						{
							this.DateNow = LoginInfo.date;
						}
						this.LoginAward.Add((int)info["date"], LoginInfo);
					}
					// If day 7 is the selected day and its status is 3, the panel falls back to
					// day 1.
					if (this.DateNow == 7 && this.LoginAward[this.DateNow].status == 3)
					{
						this.DateNow = 1;
					}
					// Order matters: the buttons and LoginAward must be ready before SetDateGift
					// reads the dictionary.
					this.refreshButton();
					this.SetDateGift(this.DateNow);
					ActivityController.Instance.View.OnRefreshOfSeverData();
				}
			}, true, false);
		}

		/// <summary>
		/// Enables the buttons of days with a nonzero status and shows their schedule marker; every
		/// day, including status 0, still gets a click handler.
		/// </summary>
		private void refreshButton()
		{
			foreach (KeyValuePair<int, LoginAwardVO> info in this.LoginAward)
			{
				if (info.Value.status != 0)
				{
					// A missing child or "Image" node only logs a warning, so the remaining days
					// are still processed.
					try
					{
						this.BtnList.transform.GetChild(info.Key - 1).GetComponent<Button>().interactable = true;
						// The schedule may have fewer children than there are days; those days get
						// no marker.
						if (this.ScheduleList.transform.childCount >= info.Key)
						{
							this.ScheduleList.transform.GetChild(info.Key - 1).Find("Image").gameObject.SetActive(true);
						}
					}
					catch (Exception)
					{
						MLogger.LogWarning("TODO: SevenLoginView, refreshButton, 多次调用", null);
					}
				}
				// Outside the try, so an out-of-range day index here throws instead of being
				// logged.
				SetDateButton(this.BtnList.transform.GetChild(info.Key - 1).gameObject);
			}
		}

		/// <summary>
		/// The handler reads the day from the clicked object's name, so each BtnList child must be
		/// named with its day number, or int.Parse throws.
		/// </summary>
		private void SetDateButton(GameObject Button)
		{
			// Assigning onClick replaces any earlier handler, so repeated Init calls do not stack
			// handlers.
			EventTriggerListener.Get(Button).onClick = delegate(GameObject go)
			{
				int Date = int.Parse(go.name);
				this.SetDateGift(Date);
			};
		}

		private void SetDateGift(int date)
		{
			// The caller must pass a date present in LoginAward.
			LoginAwardVO info = this.LoginAward[date];
			this.DateTitle.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "sevenData", new object[]
			{
				Singleton<LanguageSystem>.Instance.getText("common", "num" + date)
			});
			string ItemText = info.item;
			// The item string holds ';'-separated entries, each 'id_count' or 'id_count_level'.
			// For "1001_3_5;2002_1", the featured icon uses item 1001 with count 3 and level 5.
			string[] ItemList = ItemText.Split(new string[]
			{
				";"
			}, StringSplitOptions.RemoveEmptyEntries);
			string[] ItemIcon = ItemList[0].Split(new char[]
			{
				'_'
			});
			// Only the first entry is drawn as the featured icon; SetGiftList shows all entries.
			ItemVO Item = Singleton<StaticHttpData>.Instance.GetItem(int.Parse(ItemIcon[0]));
			Image IconImage = this.ItemIcon.transform.Find("Image").GetComponent<Image>();
			// An icon value of "0" falls back to the item_1 sprite.
			if (Item.icon == "0")
			{
				IconImage.overrideSprite = (ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite);
			}
			else
			{
				IconImage.overrideSprite = (ResourcesUtil.Load("icon/" + Item.icon, typeof(Sprite)) as Sprite);
			}
			// A level below ForgeController.nMaxLev shows as "+level"; a level at or above it
			// shows the Diamond node instead.
			if (ItemIcon.Length > 2 && int.Parse(ItemIcon[2]) > 0)
			{
				if (int.Parse(ItemIcon[2]) < ForgeController.Instance.nMaxLev)
				{
					this.ItemIcon.transform.Find("LevelText").gameObject.SetActive(true);
					this.ItemIcon.transform.Find("LevelText").GetComponent<Text>().text = string.Format("+{0}", int.Parse(ItemIcon[2]));
				}
				else
				{
					this.ItemIcon.transform.Find("Diamond").gameObject.SetActive(true);
				}
			}
			else
			{
				this.ItemIcon.transform.Find("LevelText").gameObject.SetActive(false);
			}
			// A count above 1 shows "×count". Otherwise the same text node shows level
			// information, with the "turntolv" or "turn" format chosen for type 2 items by
			// reincarnation.
			if (int.Parse(ItemIcon[1]) > 1)
			{
				this.ItemIcon.transform.Find("NumText").gameObject.SetActive(true);
				this.ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", int.Parse(ItemIcon[1]));
			}
			else
			{
				this.ItemIcon.transform.Find("NumText").gameObject.SetActive(true);
				if (Item.type == 2 )
				{
					if (Item.reincarnation == 0)
					{
						this.ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format(Singleton<LanguageSystem>.Instance.getText("common", "turntolv"), Item.reincarnation, Item.level);
					}
					else
					{
						this.ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format(Singleton<LanguageSystem>.Instance.getText("common", "turn"), Item.reincarnation);
					}
				}
				else
				{
					this.ItemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("{0}级", Item.level);
				}
			}
			// The frame is reset to icon/0 and any running effect is destroyed before the quality
			// switch. Qualities outside 1 to 5 therefore keep the plain frame and no effect.
			UIUVEffectItem com = this.ItemIcon.GetComponent<UIUVEffectItem>();
			this.ItemIcon.GetComponent<Image>().overrideSprite = (ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite);
			if (com != null)
			{
				com.DestoryEffect();
			}
			switch (Item.quality)
			{
			case 1:
				this.ItemIcon.GetComponent<Image>().overrideSprite = (ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite);
				break;
			case 2:
				this.ItemIcon.GetComponent<Image>().overrideSprite = (ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite);
				break;
			// Qualities 3 to 5 also restart the UV effect, each with its own texture; quality 5
			// uses a larger scale.
			case 3:
				this.ItemIcon.GetComponent<Image>().overrideSprite = (ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite);
				if (com != null)
					com.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false, null);
				break;
			case 4:
				this.ItemIcon.GetComponent<Image>().overrideSprite = (ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite);
				if (com != null)
					com.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false, null);
				break;
			case 5:
				this.ItemIcon.GetComponent<Image>().overrideSprite = (ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite);
				if (com != null)
					com.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2f, 2f, 2f), 16, 14, true, false, null);
				break;
			}
			string DescText = info.desc;
			// Turns each literal two-backslash-plus-n sequence in the server description into a
			// real line break.
			this.ItemIntro.text = DescText.Replace("\\\\n", "\n");
			this.SetGiftList(info, ItemList);
			this.SetGetButton(info);
		}

		/// <summary>
		/// Rebuilds the gift strip from scratch. Item entries come first in string order, then
		/// gold, then diamond, each added only when its amount is above zero.
		/// </summary>
		private void SetGiftList(LoginAwardVO info, string[] ItemList)
		{
			// Clearing first keeps icons from earlier day selections out of the strip.
			DisplayUtils.DestoryAllChildren(this.GetItemList.transform);
			for (int i = 0; i < ItemList.Length; i++)
			{
				// RemoveEmptyEntries skips empty fields, so "1001__5" yields only two parts and
				// the level 5 is read as the count.
				string[] ItemText = ItemList[i].Split(new string[]
				{
					"_"
				}, StringSplitOptions.RemoveEmptyEntries);
				// Declared inside the loop, so each click closure below captures its own entry.
				PackageInfoVO Item = new PackageInfoVO();
				Item.itemId = int.Parse(ItemText[0]);
				Item.num = int.Parse(ItemText[1]);
				// The level stays at its default when the entry has no third field, which takes
				// the "no level" branch below.
				if (ItemText.Length > 2)
				{
					Item.level = int.Parse(ItemText[2]);
				}
				GameObject ItemIconAtla = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", this.GetItemList.transform);
				Image IconImage = ItemIconAtla.transform.Find("Image").GetComponent<Image>();
				if (Item.ItemVO.icon == "0")
				{
					IconImage.overrideSprite = (ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite);
				}
				else
				{
					IconImage.overrideSprite = (ResourcesUtil.Load("icon/" + Item.ItemVO.icon, typeof(Sprite)) as Sprite);
				}
				IconImage.SetNativeSize();
				// The count text is tinted with the item's quality colour; gold and diamond icons
				// skip this step.
				ItemIconAtla.transform.Find("NumText").GetComponent<Text>().color = GodHeadController.QualityColor[Item.ItemVO.quality];
				if (Item.level > 0)
				{
					if (Item.level < ForgeController.Instance.nMaxLev)
					{
						ItemIconAtla.transform.Find("LevelText").gameObject.SetActive(true);
						ItemIconAtla.transform.Find("LevelText").GetComponent<Text>().text = string.Format("+{0}", Item.level);
					}
					else
					{
						ItemIconAtla.transform.Find("LevelText").gameObject.SetActive(false);
						ItemIconAtla.transform.Find("Diamond").gameObject.SetActive(true);
					}
				}
				else
				{
					ItemIconAtla.transform.Find("LevelText").gameObject.SetActive(false);
				}
				// Unlike SetDateGift, a count of 1 here always shows the generic level text, with
				// no type 2 reincarnation formatting.
				if (Item.num > 1L)
				{
					ItemIconAtla.transform.Find("NumText").gameObject.SetActive(true);
					ItemIconAtla.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", Item.num);
				}
				else
				{
					ItemIconAtla.transform.Find("NumText").gameObject.SetActive(true);
					ItemIconAtla.transform.Find("NumText").GetComponent<Text>().text = string.Format("{0}级", Item.ItemVO.level);
				}
				UIUVEffectItem com = ItemIconAtla.GetComponent<UIUVEffectItem>();
				ItemIconAtla.GetComponent<Image>().overrideSprite = (ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite);
				if (com != null)
				{
					com.DestoryEffect();
				}
				switch (Item.ItemVO.quality)
				{
				case 1:
					ItemIconAtla.GetComponent<Image>().overrideSprite = (ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite);
					break;
				case 2:
					ItemIconAtla.GetComponent<Image>().overrideSprite = (ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite);
					break;
				case 3:
					ItemIconAtla.GetComponent<Image>().overrideSprite = (ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite);
					if (com != null)
						com.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false, null);
					break;
				case 4:
					ItemIconAtla.GetComponent<Image>().overrideSprite = (ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite);
					if (com != null)
						com.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false, null);
					break;
				case 5:
					ItemIconAtla.GetComponent<Image>().overrideSprite = (ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite);
					if (com != null)
						com.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2f, 2f, 2f), 16, 14, true, false, null);
					break;
				}
				// Clearing listeners first leaves exactly one tips handler on the icon.
				ItemIconAtla.GetComponent<Button>().onClick.RemoveAllListeners();
				ItemIconAtla.GetComponent<Button>().onClick.AddListener(delegate()
				{
					DialogSystem.Instance.ShowItemTipsDialog(Item, null, Galletor.Hunter.Controller.Props.PropsController.PropsButton.NullBtn, null, 0, null, true);
				});
			}
			if (info.gold > 0)
			{
				GameObject goldObj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", this.GetItemList.transform);
				goldObj.transform.Find("Diamond").gameObject.SetActive(false);
				goldObj.transform.Find("LevelText").gameObject.SetActive(false);
				goldObj.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", info.gold);
				goldObj.transform.Find("Image").GetComponent<Image>().overrideSprite = (ResourcesUtil.Load("icon/icon-gold", typeof(Sprite)) as Sprite);
				goldObj.transform.Find("Image").GetComponent<Image>().SetNativeSize();
			}
			if (info.diamond > 0)
			{
				GameObject diamondObj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", this.GetItemList.transform);
				diamondObj.transform.Find("Diamond").gameObject.SetActive(false);
				diamondObj.transform.Find("LevelText").gameObject.SetActive(false);
				diamondObj.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", info.diamond);
				diamondObj.transform.Find("Image").GetComponent<Image>().overrideSprite = (ResourcesUtil.Load("icon/icon-diamond", typeof(Sprite)) as Sprite);
				diamondObj.transform.Find("Image").GetComponent<Image>().SetNativeSize();
			}
		}

		/// <summary>
		/// Sets the claim button's label, greying and click action from the day's status. Status 0
		/// shows a notice dialog, 1 claims, and 2 and 3 disable the button. Listeners are cleared
		/// first so repeated calls never stack; any other status leaves the button with no action
		/// and its label and interactable state unchanged.
		/// </summary>
		private void SetGetButton(LoginAwardVO info)
		{
			this.GetItemBtn.onClick.RemoveAllListeners();
			if (info.status == 0)
			{
				this.GetItemBtn.interactable = true;
				string PrepPath = ResourceManager.GetPath(false, true, "Activity/NotAward");
				this.GetItemBtn.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "NotAward");
				this.GetItemBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
				this.GetItemBtn.onClick.AddListener(delegate()
				{
					DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("SevenLoginView", "lrfc"), null, null);
				});
			}
			else if (info.status == 1)
			{
				string PrepPath = ResourceManager.GetPath(false, true, "Activity/GetAward");
				this.GetItemBtn.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "GetAward");
				this.GetItemBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
				this.GetItemBtn.interactable = true;
				this.GetItemBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(this.GetItem));
			}
			else if (info.status == 2)
			{
				string PrepPath = ResourceManager.GetPath(false, true, "Activity/HasAward");
				this.GetItemBtn.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "HasAward");
				this.GetItemBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
				this.GetItemBtn.interactable = false;
			}
			else if (info.status == 3)
			{
				string PrepPath = ResourceManager.GetPath(false, true, "Activity/OutDate");
				this.GetItemBtn.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "OutDate");
				this.GetItemBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
				this.GetItemBtn.interactable = false;
			}
		}

		/// <summary>
		/// Claims the reward for DateNow and updates local state in the callback without waiting
		/// for another Init.
		/// </summary>
		private void GetItem()
		{
			WWWForm PostForm = new WWWForm();
			PostForm.AddField("type", 1);
			PostForm.AddField("date", this.DateNow);
			HTTP.json(Framework.Config.Config.HTTPROOT + "?act=User.getGiftAward", PostForm, delegate(GameResponse ret)
			{
				// The analytics value is the event prefix followed by the day number, such as a
				// suffix of 3 for day 3.
				AnalySDKManager.TrackEvent(AnalySdkKey.SevenLogin_Detail.ToString(), AnalySdkValue.SevenLogin_Detail_.ToString() + DateNow.ToString());
				Action closeButtonCallback = null;
				// On day 1, closing the reward dialog chains a preview of the next day's award,
				// taken from "awardNext".
				if (this.DateNow == 1)
				{
					closeButtonCallback = delegate()
					{
						DialogSystem.Instance.ShowGetItemDialog(ret.data["awardNext"], Singleton<LanguageSystem>.Instance.getText("SevenLoginView", "AdvanceNotice"), Singleton<LanguageSystem>.Instance.getText("SevenLoginView", "TomorrowGift"), null, false, false, false, Singleton<LanguageSystem>.Instance.getText("button", "zi_wozhidaola"));
					};
				}
				// The reward dialog and slide message appear only when the response carries
				// "award"; without it the day-1 preview callback is never shown.
				if (ret.data["award"] != null)
				{
					DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], Singleton<LanguageSystem>.Instance.getText("SevenLoginView", "lqcg"), Singleton<LanguageSystem>.Instance.getText("SevenLoginView", "qrjl") + Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "sevenData", new object[]
					{
						Singleton<LanguageSystem>.Instance.getText("common", "num" + this.DateNow)
					}), closeButtonCallback, false, false, true, string.Empty);
					Galletor.Hunter.Controller.TopMsg.TopMsgController.Instance.ShowSlide(ret.data["award"]);
				}
				// The claimed day is marked status 2 locally, and the button redraws as disabled.
				this.LoginAward[this.DateNow].status = 2;
				this.SetGetButton(this.LoginAward[this.DateNow]);
				// Also updates the shared weekly status on ActivityController and refreshes its
				// icon.
				ActivityController.Instance.login_week_status = 2;
				ActivityController.Instance.Refreshicon();
			}, true, false);
		}

		/// <summary>
		/// Sets static labels once when the object awakes, before Init runs. Day button i is
		/// labelled with the "num" text for day i+1, matching the key-1 indexing in refreshButton.
		/// </summary>
		private void Awake()
		{
			this.transform.Find("RightPanel/GetItemBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-lingqujiangli");
			for (int i = 0; i < this.BtnList.transform.childCount; i++)
			{
				this.BtnList.transform.GetChild(i).Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "num" + (i + 1));
			}
		}
	}
}
