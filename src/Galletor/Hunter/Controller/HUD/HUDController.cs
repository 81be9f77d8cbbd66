/*
 * Runs the main HUD: it creates and binds the HUDView, then sends each HUD button to the matching
 * feature controller after logging an analytics event. Several buttons first check the player's
 * level against the unlock table and show a "Lv N" notice instead when it is too low. After a
 * level-up it plays the effect and then chains unlock notices for each multiple of five crossed, a
 * new-skill dialog and an item-use prompt. It also queues broadcast notices, asks the server for
 * pending gifts to toggle the gift icon, and offers small setters that show or hide single HUD
 * buttons, all through one shared static instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Plugins;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Controller.Bazaar;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Controller.vip;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.GiftPackage;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.HUD;
using Galletor.Framework;
using LitJson;

namespace Galletor.Hunter.Controller.HUD
{
    public partial class HUDController : MonoViewController<HUDView>
    {
        /// <summary>
        /// Built once when the class initializes and handed out by Instance; all HUD calls in the
        /// game go through this object.
        /// </summary>
        private static readonly HUDController mInstance = new HUDController();

        /// <summary>
        /// Throttle for the gift check in OnIndexBtn: cleared while a check is running and set
        /// again 15 seconds later, so repeated home presses send at most one quickGift request per
        /// 15 seconds.
        /// </summary>
        private bool mAllowCheckToShowGift = true;
        /// <summary>
        /// Reset to zero by closeNotice; its other uses are in the rest of this partial class.
        /// </summary>
        private int showNoticeTimes = 0;
        /// <summary>
        /// Pending broadcast texts. AddNotice starts playback only when the list goes from empty to
        /// one item; when the list is empty at close time, closeNotice restores the society name
        /// and VIP icon.
        /// </summary>
        private List<string> noticeList = new List<string>();
        /// <summary>
        /// Result of the last CheckToShowGift response. CheckToGift shows the gift icon only when
        /// both this and its argument are true.
        /// </summary>
        public bool showGiftIcon;
        /// <summary>
        /// Compared with 1 in CheckToFirstRechargeBtn: at 1 the first-recharge button stays hidden
        /// whatever show is.
        /// </summary>
        public int FirstGiftStatue;
        public bool isRedBagTime;
        public bool hasRedBagDlgShow;

        /// <summary>
        /// 打开指定的HUD界面
        /// </summary>
        /// <param name="state"></param>
        public void SetHudState(HUDViewState state)
        {
            // Each group is shown when its flag bit is set and hidden otherwise. For example,
            // TopBtns | Bottom shows the top buttons and the bottom bar and hides the player bar.
            this.View.GO_TopBtns.SetActive((state & HUDViewState.TopBtns) != HUDViewState.None);
            this.View.GO_PlayerBar.SetActive((state & HUDViewState.PlayerBar) != HUDViewState.None);
            this.View.GO_Bottom.SetActive((state & HUDViewState.Bottom) != HUDViewState.None);
        }

        /// <summary>
        /// 主页按钮
        /// </summary>
        private void OnIndexBtn()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_Main);
            // When a check already ran in the last 15 seconds, this step is skipped but the combat
            // view below still opens.
            if (mAllowCheckToShowGift)
            {
                mAllowCheckToShowGift = false;
                Instance.CheckToShowGift();
                // Re-enables the gift check after 15 seconds. Until then the flag stays false, so
                // quick repeated presses do not flood the server.
                M6Main.Instance.DelayExecute(15f, delegate
                {
                    mAllowCheckToShowGift = true;
                });
            }
            M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat(null));
        }


        /// <summary>
        /// 属性按钮
        /// </summary>
        private void OnAttributBtn()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_Attribu);
            AttributeController.Instance.Show(ArtifactType.Attribute);
        }

        /// <summary>
        /// 武学按钮
        /// </summary>
        private void OnMartialBtn()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_Skill);
            UnlockSystemVO unlock = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Skill);
            // When the level is below unlock_lv, the player gets a notice built from the system
            // name and its unlock level, and the martial view is not opened.
            if (UserModel.Instance.Level < unlock.unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(string.Format("{0}功能Lv{1}开启！", unlock.system, unlock.unlock_lv), null, null);
                return;
            }
            MartialController.Instance.Show();
        }

        /// <summary>
        /// 包裹按钮
        /// </summary>
        private void OnPackageBtn()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_Pakage);
            // The package view opens 0.4 seconds after the click instead of right away.
            M6Main.Instance.DelayExecute(0.4f, delegate()
            {
                PackageController.Instance.Show();
            });
        }

        /// <summary>
        /// 副本按钮
        /// </summary>
        private void OnCombatBtn()
        {
            M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat(null));
        }

        /// <summary>
        /// 好友
        /// </summary>
        private void OnFriendsBtn()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_Friends);
            BazaarViewController.Instance.Show();
        }

        /// <summary>
        /// 排行
        /// </summary>
        private void OnLeaderboardBtn()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_Leaderboard);
            // Gated by the DuanZao unlock level, not a leaderboard entry; the notice text comes
            // from the language table with that level filled in.
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.DuanZao).unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(string.Format(LanguageSystem.Instance.getText("HUDController", "tbgnkq"), StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.DuanZao).unlock_lv), null, null);
                return;
            }
            //打开锻造界面（锻造的（选择装备））
            ForgeController.Instance.ChooseWeapon();
        }

        /// <summary>
        /// 商店
        /// </summary>
        private void OnShopBtn()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_Store);
            ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.Normal);
        }

        /// <summary>
        /// 活动
        /// </summary>
        private void OnActivityBtn()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_Activity);

            ActivityController.Instance.Show();
        }

        /// <summary>
        /// 工会
        /// </summary>
        private void OnSocietyBtn()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_Faction);
            // Init runs on every press; the guide request below is sent only while sociaty_guide
            // is still true.
            SocietyController.Instance.Init();

            //工会指引
            if (SocietyController.Instance.sociaty_guide)
            {

                WWWForm formChapterReward = new WWWForm();
                formChapterReward.AddField("type", "sociaty_guide");
                // Tells the server the society guide was seen. Once the response arrives, the
                // button's highlight is hidden and the flag is cleared, so later presses send
                // nothing.
                HTTP.JsonAct("?act=User.updateGuide", formChapterReward, delegate (GameResponse ret)
                    {
                        View.Btn_Society.GetComponent<HUDclick>().HideAlfaImage();
                        SocietyController.Instance.sociaty_guide = false;
                    }, true, false);
            }
        }

        /// <summary>
        /// 秘境按钮
        /// </summary>
        private void OnAdventureBtn()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_Adventure);
            // HuanJin's unlock level gates this button; below it, a localized notice is shown and
            // the adventure view is not opened.
            int level = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.HuanJin).unlock_lv;
            if (UserModel.Instance.Level < level)
            {
                DialogSystem.Instance.ShowConfirmDialog(string.Format(LanguageSystem.Instance.getText("HUDController", "hjgnkq"), level), null, null);
                return;
            }
            AdventureController.Instance.Show(ModuleEnum.VIPSence);
            //环境按钮是否要做指引
            if (AdventureController.Instance.huanjing_guide)
            {
                WWWForm formChapterReward = new WWWForm();
                formChapterReward.AddField("type", "huanjing_guide");
                // Same guide pattern as the society button: report huanjing_guide, then hide the
                // highlight and clear the flag when the response comes back.
                HTTP.JsonAct("?act=User.updateGuide", formChapterReward, delegate (GameResponse ret)
                    {
                        View.Btn_Adventure.GetComponent<HUDclick>().HideAlfaImage();
                        AdventureController.Instance.huanjing_guide = false;
                    }, true, false);
            }
        }

        /// <summary>
        /// vip礼包
        /// </summary>
        private void OnVipGiftBtn()
        {
            VipGiftController.Instance.Init();
        }


        /// <summary>
        /// 充值按钮
        /// </summary>
        private void OnRechargeBtn()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_Recharge);
            RechargeController.Instance.Init();
        }

        /// <summary>
        /// 头部按钮
        /// </summary>
        private void OnHeadBtn()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_PlayerBar);
            DialogSystem.Instance.ShowVipDialog();
        }

        private void OnRedBagButton()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_RedBag);
            DialogSystem.Instance.ShowRedBagDialog();
        }

        /// <summary>
        /// 仙府按钮
        /// </summary>
        private void OnGodheadRoomBtn()
        {
            // Two steps in a row: the room data request must succeed, then the owned-godhead
            // request must return a non-null list. Only then does the room open. If either step
            // fails, nothing is shown.
            GodHeadRoomController.Instance.RequestRoomData((GameResponse ret) =>
                {
                    if (!ret.IsError)
                    {
                        //显示出拥有的artifact
                        AttributeController.Instance.RequestOwnGodHeadInfo((List<GodHeadVO> list) =>
                            {
                                if (list != null)
                                {
                                    GodHeadRoomController.Instance.Open();
                                }
                            });
                    }
                });
            
        }

        public override void Show()
        {
            base.Show();

            // Finds the HUD layer object by name and puts the view under it.
            var layerHUD = GameObject.Find(LayerTagNames.HUDLayer);
            DisplayUtils.SetParentTo(View.CachedTransform, layerHUD.transform);
            //  加载完成时自行修改宽高
            var rectTransform = View.CachedTransform as RectTransform;
            // A zero sizeDelta leaves the rect's size to its anchors alone, so the loaded HUD fits
            // the layer it was attached to.
            rectTransform.sizeDelta = new Vector2(0, 0);

            // Only on the ANDROID_YYB platform: the player's large profile picture, if there is
            // one, is loaded into PlatIcon. When there is no person info or the URL is empty, the
            // icon is left unchanged.
            if (LanvavoSdkManager.Instance.IsType(PlatformConfig.PlatFormName.ANDROID_YYB))
            {
                var loginRet = LanvavoSdkManager.Instance.GetEntitas<LanvavoSdk_ANDROID_YYB>();
                //  显示图标
                var imageUrl = string.Empty;

                if (loginRet.mPersonInfo != null)
                    imageUrl = Utils.GetUTF8(loginRet.mPersonInfo.pictureLarge);

                if (string.IsNullOrEmpty(imageUrl) == false) View.PlatIcon.SetOnlineTexture(imageUrl);
            }
        }

        protected override HUDView CreateView()
        {
            var viewRequest = MonoView.Create<HUDView>();
            // The view object takes the HUD layer name, and its Controller is set to this instance
            // so the view can call back into it.
            viewRequest.View.name = LayerTagNames.HUDLayer;
            viewRequest.View.Controller = this;
            return viewRequest.View;
        }

        protected override void OnBind(HUDView view)
        {
            base.OnBind(view);

            // Connects every HUD button to its handler. Both recharge buttons share OnRechargeBtn,
            // and the special, luck and month-card buttons go straight to other systems without
            // any analytics call here.
            view.Btn_BazaarBtn.onClick.AddListener(OnFriendsBtn);
            view.Btn_Society.onClick.AddListener(OnSocietyBtn);
            view.Btn_Activity.onClick.AddListener(OnActivityBtn);
            view.Btn_Adventure.onClick.AddListener(OnAdventureBtn);
            view.Btn_Recharge.onClick.AddListener(OnRechargeBtn);
            view.Btn_Recharge2.onClick.AddListener(OnRechargeBtn);
            view.Btn_VipGiftBtn.onClick.AddListener(OnVipGiftBtn);
            view.SpecialBtn.onClick.AddListener(DialogSystem.Instance.ShowSpecialDialog);
            view.LuckBtn.onClick.AddListener(GiftPackageModel.Instance.ShowCurrentGiftPackage);

            view.Btn_Index.onClick.AddListener(OnIndexBtn);
            view.Btn_Attribut.onClick.AddListener(OnAttributBtn);
            view.Btn_Martial.onClick.AddListener(OnMartialBtn);
            view.Btn_Package.onClick.AddListener(OnPackageBtn);
            view.Btn_Leaderboard.onClick.AddListener(OnLeaderboardBtn);
            view.Btn_Store.onClick.AddListener(OnShopBtn);
            view.Btn_Head.onClick.AddListener(OnHeadBtn);

            view.FirstRechargeBtn.onClick.AddListener(FirstRechargeOnClick);
            view.TurnTableBtn.onClick.AddListener(TurnTableOnClick);
            view.Btn_MonthCard.onClick.AddListener(delegate
            {
                BazaarViewController.Instance.Show(BazaarViewController.AllBazaarSubtype.MonthCard);
            });
            view.RedBagButton.onClick.AddListener(OnRedBagButton);
            view.GodheadRoomBtn.onClick.AddListener(OnGodheadRoomBtn);
        }

        public void FirstRechargeOnClick()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_RechargeGiftIconClick);
            DialogSystem.Instance.ShowFirstRechargeDialog(null);
        }

        public void TurnTableOnClick()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.MainView, AnalySdkValue.MainView_TurnTableOnclick);
            DialogSystem.Instance.ShowTurnTableDialog();
        }

        /// <summary>
        /// 胜利时，等级上升的特效
        /// </summary>
        public void ShowLvUpEffect(int lvBefore, int level)
        {
            AudioManager.Instance.PlayLevelUp();  //升级音效
            View.SetHudBtn(level);
            View.ShowLevelUpEffect(() =>
            {
                Queue<UnlockSystemVO> queue = new Queue<UnlockSystemVO>();
                // Rounds up to the next multiple of 5 strictly above lvBefore: 7 gives 7 + (5 - 2)
                // = 10, and 10 gives 10 + 5 = 15. Only these milestone levels are checked for
                // unlocks below.
                int lvNext = lvBefore + (5 - lvBefore % 5);
                // 升级弹框显示完成后，再处理那些升级后的提示.
                // 升级跨越的等级中每隔5级，提示相应的系统.

                PackageInfoVO item = null;
                // Looks through item ids 100 to 105 and keeps the first one the player owns whose
                // required level is at or below the new level. An owned item that needs a higher
                // level is set back to null and the search goes on, so item ends up null if none
                // qualifies.
                for (int i = 100; i < 106; i++)
                {
                    item = PackageModel.Instance.GetItemByItemId(i);
                    if (item != null)
                    {
                        if (item.ItemVO.level <= level)
                        {
                            //符合条件
                            break;
                        }
                        else
                        {
                            item = null;
                        }
                    }
                }

                // No multiple of 5 was crossed (for example 7 to 9 gives lvNext 10, which is above
                // 9). In that case only the item prompt can appear; no unlock or skill dialogs are
                // shown.
                if (lvNext > level)
                {
                    if (item != null)
                    {
                        UseItemDialog(item);
                    }
                    return;
                }
                // Turns the player's skill ids into skill records and drops ids with no record.
                // The first skill whose unlock level falls in (lvBefore, level] is shown after the
                // unlock dialogs.
                SkillVO[] skills = Enumerable.Select(UserModel.Instance.Skills, skillId =>
                {
                    return StaticHttpData.Instance.GetSkill(skillId);
                }).Where(skill => skill != null).ToArray();

                SkillVO unlockSkill = null;
                for (int i = 0; i < skills.Length; i++)
                {
                    if (skills[i].unlock <= level && skills[i].unlock > lvBefore)
                    {
                        unlockSkill = skills[i];
                        break;
                    }
                }

                // Walks the milestones lvNext, lvNext+5, ... up to level and queues each system
                // whose unlock_lv equals that milestone, in the order checked below. A system
                // whose unlock level is not a multiple of 5 is never queued here.
                for (int i = lvNext; i <= level; i += 5)
                {
                    //锻造
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Streng).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Streng));
                    }
                    //坐骑
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mount).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mount));
                    }
                    //排行
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Likewise).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Likewise));
                    }
                    //工会
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Faction).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Faction));
                    }
                    //联盟Boss
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldBoss).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldBoss));
                    }
                    //领悟
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Understand).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Understand));
                    }
                    //排行榜
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Leaderboard).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Leaderboard));
                    }
                    //经脉
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Meridian).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Meridian));
                    }
                    //爬塔
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Tower).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Tower));
                    }
                    //试练塔
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Endless).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Endless));
                    }
                    //战场
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.SenceCopy).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.SenceCopy));
                    }

                    //镶嵌
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mosaic).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mosaic));
                    }

                    //重铸
                    if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Reforge).unlock_lv)
                    {
                        queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Reforge));
                    }
                }
                // level - level % 5 is the last milestone reached: 12 gives 10. The unlock dialogs
                // run one after another, and only after the queue is empty does the callback show
                // the skill dialog.
                ShowLvDialog(queue, level - level % 5, () =>
                {
                    if (unlockSkill != null)
                    {
                        DialogSystem.Instance.ShowLVSkillDilog(level - level % 5, unlockSkill, null);
                    }
                });
                // Called right after ShowLvDialog returns, not from its completion callback, so
                // the item prompt does not wait for the unlock chain to end.
                if (item != null)
                {
                    UseItemDialog(item);
                }
            });
        }

        private void UseItemDialog(PackageInfoVO item)
        {
            PropsController.PropsButton btn = PropsController.PropsButton.useItem;
            DialogSystem.Instance.ShowItemTipsDialog(item, (GameObject click) =>
            {
                // Only a click on the object named use_btn uses the item, one at a time; any other
                // button just closes the tip.
                if (click.name == "use_btn")
                {
                    PackageController.Instance.useItem(item, 1);
                }
            }, btn, null, 0, null, true);
        }

        /// <summary>
        /// Shows the queued unlock dialogs one by one: each dialog's close callback calls this
        /// method again on the same queue. When the queue is empty, callback runs once; with an
        /// empty queue at the start, it runs right away.
        /// </summary>
        private void ShowLvDialog(Queue<UnlockSystemVO> queue, int level, Action callback)
        {
            if (queue.Count == 0)
            {
                callback();
                return;
            }
            UnlockSystemVO system = queue.Dequeue();
            DialogSystem.Instance.ShowLVUpDilog(level, system, () =>
            {
                ShowLvDialog(queue, level, callback);
            });
        }

        public void ShowCombatGetText(string text)
        {

            //如果是在战斗中，不打开提示信息
            if (CombatUIController.Instance.IsShowingCombat)
                return;
            View.ShowBattleGet(text);
        }

        public void SetNotice(string jsonTest)
        {
            // Builds "name【society】:content" from the message, with the society part colored. For
            // example UName A, SocietyName B and Content hi give "A<color=#E30BFD>【B】</color>:hi".
            // A message without UName adds no notice.
            JsonData pJsonData = JsonParse.decode(jsonTest);

            string str = string.Empty;
            if (pJsonData["UName"] != null)
            {
                str += pJsonData["UName"].GetType<string>();
            }
            else
            {
                return;
            }

            if (pJsonData["SocietyName"] != null)
            {
                str += string.Format("<color=#E30BFD>【{0}】</color>", pJsonData["SocietyName"].GetType<string>());
            }
            str = str + ":" + pJsonData["Content"].GetType<string>();

            AddNotice(str);
        }

        /// <summary>
        /// 添加广播
        /// </summary>
        /// <param name="noticeText"></param>
        public void AddNotice(string noticeText)
        {
            // Playback starts only for the first item; later items wait in the list while one is
            // already showing.
            noticeList.Add(noticeText);
            if (noticeList.Count == 1)
                ShowNotice(noticeText);
        }

        /// <summary>
        /// 关闭广播
        /// </summary>
        private void closeNotice()
        {
            showNoticeTimes = 0;
            View.NoticeText.text = string.Empty;

            // Once no notices are left, the society name comes back (except on fringe screens)
            // along with the VIP icon.
            if (noticeList.Count < 1)
            {
                View.Txt_SocietyName.gameObject.SetActive(!M6Main.IsFringeScreen);
                View.VipIcon.gameObject.SetActive(true);
            }
        }

        public void CheckToGift(bool show)
        {
            // The icon needs both the caller's request and the last server result; either one
            // false hides it.
            if (show && showGiftIcon)
            {
                View.GO_Gift.gameObject.SetActive(true);
            }
            else
            {
                View.GO_Gift.gameObject.SetActive(false);
            }
        }

        public void CheckToShowGift()
        {

            // Checks the gift groups in a fixed order: 7-day, 31-day, daily reward, recharge. It
            // stops at the first non-empty group, and only when all four are empty are the flag
            // and icon cleared.
            HTTP.JsonAct("?act=User.quickGift", null, delegate (GameResponse ret)
            {
                //第7天的
                int[] day7 = ret.data["LOGIN_GIFT_7"].GetType<int[]>();
                if (day7 != null && day7.Length > 0)
                {
                    showGiftIcon = true;
                    CheckToGift(true);
                    return;
                }

                //第31天的
                int[] day31 = ret.data["LOGIN_GIFT_31"].GetType<int[]>();
                // The 31-day gift sets showGiftIcon and returns without calling CheckToGift.
                if (day31 != null && day31.Length > 0)
                {
                    showGiftIcon = true;
                    return;
                }
                //每日福利
                int[] day_present = ret.data["ArtifactReward"].GetType<int[]>();
                // A daily reward sets showGiftIcon and shows the icon through CheckToGift(true).
                if (day_present != null && day_present.Length > 0)
                {
                    showGiftIcon = true;
                    CheckToGift(true);
                    return;
                }
                //充值
                JsonData[] day_charge = ret.data["Recharge"].GetType<JsonData[]>();
                if (day_charge != null && day_charge.Length > 0)
                {
                    showGiftIcon = true;
                    CheckToGift(true);
                    return;
                }

                showGiftIcon = false;
                CheckToGift(false);

            }, true, false);
        }


        /// <summary>
        /// 显示首次充值红点
        /// </summary>
        /// <param name="show"></param>
        public void CheckToFirstRechargeBtn(bool show)
        {
            // Shown only when requested and FirstGiftStatue is not 1.
            if (show && FirstGiftStatue != 1)
            {
                View.FirstRechargeBtn.gameObject.SetActive(true);
            }
            else
            {
                View.FirstRechargeBtn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 显示转盘红点
        /// </summary>
        /// <param name="show"></param>
        public void CheckToTurnTableBtn(bool show)
        {
            if (show)
            {
                View.TurnTableBtn.gameObject.SetActive(true);
            }
            else
            {
                View.TurnTableBtn.gameObject.SetActive(false);
            }
        }

        public void CheckToGodheadRoomBtn(bool show)
        {
            View.GodheadRoomBtn.gameObject.SetActive(show);
        }

        public void CheckToLuckButtonBtn(bool show)
        {
            // Also needs the gift package model's own flag, so show = true alone does not reveal
            // the button.
            View.LuckBtn.gameObject.SetActive(show && Singleton<GiftPackageModel>.Instance.mShowCommonGiftPackageButton);
        }

        public void ShowRedBagIcon(bool show)
        {
            View.RedBagButton.gameObject.SetActive(show);
        }

        /// <summary>
        /// 退出游戏时调用
        /// </summary>
        public void Clear()
        {
            // Disposes the view only when it is still alive, so calling this again after disposal
            // does nothing.
            if (IsViewAlive)
                View.Dispose();
        }

        public static HUDController Instance
        {
            get { return mInstance; }
        }
        public void CloseOtherPanel()
        {
            // OtherPanel is toggled only here and in OpenOtherPanel.
            View.OtherPanel.gameObject.SetActive(false);
        }

        public void OpenOtherPanel()
        {
            View.OtherPanel.gameObject.SetActive(true);
        }
    }
}
