/*
 * Shows one quest in a dialog: localized headings, a progress line, reward icons and a single
 * action button whose behaviour depends on the quest status. Init must be called after the dialog
 * is created. It looks the quest up in StaticHttpData, renders progress and rewards, and wires the
 * button to GetPackage when status is 2 or to TowardView when status is 1. Both actions first
 * defer to the _back callback when one was given, invoking it and closing instead of doing their
 * own work. Otherwise TowardView opens a screen chosen by the quest type, and GetPackage posts a
 * claim request and then updates the package and combat UI.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Galletor.Hunter.Combat;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Bazaar;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.Smelt;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;

namespace Galletor.Hunter.View.Dialog
{
	[RequirePrefab("GUI/Dialog/TaskDetail")]
	public class MainTask : DialogBase
	{
		/// <summary>
		/// Fills the three fixed captions from the language table. Each path must exist under the
		/// TaskDetail prefab, or Find returns null and the GetComponent call throws.
		/// </summary>
		protected override void Awake()
		{
			base.transform.Find("Topname/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("maintask", "name");
			base.transform.Find("MiddleInfo/goal").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("maintask", "goal");
			base.transform.Find("ItemNameText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("maintask", "award");
		}

		/// <summary>
		/// status picks the colour and button: 1 gives white text and a navigation button, 2 gives
		/// green text and a claim button. Any other value leaves text and button untouched but
		/// still adds the reward icons.
		/// </summary>
		public void Init(int ID, int num, int status, Action back)
		{
			this._back = back;
			this.taskVo = Singleton<StaticHttpData>.Instance.GetQuest(ID);
			// Clamps shown progress to the goal: num 12 against value 10 becomes 10, so the
			// counter reads 10 of 10.
			if (num > this.taskVo.value)
			{
				num = this.taskVo.value;
			}
			if (status == 1)
			{
				this.MainTaskInfo.color = Color.white;
				// Types 7, 8, 24 and 25 show only the name. Type 15 shows the player's level
				// instead of num, and that level is not clamped, so level 45 against value 40
				// shows 45 of 40.
				if (this.taskVo.type == 7 || this.taskVo.type == 8 || this.taskVo.type == 24 || this.taskVo.type == 25)
				{
					this.MainTaskInfo.text = "<color=white>" + this.taskVo.name + "</color>";
				}
				else
				{
					if (this.taskVo.type == 15)
					{
						this.MainTaskInfo.text = "<color=white>" + this.taskVo.name + "</color>" + string.Format(Singleton<LanguageSystem>.Instance.getText("fight", "main task progress"), Singleton<UserModel>.Instance.Level, this.taskVo.value);
					}
					else
					{
						this.MainTaskInfo.text = "<color=white>" + this.taskVo.name + "</color>" + string.Format(Singleton<LanguageSystem>.Instance.getText("fight", "main task progress"), num, this.taskVo.value);
					}
				}
			}
			else
			{
				// In the claim state only types 7 and 8 drop the counter, so 24 and 25 get one
				// here. The counter is built inline as name(num/value) rather than through the
				// localized format.
				if (status == 2)
				{
					this.MainTaskInfo.color = Color.green;
					if (this.taskVo.type == 7 || this.taskVo.type == 8)
					{
						this.MainTaskInfo.text = this.taskVo.name;
					}
					else
					{
						if (this.taskVo.type == 15)
						{
							this.MainTaskInfo.text = string.Concat(new object[]
							{
								this.taskVo.name,
								"(",
								Singleton<UserModel>.Instance.Level,
								"/",
								this.taskVo.value,
								")"
							});
						}
						else
						{
							this.MainTaskInfo.text = string.Concat(new object[]
							{
								this.taskVo.name,
								"(",
								num,
								"/",
								this.taskVo.value,
								")"
							});
						}
					}
				}
			}
			// A single space counts as no items, like null or empty. SetItemGrid first calls
			// DestoryAllChildren on the grid, so it runs before the gold, diamond and exp icons
			// are appended; with no items that call is skipped.
			if (!string.IsNullOrEmpty(this.taskVo.item) && this.taskVo.item != " ")
			{
				this.SetItemGrid(this.taskVo.item, this.ItemGrid.transform);
			}
			if (this.taskVo.gold != 0)
			{
				this.disPlayGoldItem(this.taskVo.gold, this.ItemGrid.transform);
			}
			if (this.taskVo.diamond != 0)
			{
				this.disPlayDiamondItem(this.taskVo.diamond, this.ItemGrid.transform);
			}
			if (this.taskVo.exp != 0)
			{
				this.disPlayExpItem(this.taskVo.exp, this.ItemGrid.transform);
			}
			// Status 2 turns the button red with the claim caption and routes clicks to
			// GetPackage.
			if (status == 2)
			{
				this.GetMainTaskeBtn.GetComponent<Image>().overrideSprite = ((ResourcesUtil.Load("icon/Task/按钮-红", typeof(Sprite)) as Sprite));
				this.GetMainTaskeBtn.transform.Find("Image").GetComponent<MyText>().bluetored();
				this.GetMainTaskeBtn.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "GetAward-2");
				this.GetMainTaskeBtn.onClick.AddListener(delegate()
				{
					this.GetPackage();
				});
			}
			else
			{
				if (status == 1)
				{
					// Type 15 gets the red look with its own caption key but still routes to
					// TowardView, where case 15 only closes the dialog.
					if (this.taskVo.type == 15)
					{
						this.GetMainTaskeBtn.GetComponent<Image>().overrideSprite = ((ResourcesUtil.Load("icon/Task/按钮-红", typeof(Sprite)) as Sprite));
						this.GetMainTaskeBtn.transform.Find("Image").GetComponent<MyText>().bluetored();
						this.GetMainTaskeBtn.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-guanbi-red");
					}
					else
					{
						this.GetMainTaskeBtn.GetComponent<Image>().overrideSprite = ((ResourcesUtil.Load("icon/Task/按钮-蓝", typeof(Sprite)) as Sprite));
						this.GetMainTaskeBtn.transform.Find("Image").GetComponent<MyText>().redtoblue();
						this.GetMainTaskeBtn.transform.Find("Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-qianwang");
					}
					this.GetMainTaskeBtn.onClick.AddListener(delegate()
					{
						this.TowardView(this.taskVo.type);
					});
				}
			}
		}

		/// <summary>
		/// Without _back, switches on the quest type to open the matching screen and usually closes
		/// this dialog. Types outside 1 to 27 do nothing and leave it open.
		/// </summary>
		public void TowardView(int type)
		{
			if (this._back != null)
			{
				this._back();
				this.close();
			}
			else
			{
				switch (type)
				{
				case 1:
				{
					// parameter is sent whole as sid and is later parsed with int.Parse, so it
					// must be a plain stage number or the reply handler throws.
					string[] array = this.taskVo.parameter.Split(new char[]
					{
						';'
					});
					if (array.Length > 0)
					{
						WWWForm wwwform = new WWWForm();
						wwwform.AddField("sid", this.taskVo.parameter);
						HTTP.JsonAct("?act=Fight.choiceCopy", wwwform, delegate(GameResponse ret)
						{
							CombatLog log = ret.data.GetType<CombatLog>();
							// SetTowardsText is called only when the player is not already on the
							// requested stage. The returned log is shown either way, on M6Main
							// rather than on this dialog.
							if (CombatLogPlayer.Instance.CurrentLog.stageId != int.Parse(this.taskVo.parameter))
							{
								CombatUIController.Instance.SetTowardsText();
							}
							M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat(log));
						}, true, false);
					}
					// The dialog closes right after the request is sent, before the reply arrives.
					this.close();
					break;
				}
				case 2:
					this.ChooseBossBtn(this.taskVo.parameter);
					this.close();
					break;
				case 3:
					ForgeController.Instance.ChooseWeapon();
					this.close();
					break;
				case 4:
					SmeltController.Instance.Show();
					this.close();
					break;
				case 5:
					MartialController.Instance.Show();
					this.close();
					break;
				case 6:
					MartialController.Instance.ToTotemDetail();
					this.close();
					break;
				case 7:
					MartialController.Instance.ToRegulating();
					this.close();
					break;
				case 8:
				{
					// Cases 8 to 11 gate on the module's unlock level. Below it, a confirm dialog
					// names the system and its required level and this dialog stays open. At or
					// above it, the attribute view opens and the dialog closes.
					UnlockSystemVO unlockSystem = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.GodHead);
					if (Singleton<UserModel>.Instance.Level < unlockSystem.unlock_lv)
					{
						DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "lock system tips", new object[]
						{
							unlockSystem.system,
							unlockSystem.unlock_lv
						}), null, null);
					}
					else
					{
						AttributeController.Instance.Show(ArtifactType.godhead);
						this.close();
					}
					break;
				}
				case 9:
				{
					UnlockSystemVO unlockSystem2 = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Mount);
					if (Singleton<UserModel>.Instance.Level < unlockSystem2.unlock_lv)
					{
						DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "lock system tips", new object[]
						{
							unlockSystem2.system,
							unlockSystem2.unlock_lv
						}), null, null);
					}
					else
					{
						AttributeController.Instance.Show(ArtifactType.mount);
						this.close();
					}
					break;
				}
				case 10:
				{
					UnlockSystemVO unlockSystem3 = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Likewise);
					if (Singleton<UserModel>.Instance.Level < unlockSystem3.unlock_lv)
					{
						DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "lock system tips", new object[]
						{
							unlockSystem3.system,
							unlockSystem3.unlock_lv
						}), null, null);
					}
					else
					{
						AttributeController.Instance.Show(ArtifactType.likewise);
						this.close();
					}
					break;
				}
				case 11:
				{
					UnlockSystemVO unlockSystem4 = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Understand);
					if (Singleton<UserModel>.Instance.Level < unlockSystem4.unlock_lv)
					{
						DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "lock system tips", new object[]
						{
							unlockSystem4.system,
							unlockSystem4.unlock_lv
						}), null, null);
					}
					else
					{
						// Case 11 checks the Understand module but opens the eternal artifact
						// view.
						AttributeController.Instance.Show(ArtifactType.eternal);
						this.close();
					}
					break;
				}
				case 12:
					AdventureController.Instance.Show(ModuleEnum.Tower);
					this.close();
					break;
				case 13:
					AdventureController.Instance.Show(ModuleEnum.Endless);
					this.close();
					break;
				case 14:
					AdventureController.Instance.Show(ModuleEnum.SenceCopy);
					this.close();
					break;
				case 15:
					this.close();
					break;
				case 16:
					ForgeController.Instance.InitAdvanceWithOutWeapon();
					this.close();
					break;
				case 17:
					ForgeController.Instance.MosaicBtn();
					this.close();
					break;
				case 18:
					LeaderboardController.Instance.Show(LeaderboardType.Challenge);
					this.close();
					break;
				case 19:
					// Unlike case 8, cases 19 and 20 open the godhead view with no level check.
					AttributeController.Instance.Show(ArtifactType.godhead);
					this.close();
					break;
				case 20:
					AttributeController.Instance.Show(ArtifactType.godhead);
					this.close();
					break;
				case 21:
					MartialController.Instance.ToUnderstandBtn();
					this.close();
					break;
				case 22:
					// The package view is shown 0.4 s later, so it opens after the close() call
					// below has run.
					M6Main.Instance.DelayExecute(0.4f, delegate()
					{
						PackageController.Instance.Show();
					});
					this.close();
					break;
				case 23:
					M6Main.Instance.DelayExecute(0.4f, delegate()
					{
						PackageController.Instance.Show();
					});
					this.close();
					break;
				case 24:
					M6Main.Instance.DelayExecute(0.4f, delegate()
					{
						PackageController.Instance.Show();
					});
					this.close();
					break;
				case 25:
					MartialController.Instance.Show();
					this.close();
					break;
				case 26:
					BazaarViewController.Instance.Show(BazaarViewController.AllBazaarSubtype.AllGodTreasure);
					this.close();
					break;
				case 27:
					AttributeController.Instance.Show(ArtifactType.Attribute);
					this.close();
					break;
				}
			}
		}

		/// <summary>
		/// Does nothing unless CanCombatSpecial is set. Otherwise it hides the task button and
		/// requests a fight against the boss whose id is parsed from name, so a non-numeric name
		/// throws. The returned log is then played through BossFight on M6Main.
		/// </summary>
		private void ChooseBossBtn(string name)
		{
			if (CombatUIController.Instance.CanCombatSpecial)
			{
				CombatUIController.Instance.CloseTaskBtn();
				int num = int.Parse(name);
				WWWForm wwwform = new WWWForm();
				wwwform.AddField("bossId", num);
				HTTP.JsonAct("?act=Fight.fightBoss", wwwform, delegate(GameResponse ret)
				{
					if (M6Main.Instance.mShowCombatLog)
					{
						Debug.Log("FIGHT_FIGHTBOSS！ " + ret.Data.ToJson());
					}
					CombatLog log = ret.data.GetType<CombatLog>();
					M6Main.Instance.StartCoroutine(CombatUIController.Instance.BossFight(log));
				}, true, false);
			}
		}

		/// <summary>
		/// With _back set, it only invokes it and closes. Otherwise it posts the quest id to claim
		/// the reward. The reply shows the award dialog, applies packageChange to PackageModel when
		/// present, advances the combat UI to the next task, shows it, and closes this dialog.
		/// </summary>
		private void GetPackage()
		{
			if (this._back != null)
			{
				this._back();
				this.close();
			}
			else
			{
				WWWForm wwwform = new WWWForm();
				wwwform.AddField("id", this.taskVo.id);
				HTTP.JsonAct("?act=Task.drawAward", wwwform, delegate(GameResponse ret)
				{
					DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], Singleton<LanguageSystem>.Instance.getText("dialog", "award"), Singleton<LanguageSystem>.Instance.getText("common", "get item"), null, false, false, true, string.Empty);
					if (ret.data["packageChange"] != null)
					{
						PackageChangeVO data = ret.data["packageChange"].GetType<PackageChangeVO>();
						Singleton<PackageModel>.Instance.ModifyPackage(data);
					}
					CombatUIController.Instance.NextTask();
					CombatUIController.Instance.Show();
					this.close();
				}, true, false);
			}
		}

		/// <summary>
		/// Each of the three currency helpers adds one icon to parentTF, differing only in sprite;
		/// amounts read as ×N, so 500 becomes "×500".
		/// </summary>
		private void disPlayDiamondItem(int diamond, Transform parentTF)
		{
			GameObject gameObject = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", parentTF);
			gameObject.transform.Find("Image").GetComponent<Image>().overrideSprite = (Sprite)ResourcesUtil.Load("icon/common/icon_diamond_88x88", typeof(Sprite));
			gameObject.transform.Find("Image").GetComponent<Image>().SetNativeSize();
			gameObject.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", diamond);
		}

		private void disPlayGoldItem(int gold, Transform parentTF)
		{
			GameObject gameObject = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", parentTF);
			gameObject.transform.Find("Image").GetComponent<Image>().overrideSprite = (Sprite)ResourcesUtil.Load("icon/common/icon_gold_88x88", typeof(Sprite));
			gameObject.transform.Find("Image").GetComponent<Image>().SetNativeSize();
			gameObject.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", gold);
		}

		private void disPlayExpItem(int exp, Transform parentTF)
		{
			GameObject gameObject = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", parentTF);
			gameObject.transform.Find("Image").GetComponent<Image>().overrideSprite = (Sprite)ResourcesUtil.Load("icon/common/icon_EXP_88x88", typeof(Sprite));
			gameObject.transform.Find("Image").GetComponent<Image>().SetNativeSize();
			gameObject.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", exp);
		}

		/// <summary>
		/// item is a ';'-separated list of id_count pairs: "1001_2;1005_1" gives two icons, item
		/// 1001 ×2 and item 1005 ×1. Empty segments, such as after a trailing ';', are skipped. A
		/// segment without '_' or with a non-numeric part throws.
		/// </summary>
		private void SetItemGrid(string item, Transform parentTF)
		{
			DisplayUtils.DestoryAllChildren(parentTF);
			string[] array = item.Split(new char[]
			{
				';'
			});
			for (int i = 0; i < array.Length; i++)
			{
				if (!string.IsNullOrEmpty(array[i]))
				{
					string[] array2 = array[i].Split(new char[]
					{
						'_'
					});
					ItemVO itemVO = new ItemVO();
					itemVO = Singleton<StaticHttpData>.Instance.GetItem(int.Parse(array2[0]));
					GameObject gameObject = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", parentTF);
					PackageInfoVO packageInfoVO = new PackageInfoVO();
					packageInfoVO.itemId = int.Parse(array2[0]);
					packageInfoVO.num = int.Parse(array2[1]);
					// Tapping an icon opens that item's tips with no action button.
					gameObject.GetComponent<ItemIconView>().Init(packageInfoVO, delegate(PackageInfoVO clickInfo, object obj)
					{
						DialogSystem.Instance.ShowItemTipsDialog(clickInfo, null, PropsController.PropsButton.NullBtn, null, 0, null, true);
					}, false, 0);
				}
			}
		}

		public GameObject ItemGrid;

		public Text MainTaskName;

		public Text MainTaskInfo;

		public Button GetMainTaskeBtn;

		public Button TowardsBtn;

		/// <summary>
		/// Set in Init. TowardView, ChooseBossBtn and GetPackage later read its type, parameter and
		/// id.
		/// </summary>
		public QuestVO taskVo;

		/// <summary>
		/// When set, both button paths just invoke it and close, bypassing navigation and the claim
		/// request.
		/// </summary>
		public Action _back;

		private UnlockSystemVO sys;
	}
}
