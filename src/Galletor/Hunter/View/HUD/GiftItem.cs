/*
 * Renders one gift row in the quick-gift dialog and handles claiming it. A row is set up by one of
 * SetSevenLogin, SetMonthLogin, SetArtifactAward or SetRechargeItem. Each of these clears
 * ItemGrid, fills it with reward icons and rebinds AwardButton to the matching claim request.
 * Artifact and recharge rows keep the queue they were given and show the next queued entry after a
 * claim response. When that queue is empty, or after a login claim, the row destroys itself and
 * updates the HUD gift icon according to how many sibling rows remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

using LitJson;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.Props;


namespace Galletor.Hunter.View.HUD
{
    public class GiftItem : MonoBehaviour
    {
        public Text TitleText;

        public GameObject ItemGrid;

        public LayoutElement GridElement;

        public Button AwardButton;

        /// <summary>
        /// Id of the entry currently shown. The claim methods send it as the date or sid field, so
        /// it must be set before AwardButton is pressed.
        /// </summary>
        int sid;

        /// <summary>
        /// Claims still allowed for the current recharge entry, read from its remainNum. The row
        /// moves on only when this drops below 1.
        /// </summary>
        int remainNum = 0;

        /// <summary>
        /// This is the queue object passed in by the dialog, held by reference; each advance
        /// dequeues from it.
        /// </summary>
        Queue<int> ArtifactAwardList;

        Queue<JsonData> RechargeAwardList;

        void Awake()
        {
            transform.Find("GetGiftBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-lingqu");
        }
        /// <summary>
        /// Sizes the row for mItemCount icons: 80 plus 95 for each started group of four, using
        /// integer division. For 5 items, (5-1)/4 = 1, giving 80 + 95 + 95 = 270. Any count from 1
        /// to 4 gives 175, and 0 also gives 175 because -1/4 truncates to 0.
        /// </summary>
        public void SetUpLayout(int mItemCount)
        {
            GridElement.preferredHeight = 80 + (mItemCount - 1) / 4 * 95 + 95;
        }

        // 设置七日登陆奖励
        public void SetSevenLogin(int sid)
        {
            this.sid = sid;
            // Clears the grid first so icons from a previous setup don't stack with the new ones.
            DisplayUtils.DestoryAllChildren(ItemGrid.transform);
            LoginAwardVO SevenLoginAward = Singleton<StaticHttpData>.Instance.GetSevenLoginAward(sid);
            TitleText.text = LanguageSystem.Instance.getReplaceTxt("GiftItem", "seven_gift", sid);

            if (SevenLoginAward.gold > 0)
            {
                CreateGoldGO(SevenLoginAward.gold);
            }
            if (SevenLoginAward.diamond > 0)
            {
                CreateDiamondGO(SevenLoginAward.diamond);
            }
            if (SevenLoginAward.exp > 0)
            {
                CreateExpGO(SevenLoginAward.exp);
            }

            if (!string.IsNullOrEmpty(SevenLoginAward.item))
            {
                string[] itemstringArray = SevenLoginAward.item.Split(';');
                CreateItemGO(SevenLoginAward.item);
            }
            
            // Removes old listeners before adding, so a reused row never sends two claims per
            // press.
            AwardButton.onClick.RemoveAllListeners();
            AwardButton.onClick.AddListener(() =>
                {
                    // The week status is set to 2 on press, before the server answers.
                    ActivityController.Instance.login_week_status = 2;
                    RewardLoginItem(1);
                });

            SetUpLayout(GetAwardItemCount(SevenLoginAward));
        }
        // 设置月登陆奖励
        public void SetMonthLogin(int sid)
        {
            this.sid = sid;
            DisplayUtils.DestoryAllChildren(ItemGrid.transform);
            LoginAwardVO MonthLoginAward = Singleton<StaticHttpData>.Instance.GetMonthLoginAward(sid);
            // The title uses the device's current month together with sid.
            TitleText.text = LanguageSystem.Instance.getReplaceTxt("GiftItem", "login_gift", DateTime.Now.Month, sid);

            if (MonthLoginAward.gold > 0)
            {
                CreateGoldGO(MonthLoginAward.gold);
            }
            if (MonthLoginAward.diamond > 0)
            {
                CreateDiamondGO(MonthLoginAward.diamond);
            }
            if (MonthLoginAward.exp > 0)
            {
                CreateExpGO(MonthLoginAward.exp);
            }

            if (!string.IsNullOrEmpty(MonthLoginAward.item))
            {
                CreateItemGO(MonthLoginAward.item);
            }

            AwardButton.onClick.RemoveAllListeners();
            AwardButton.onClick.AddListener(() =>
            {
                ActivityController.Instance.login_month_status = 2;
                RewardLoginItem(2);
            });

            SetUpLayout(GetAwardItemCount(MonthLoginAward));
        }
        /// <summary>
        /// 计算奖励物品数量， 用于布局设置
        /// </summary>
        int GetAwardItemCount(LoginAwardVO login)
        {
            int count = 0;
            if (login.gold > 0)
            {
                count++;
            }
            if (login.diamond > 0)
            {
                count++;
            }
            if (login.exp > 0)
            {
                count++;
            }
            if (!string.IsNullOrEmpty(login.item))
            {
                string[] itemstringArray = login.item.Split(';');
                count += itemstringArray.Length;
            }
            return count;
        }

        /// <summary>
        /// Shows the next artifact sid from the queue, or destroys the row when nothing is left.
        /// RewardArtifactItem calls back into this method with the same queue after each claim.
        /// </summary>
        public void SetArtifactAward(Queue<int> sidList)
        {
            ArtifactAwardList = sidList;
            if (ArtifactAwardList.Count < 1)
            {
                DestoryItem();
                return;
            }
            sid = ArtifactAwardList.Dequeue();
            DisplayUtils.DestoryAllChildren(ItemGrid.transform);
            var awardVO = Singleton<StaticHttpData>.Instance.GetArtifactRewardBySid(sid);
            TitleText.text = LanguageSystem.Instance.getReplaceTxt("GiftItem", "advance_gift", awardVO.name);
            // The artifact reward's item_id is parsed by the same id_num[_level] string rules as
            // other item strings.
            CreateItemGO(awardVO.item_id);

            AwardButton.onClick.RemoveAllListeners();
            AwardButton.onClick.AddListener(RewardArtifactItem);
        }
        /// <summary>
        /// Takes the next recharge entry and reads its sid and remainNum from the server JSON; both
        /// keys are read unconditionally from each entry.
        /// </summary>
        public void SetRechargeItem(Queue<JsonData> rechargeList)
        {
            RechargeAwardList = rechargeList;
            if (RechargeAwardList.Count < 1)
            {
                DestoryItem();
                return;
            }
            DisplayUtils.DestoryAllChildren(ItemGrid.transform);
            JsonData rechargeData = RechargeAwardList.Dequeue();
            sid = (int)rechargeData["sid"];
            remainNum = (int)rechargeData["remainNum"];
            RechargeActivityVO RActivityVO = Singleton<StaticHttpData>.Instance.GetRechargeBySid(sid);
            // The title text depends on the static type; any type other than 1, 2 or 3 leaves the
            // current title text unchanged.
            switch (RActivityVO.type)
            {
                case 1:
                    TitleText.text = LanguageSystem.Instance.getReplaceTxt("GiftItem", "recharge_return", RActivityVO.diamond_misc);
                    break;
                case 2:
                    TitleText.text = LanguageSystem.Instance.getReplaceTxt("GiftItem", "tyrant", RActivityVO.diamond_misc);
                    break;
                case 3:
                    TitleText.text = LanguageSystem.Instance.getReplaceTxt("GiftItem", "consume_return", RActivityVO.diamond_misc);
                    break;
            }     
            CreateItemGO(RActivityVO.item);
            AwardButton.onClick.RemoveAllListeners();
            AwardButton.onClick.AddListener(RewardRechargeItem);
        }

        /// <summary>
        /// CreateGoldGO, CreateDiamondGO and CreateExpGO differ only in the icon sprite. Each adds
        /// one ItemIcon under ItemGrid, sizes the image to its sprite and labels it '×amount'.
        /// </summary>
        void CreateGoldGO(int gold)
        {
            GameObject GiftSubItem = DisplayUtils.CreateUiToParent(@"GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
            GiftSubItem.transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/common/icon_gold_88x88", typeof(Sprite)) as Sprite;
            GiftSubItem.transform.Find("Image").GetComponent<Image>().SetNativeSize();
            GiftSubItem.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", gold);
        }
        void CreateDiamondGO(int diamond)
        {
            GameObject GiftSubItem = DisplayUtils.CreateUiToParent(@"GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
            GiftSubItem.transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/common/icon_diamond_88x88", typeof(Sprite)) as Sprite;
            GiftSubItem.transform.Find("Image").GetComponent<Image>().SetNativeSize();
            GiftSubItem.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", diamond);
        }
        void CreateExpGO(int exp)
        {
            GameObject GiftSubItem = DisplayUtils.CreateUiToParent(@"GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
            GiftSubItem.transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/common/icon_EXP_88x88", typeof(Sprite)) as Sprite;
            GiftSubItem.transform.Find("Image").GetComponent<Image>().SetNativeSize();
            GiftSubItem.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", exp);
        }
        /// <summary>
        /// Parses ';'-separated entries of the form id_num or id_num_level. For example,
        /// "1001_5_3;2002_1" adds item 1001 ×5 at level 3 and item 2002 ×1 at level 0. int.Parse
        /// throws on a non-numeric part.
        /// </summary>
        void CreateItemGO(string itemstring)
        {
            string[] itemstringArray = itemstring.Split(';');

            foreach (string itemstr in itemstringArray)
            {
                // Uses break rather than continue, so entries after a blank one are ignored; this
                // also absorbs a trailing ';'.
                if (itemstr.Trim().Length == 0)
                {
                    break;
                }
                string[] items = itemstr.Split('_');
                PackageInfoVO info = new PackageInfoVO();
                info.itemId = int.Parse(items[0]);
                info.num = int.Parse(items[1]);
                // The level comes only from a third part; with any other number of parts it is 0.
                info.level = items.Length == 3 ? int.Parse(items[2]) : 0;

                GameObject GiftSubItem = DisplayUtils.CreateUiToParent(@"GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                // Tapping an icon opens the item tips for that item.
                GiftSubItem.GetComponent<ItemIconView>().Init(info, (itemvo, extra) => {

                    DialogSystem.Instance.ShowItemTipsDialog(itemvo);

                    });
            }
        }

        /// <summary>
        /// Claims a login gift, where type 1 is seven-day and type 2 is monthly, and sid goes out
        /// as the date field. The row is destroyed after any response, whether or not an award came
        /// back.
        /// </summary>
        void RewardLoginItem(int type)
        {
            WWWForm wf = new WWWForm();
            wf.AddField("type", type);
            wf.AddField("date", sid);
            HTTP.JsonAct("?act=User.getGiftAward", wf, ret =>
            {
                if (ret.data["award"] != null)
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.SevenLogin_Detail.ToString(), AnalySdkValue.SevenLogin_Detail_.ToString() + sid.ToString());
                    Action advance_gift_callback = null;
                    // For seven-day sid 1, the received dialog is given a callback that shows
                    // tomorrow's awardNext preview, if the server sent one.
                    if (sid == 1)
                    {
                        advance_gift_callback = () =>
                        {
                            if (ret.data["awardNext"] != null)
                            {
                                DialogSystem.Instance.ShowGetItemDialog(ret.data["awardNext"]
                                    , LanguageSystem.Instance.getText("SevenLoginView", "AdvanceNotice")
                                    , LanguageSystem.Instance.getText("SevenLoginView", "TomorrowGift")
                                    , null, false, false, false, LanguageSystem.Instance.getText("button", "zi_wozhidaola"));
                            }
                        };
                    }
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"]
                        , LanguageSystem.Instance.getReplaceTxt("GiftItem", "received")
                        , LanguageSystem.Instance.getReplaceTxt("GiftItem", "congratulations")
                        , advance_gift_callback);

                    TopMsgController.Instance.ShowSlide(ret.data["award"]);
                }
                // Any inventory change in the response is applied to PackageModel here.
                if (ret.Data.Contains("packageChange"))
                {
                    PackageChangeVO packVO = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packVO);
                }
                DestoryItem();
            });
        }

        /// <summary>
        /// Claims the shown artifact reward, with the slide message passed as the received dialog's
        /// callback. The row then moves to the next queued sid or removes itself.
        /// </summary>
        void RewardArtifactItem()
        {
            WWWForm wf = new WWWForm();
            wf.AddField("sid", sid);
            HTTP.JsonAct("?act=ArtifactReward.getAward", wf, ret =>
            {
                if (ret.data["award"] != null)
                {
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"]
                        , LanguageSystem.Instance.getReplaceTxt("GiftItem", "received")
                        , LanguageSystem.Instance.getReplaceTxt("GiftItem", "congratulations")
                        , () => { TopMsgController.Instance.ShowSlide(ret.data["award"]); });
                }
                if (ret.Data.Contains("packageChange"))
                {
                    PackageChangeVO packVO = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packVO);
                }
                //没了就自杀
                SetArtifactAward(ArtifactAwardList);
            });
        }
        /// <summary>
        /// Claims the current recharge entry once. For example, with remainNum 3 the first two
        /// responses keep the same entry, and the third advances to the next queued entry or
        /// destroys the row.
        /// </summary>
        void RewardRechargeItem()
        {
            WWWForm wf = new WWWForm();
            wf.AddField("sid", sid);
            HTTP.JsonAct("?act=Recharge.award", wf, ret =>
            {
                if (ret.data["award"] != null)
                {
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"]
                        , LanguageSystem.Instance.getReplaceTxt("GiftItem", "received")
                        , LanguageSystem.Instance.getReplaceTxt("GiftItem", "congratulations"));
                }
                if (ret.Data.Contains("packageChange"))
                {
                    PackageChangeVO packVO = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packVO);
                }
                remainNum--;
                if (remainNum < 1)
                {
                    SetRechargeItem(RechargeAwardList);
                }
            });
        }

        /// <summary>
        /// Unity's Destroy is deferred to the end of the frame, so this row still counts among its
        /// parent's children when checked. Fewer than 2 children therefore means it was the last
        /// row, and the HUD gift icon is turned off.
        /// </summary>
        private void DestoryItem()
        {
            if (transform.parent.childCount < 2)
            {
                HUDController.Instance.showGiftIcon = false;
                HUDController.Instance.CheckToGift(false);
            }
            else
            {
                Debug.Log("难道是消灭物品返回的TRUE");
                HUDController.Instance.showGiftIcon = true;
            }
            Destroy(this.gameObject);
        }
    }
}
