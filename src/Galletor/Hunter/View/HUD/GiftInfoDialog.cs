/*
 * Fills the quick-gift dialog from one server request. Init asks for User.quickGift and, in the
 * reply, creates one GiftItem row under GiftItemGrid for each pending gift group: seven-day login,
 * monthly login, artifact rewards when that activity switch is on, and up to three recharge
 * groups. Each row then handles its own claims and removes itself. After building the rows, the
 * dialog tells HUDController whether the gift icon should stay visible. close runs the base close
 * and then the callback handed to Init.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using System;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.Props;

namespace Galletor.Hunter.View.HUD
{
    [RequirePrefab("GUI/HUD/GiftInfoDialog")]
    public class GiftInfoDialog : DialogBase
    {
        /// <summary>
        /// Parent of the GiftItem rows; its child count decides whether the HUD gift icon stays
        /// visible.
        /// </summary>
        public GameObject GiftItemGrid;

        /// <summary>
        /// Set by Init and invoked after the base close on each close; it may be null.
        /// </summary>
        Action CallBack;

        public Button mCloseButton;
        public void Init(Action callback)
        {
            CallBack = callback;
            HTTP.JsonAct("?act=User.quickGift", null,ret =>
                {
                    // Only the first seven-day sid gets a row; a null or empty array adds nothing.
                    int[] SevenLogin = ret.data["LOGIN_GIFT_7"].GetType<int[]>();
                    if (SevenLogin != null && SevenLogin.Length > 0)
                    {
                        GameObject GiftConItem = DisplayUtils.CreateUiToParent(@"GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
                        GiftConItem.GetComponent<GiftItem>().SetSevenLogin(SevenLogin[0]);
                    }

                    // The monthly login follows the same rule: only MonthLogin[0] gets a row.
                    int[] MonthLogin = ret.data["LOGIN_GIFT_31"].GetType<int[]>();
                    if (MonthLogin != null && MonthLogin.Length > 0)
                    {
                        GameObject GiftConItem = DisplayUtils.CreateUiToParent(@"GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
                        GiftConItem.GetComponent<GiftItem>().SetMonthLogin(MonthLogin[0]);
                    }

                    // Artifact rewards are skipped entirely while the AtriReward switch is off,
                    // even if the server sent them.
                    if (ActivitySwitch.Instance.GetSwitch(ActivityTypeMenu.AtriReward))
                    {
                        //圣物礼包
                        int[] ArtifactReward = ret.data["ArtifactReward"].GetType<int[]>();
                        if (ArtifactReward != null && ArtifactReward.Length > 0)
                        {
                            // All artifact sids go into one queue, so a single row can show them
                            // one at a time and advance after each claim.
                            Queue<int> rewards = new Queue<int>();
                            foreach (int sid in ArtifactReward)
                            {
                                rewards.Enqueue(sid);
                            }
                            GameObject GiftConItem = DisplayUtils.CreateUiToParent(@"GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
                            GiftConItem.GetComponent<GiftItem>().SetArtifactAward(rewards);
                        }
                    }
                    
                    //充值礼包
                    JsonData[] Recharge = ret.data["Recharge"].GetType<JsonData[]>();
                    if (Recharge != null && Recharge.Length > 0)
                    {
                        SetRechargeDatas(Recharge);
                    }
                    // When no rows were created, the gift entry point is hidden on the HUD;
                    // otherwise it is kept visible.
                    if (GiftItemGrid.transform.childCount < 1)
                    {
                        HUDController.Instance.showGiftIcon = false;
                        HUDController.Instance.CheckToGift(false);
                    }
                    else
                    {
                        HUDController.Instance.showGiftIcon = true;
                    }
                });
        }
        /// <summary>
        /// Sorts recharge entries into three queues by the static type of their sid (1, 2 or 3) and
        /// gives each non-empty queue its own row, created in that order. For example, types
        /// [2,1,1] yield a row holding the two type-1 entries, followed by a row holding the one
        /// type-2 entry. Entries of any other type are dropped.
        /// </summary>
        void SetRechargeDatas(JsonData[] datas)
        {
            Queue<JsonData> DailyRewards = new Queue<JsonData>();
            Queue<JsonData> OtherRewards = new Queue<JsonData>();
            Queue<JsonData> PriorityRewards = new Queue<JsonData>();
            foreach (JsonData data in datas)
            {
                // Each sid must map to a static recharge record, because its type is read directly
                // from the lookup result.
                Galletor.Hunter.Model.VO.Common.RechargeActivityVO RActivityVO = Singleton<StaticHttpData>.Instance.GetRechargeBySid((int)data["sid"]);
                switch (RActivityVO.type)
                {
                    case 1:
                        DailyRewards.Enqueue(data);
                        break;
                    case 2:
                        OtherRewards.Enqueue(data);
                        break;
                    case 3:
                        PriorityRewards.Enqueue(data);
                        break;
                    default:
                        break;
                }
            }
            if (DailyRewards.Count > 0)
            {
                GameObject GiftConItem = DisplayUtils.CreateUiToParent(@"GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
                GiftConItem.GetComponent<GiftItem>().SetRechargeItem(DailyRewards);
            }
            if (OtherRewards.Count > 0)
            {
                GameObject GiftConItem = DisplayUtils.CreateUiToParent(@"GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
                GiftConItem.GetComponent<GiftItem>().SetRechargeItem(OtherRewards);
            }
            if (PriorityRewards.Count > 0)
            {
                GameObject GiftConItem = DisplayUtils.CreateUiToParent(@"GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
                GiftConItem.GetComponent<GiftItem>().SetRechargeItem(PriorityRewards);
            }
        }
        /// <summary>
        /// The callback runs after the base close and is skipped when Init was given null.
        /// </summary>
        public override void close()
        {
            base.close();
            if (CallBack != null)
            {
                CallBack();
            }
        }
        /// <summary>
        /// Sets the localized title and tips before any data arrives. In the IsPrilerelTV mode the
        /// tips line is hidden and the GetGiftBtn object is shown instead.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            transform.Find("TitleText").GetComponent<Text>().text = LanguageSystem.Instance.getText("HUD", "GiftTitle");
            transform.Find("TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("RankActiveDialog", "closeTips");
            if (M6Main.Instance.IsPrilerelTV)
            {
                transform.Find("TipsText").gameObject.SetActive(false);
                transform.Find("GetGiftBtn").gameObject.SetActive(true);
            }
            // The close button is wired once here, so pressing it also fires the Init callback
            // through close.
            mCloseButton.onClick.AddListener(close);
        }
    }
}
