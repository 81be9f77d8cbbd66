/*
 * Shows a scrollable dialog of equipment entries and reports the one the player picks. Each public
 * Init method fills either showList (from a filtered array or a given list) or showDictionary (the
 * user's worn items keyed by slot), stores one of two callbacks, and activates a panel. It then
 * calls ShowList on that panel's grid. ShowList binds DoDealPosition to scrolling; DoDealPosition
 * creates entry prefabs as they are needed and keeps only a window of about ten entries active.
 * Clicking an entry runs ChooseItem, which hands the entry to whichever callback is set and closes
 * the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Equipment;

namespace Galletor.Hunter.Controller.WeaponList
{
	[RequirePrefab("GUI/WeaponList/WeaponListView")]
	public class WeaponListView : DialogBase
	{
		/// <summary>
		/// Set by the single-item Init methods; ChooseItem checks it first.
		/// </summary>
		private Action<PackageInfoVO> callback;
		/// <summary>
		/// Set only by InitAllWeaponList; ChooseItem uses it only when callback is null, passing
		/// the slot stored on the clicked entry.
		/// </summary>
		private Action<EquipmentPart,PackageInfoVO> callback2;
		/// <summary>
		/// Item drawn in the current-item panel by SetEquipNow; set only by InitHasWeaponList.
		/// </summary>
		private PackageInfoVO EquipNow;
		private List<PackageInfoVO> showList = new List<PackageInfoVO>();
		/// <summary>
		/// DoDealPosition treats showList and this dictionary as one sequence whose length is the
		/// sum of their counts.
		/// </summary>
		private Dictionary<EquipmentPart,PackageInfoVO> showDictionary = new Dictionary<EquipmentPart, PackageInfoVO>();
		/// <summary>
		/// Entry prefabs created so far, appended as the user scrolls and not removed here.
		/// </summary>
		private List<GameObject> PackageGameObjects = new List<GameObject>();
		private GameObject _currentGrid;
		/// <summary>
		/// Start of the window from the last DoDealPosition run; ShowList resets it to -1.
		/// </summary>
		private int _showIndex = 0;
		private bool _isEquip;

		public void Awake()
		{
			// Awake fills localized button labels before any Init runs.
			transform.Find("WeaponTips/btns/Close_Btn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button","close");
			transform.Find("WeaponTips/Attr_Choose/EquipNow/WeaponDetail/chooseBtn/equipIcon").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button","zhuangbei");
			transform.Find("WeaponTips/Attr_Choose/EquipNow/WeaponDetail/chooseBtn/ChooseIcon").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button","zhuangbei");

		}
		// 显示全部装备列表
		public void InitAllWeaponList(AttrUserInfoVO User, Action<EquipmentPart,PackageInfoVO> onChoose)
		{
			Debug.Log("全部裝備列表");
			callback2 = onChoose;
			// showList stays empty here, so in DoDealPosition index i maps straight to the i-th
			// dictionary entry.
			showDictionary = getUserEquipList(User);
			transform.Find("WeaponTips/forge_Choose").gameObject.SetActive(true);
			transform.Find("WeaponTips/TopName/name").GetComponent<Text>().text=LanguageSystem.Instance.getText("WeaponListView","equip_list");
			GameObject ListView = transform.Find("WeaponTips/forge_Choose/ChooseForge/ScrollRect/Grid").gameObject;
			// false is passed on as isEquip to each entry's SetWeapon.
			ShowList(ListView, false);
			SetCloseBtn();
		}
		// 显示武器列表
		public void InitWeaponList(PackageInfoVO[] ItemListAll, Action<PackageInfoVO> onChoose)
		{
			foreach(PackageInfoVO equip in ItemListAll)
			{
				Debug.Log("某一特定部位裝備列表:"+equip);
			}
			callback = onChoose;
			// Appends only the items of type 2 and type 5 to showList.
			GetShowList(ItemListAll);
			transform.Find("WeaponTips/forge_Choose").gameObject.SetActive(true);
			transform.Find("WeaponTips/TopName/name").GetComponent<Text>().text=LanguageSystem.Instance.getText("WeaponListView","equip_list");
			GameObject ListView = transform.Find("WeaponTips/forge_Choose/ChooseForge/ScrollRect/Grid").gameObject;
			ShowList(ListView, false);
			SetCloseBtn();
		}
		// 选择装备界面
		public void InitHasWeaponList(PackageInfoVO[] ItemListAll, PackageInfoVO _EquipNow, Action<PackageInfoVO> onChoose) {
			foreach(PackageInfoVO equip in ItemListAll)
			{
				Debug.Log("InitHasWeaponList:"+equip);
			}
			callback = onChoose;
			// EquipNow must be set before SetEquipNow, which dereferences it without a null check.
			EquipNow = _EquipNow;
			GetShowList(ItemListAll);
			transform.Find("WeaponTips/Attr_Choose").gameObject.SetActive(true);
			transform.Find("WeaponTips/TopName/name").GetComponent<Text>().text=LanguageSystem.Instance.getText("WeaponListView","equip_list");
			SetEquipNow();
			GameObject ListView = transform.Find("WeaponTips/Attr_Choose/ChooseAttr/ScrollRect/Grid").gameObject;
			ShowList(ListView, true);
			SetCloseBtn();
		}
		// 装备所有装备列表界面
		public void InitEquipInBagList(List<PackageInfoVO> ChooseInfos, Action<PackageInfoVO> onChoose) {
			foreach(PackageInfoVO equip in ChooseInfos)
			{
				Debug.Log("包内装备列表，从低到高排序:"+equip);
			}
			callback = onChoose;
			// The list is used as given, without the type filter in GetShowList, and the dialog
			// keeps a reference to the caller's list.
			showList = ChooseInfos;
			transform.Find("WeaponTips/forge_Choose").gameObject.SetActive(true);
			transform.Find("WeaponTips/TopName/name").GetComponent<Text>().text=LanguageSystem.Instance.getText("WeaponListView","equip_list");
			GameObject ListView = transform.Find("WeaponTips/forge_Choose/ChooseForge/ScrollRect/Grid").gameObject;
			ShowList(ListView, false);
			SetCloseBtn();
		}
		
		// 显示武器项(是否显示装备文字)
		private void ShowList(GameObject ListView, bool isEquip)
		{
			Debug.Log("显示列表:"+ListView.ToString()+",是否显示装备:"+isEquip);
			_currentGrid = ListView;
			_isEquip = isEquip;
			// Computed indices are clamped to 0 or more, so -1 never matches one, and the
			// DoDealPosition call below always builds the first window.
			_showIndex = -1;
			// Clearing first keeps a single scroll handler when the dialog is initialized again on
			// the same grid.
			ListView.transform.parent.GetComponent<ScrollRect>().onValueChanged.RemoveAllListeners();
			ListView.transform.parent.GetComponent<ScrollRect>().onValueChanged.AddListener(DoDealPosition);
			DoDealPosition(Vector2.zero);
			// Rebinds every Button under the grid to ChooseItem, including the entries that were
			// just created.
			AddButtonEvent(ListView,ChooseItem);

		}
		// 增量显示具体武器项目
		private void DoDealPosition(Vector2 pos)
		{
			// Converts the grid's local y offset into a row index.
			float y = _currentGrid.transform.localPosition.y;
			// Row pitch in whole units: cell height plus vertical spacing, each truncated to int.
			int dis = (int)_currentGrid.GetComponent<GridLayoutGroup>().cellSize.y + (int)_currentGrid.GetComponent<GridLayoutGroup>().spacing.y;
			// Example: cell 100 and spacing 20 give a pitch of 120; y = 650 gives ceil(5.42) = 6,
			// and stepping back four rows starts the window at 2. Any result of 4 or less starts
			// at 0.
			int showIndex = (int)System.Math.Ceiling((double)(y / dis));
			showIndex = showIndex-4>0?showIndex-4:0;
			// Skips the rebuild when the start of the window has not changed since the last call.
			if(showIndex == _showIndex)
			{
				return;
			}
			_showIndex = showIndex; 
			int maxIndex = (showList.Count+showDictionary.Count);
			// The window covers at most ten items from showIndex and is capped at the combined
			// count; for example, start 2 with 7 items gives indices 2 to 6.
			maxIndex = showIndex + 10<maxIndex?showIndex + 10:maxIndex;
			for (int i = showIndex; i<maxIndex;i++ )
			{
				Debug.Log("showindex:"+showIndex+",maxIndex:"+maxIndex);
				// Creates a prefab when fewer than i+1 entries exist and appends it to
				// PackageGameObjects.
				if (PackageGameObjects.Count <= i)
				{
					Debug.Log("count:" + PackageGameObjects.Count);
					GameObject go = DisplayUtils.CreateUiToParent("GUI/WeaponList/WeaponDetail", _currentGrid.transform);
					// Indices below showList.Count read from showList; the next branch reads the
					// dictionary by position and stores the slot key on the entry for ChooseItem.
					if(i < showList.Count)
					{
						Debug.Log("i<showList.count");
						go.transform.GetChild(0).GetComponent<WeaponListDetail>().SetWeapon(showList[i],_isEquip,false,null);
					}
					else if(i < showDictionary.Count)
					{
						Debug.Log("i<showDictionary.Count");
						go.transform.GetChild(0).GetComponent<WeaponListDetail>().SetWeapon(showDictionary.ToList()[i].Value,_isEquip,false,null);
						go.transform.GetChild(0).GetComponent<WeaponListDetail>().type = showDictionary.ToList()[i].Key;
					}
					// When M6Main.Instance.IsPrilerelTV is true, the entry's chooseBtn gets its
					// own click handler; otherwise all grid buttons are rebound to ChooseItem.
					if (M6Main.Instance.IsPrilerelTV == true)
					{
						EventTriggerListener.Get(go.transform.GetChild(0).Find("chooseBtn").gameObject).onClick = ChooseItem;
					}
					else
					{
						AddButtonEvent(_currentGrid,ChooseItem);
					}
					PackageGameObjects.Add(go);
				}
				else{
					// The entry already exists, so its inner child is reactivated in case an
					// earlier window hid it.
					Debug.Log("else");
					if(PackageGameObjects[i]!=null)
						PackageGameObjects[i].transform.GetChild(0).gameObject.SetActive(true);
				}
			}
			// Hides the inner child of created entries before the window.
			for(int i = 0;i<showIndex;i++)
			{
				if (PackageGameObjects.Count > i && PackageGameObjects[i] != null)
					PackageGameObjects[i].transform.GetChild(0).gameObject.SetActive(false);
			}
			// Hides the inner child of entries after the window; the outer object stays active, so
			// each row keeps its place in the grid.
			for(int i = showIndex + 10;i<(showList.Count+showDictionary.Count);i++)
			{
				if (PackageGameObjects.Count > i && PackageGameObjects[i] != null)
					PackageGameObjects[i].transform.GetChild(0).gameObject.SetActive(false);
			}
		}
		
		// 显示当前穿戴武器界面
		private void SetEquipNow()
		{
			GameObject nowGo = transform.Find("WeaponTips/Attr_Choose/EquipNow/WeaponDetail").gameObject;
			// Static stats for the item, used only for the power number below.
			EquipVO itemInfo = StaticHttpData.Instance.GetEquip(EquipNow.itemId);
			
			Image backimage = nowGo.transform.Find("WeaponBack/Image").GetComponent<Image>();
			// An icon value of "0" falls back to the item_1 icon.
			if (EquipNow.ItemVO.icon == "0")
			{
				backimage.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
			}
			else
			{
				backimage.overrideSprite = ResourcesUtil.Load("icon/" + EquipNow.ItemVO.icon, typeof(Sprite)) as Sprite;
			}
			Text text = nowGo.transform.Find("WeaponBack/Text").GetComponent<Text>();
			// Type 5 shows a tier label built from the level. Otherwise, reincarnation 0 uses the
			// turntolv text with reincarnation and level, and any other value uses the turn text
			// with reincarnation only.
			if (EquipNow.ItemVO.type == 5)
			{
				text.text = string.Format("{0}阶", EquipNow.ItemVO.level);
			}
			else if (EquipNow.ItemVO.reincarnation == 0)
			{
				text.text = string.Format(LanguageSystem.Instance.getText("common", "turntolv"), EquipNow.ItemVO.reincarnation, EquipNow.ItemVO.level);
			}
			else
			{
				text.text = string.Format(LanguageSystem.Instance.getText("common", "turn"), EquipNow.ItemVO.reincarnation);
			}
			// The item name is followed by the package entry's own level; for example, a level of
			// 3 adds " +3".
			nowGo.transform.Find("WeaponName").GetComponent<Text>().text = EquipNow.ItemVO.name + " +"+EquipNow.level;
			nowGo.transform.Find("Battle/BattleNum").GetComponent<Text>().text =BattleNum(itemInfo,EquipNow.level).ToString();
			//装备品质
			UIUVEffectItem WeaponEffect = nowGo.transform.Find("WeaponBack").GetComponent<UIUVEffectItem>();
			// Reuses an existing effect component after clearing its effect, or adds one, so
			// repeated calls do not stack components.
			if (WeaponEffect != null)
			{
				WeaponEffect.DestoryEffect();
			}
			else
			{
				WeaponEffect = nowGo.transform.Find("WeaponBack").gameObject.AddComponent<UIUVEffectItem>();
			}
			
			// Quality 0 to 5 picks the frame sprite; qualities 3 to 5 also set up an animated
			// effect, drawn at scale 2 for quality 5 and 1.2 for the others. Any other value
			// leaves the frame unchanged.
			switch (EquipNow.ItemVO.quality)
			{
				case 0:
					nowGo.transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
					break;
				case 1:
					nowGo.transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
					break;
				case 2:
					nowGo.transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
					break;
				case 3:
					nowGo.transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
					WeaponEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f,1.2f,1.2f), 16, 14, true, false);
					break;
				case 4:
					nowGo.transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
					WeaponEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f,1.2f,1.2f), 16, 14, true, false);
					break;
				case 5:
					nowGo.transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
					WeaponEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2f, 2f, 2f), 16, 14, true, false);
					break;
			}
		}
		private void SetCloseBtn()
		{
			// Assigning onClick with = replaces any earlier handler, so repeated Init calls leave
			// a single close action.
			EventTriggerListener.Get(transform.Find("WeaponTips/btns/Close_Btn").gameObject).onClick =
			delegate (GameObject go)
			{
				close();
			};
		}
		// 点击“装备”时通过回调函数发送装备事件
		private void ChooseItem(GameObject o)
		{
			// The entry is found by walking up from the clicked object to its WeaponListDetail.
			PackageInfoVO weapon = o.GetComponentInParent<WeaponListDetail>().WeaponInfo;
			// callback takes priority when both are set; the dialog closes after either one, and
			// also when neither is set.
			if(callback != null)
			{
				callback(weapon);
			}
			else if(callback2 !=null)
			{
				EquipmentPart stype = o.GetComponentInParent<WeaponListDetail>().type;
				callback2(stype,weapon);
			}
			close();
		}
		
		private void AddButtonEvent(GameObject parent,Action<GameObject> ClickEvent)
		{
			// A single event instance is shared by every button; its listener passes the
			// EventSystem's currently selected object at click time to ChooseItem.
			Button.ButtonClickedEvent ToSelect = new Button.ButtonClickedEvent();
			ToSelect.AddListener(()=>ClickEvent(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject));
			// true includes inactive children, so entries that are hidden are bound as well.
			Button[] toSelect = parent.transform.GetComponentsInChildren<Button>(true);
			foreach (Button item in toSelect)
			{
				item.onClick.RemoveAllListeners();
				item.onClick = ToSelect;
			}
			// GetComponentsInChildren already returns the parent's own buttons, so these are
			// assigned the same event again.
			toSelect = parent.transform.GetComponents<Button>();
			foreach (Button item in toSelect)
			{
				item.onClick = ToSelect;
			}
		}
		//  获取需要显示的装备列表
		private void GetShowList(PackageInfoVO[] list)
		{
			foreach(PackageInfoVO a in list)
			{
				Debug.Log("获取需要显示的装备列表:"+a.ToString());
				// Keeps only item types 2 and 5 and appends them without clearing showList first.
				if (a.ItemVO.type != 2 && a.ItemVO.type != 5) {
					continue;
				}
				showList.Add (a);
			}
		}
		// 获取角色当前穿戴的装备
		private Dictionary<EquipmentPart,PackageInfoVO> getUserEquipList(AttrUserInfoVO user)
		{
			// Adds each non-null slot in a fixed order, so the result holds at most ten entries.
			Dictionary<EquipmentPart,PackageInfoVO> equipList = new  Dictionary<EquipmentPart,PackageInfoVO>();
			if(user.equip.weapon!=null)
			{
				equipList.Add(EquipmentPart.weapon ,user.equip.weapon);
			}
			if(user.equip.helmet!=null)
			{
				equipList.Add(EquipmentPart.helmet ,user.equip.helmet);
			}
			if(user.equip.clothe!=null)
			{
				equipList.Add(EquipmentPart.clothe ,user.equip.clothe);
			}
			if(user.equip.pant!=null)
			{
				equipList.Add(EquipmentPart.pant ,user.equip.pant);
			}
			if(user.equip.shoe!=null)
			{
				equipList.Add(EquipmentPart.shoe ,user.equip.shoe);
			}
			if(user.equip.belt!=null)
			{
				equipList.Add(EquipmentPart.belt ,user.equip.belt);
			}
			if(user.equip.necklace!=null)
			{
				equipList.Add(EquipmentPart.necklace ,user.equip.necklace);
			}
			if(user.equip.ring1!=null)
			{
				equipList.Add(EquipmentPart.ring1 ,user.equip.ring1);
			}
			if(user.equip.ring2!=null)
			{
				equipList.Add(EquipmentPart.ring2,user.equip.ring2);
			}
			if (user.equip.jade != null)
			{
				equipList.Add(EquipmentPart.jade, user.equip.jade);
			}
			return equipList;
		}

		// 计算战斗力
		public int BattleNum(EquipVO info,int level)
		{
			// Each stat grows by 10 percent of its base per level (attack by 20 percent),
			// truncated; for example, hp 100 at level 3 gives 100 + 30 = 130.
			int hp = info.hp + (int)(info.hp * level * 0.1);
			int mp = info.mp + (int)(info.mp * level * 0.1);
			int attack = info.attack + (int)(info.attack * level * 0.2);
			int armor = info.armor + (int)(info.armor * level * 0.1);
			int hit = info.hit + (int)(info.hit * level * 0.1);
			int dodge = info.dodge + (int)(info.dodge * level * 0.1);
			int crit = info.crit + (int)(info.crit * level * 0.1);
			int uncrit = info.uncrit + (int)(info.uncrit * level * 0.1);
			// Weighted sum of the scaled stats; for example, hp 130 and attack 12 with all other
			// stats zero give 39 + 180 = 219.
			int battle = (int)(hp * 0.3 + mp + 15 * attack + 15*armor + hit + 10*dodge + 2*crit + uncrit);
			return battle;
		}
	}
}
