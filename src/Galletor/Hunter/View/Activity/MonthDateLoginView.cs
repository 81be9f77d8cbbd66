/*
 * Renders a month-long daily login reward calendar and handles claiming today's reward and
 * back-claiming missed days. Init fetches per-day statuses from the server and merges them into
 * static award records kept in LoginAward. SetCalender then builds the grid of day icons, and
 * SetSingleIcon wires each icon by its status. Icons are named by their day number, which is how
 * SetSingleIcon and PastIconClick find and identify them. NormalIconClick and PastIconClick send
 * claim requests and, on success, set the day's status to 2 and redraw it, while the resign counts
 * are kept both here and in ActivityController.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using LitJson;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Util;
using System.Collections.Generic;

namespace Galletor.Hunter.View.Activity
{
    public class MonthDateLoginView : MonoBehaviour
    {
        /// <summary>
        /// Parent of the day cells; every child is destroyed whenever SetCalender rebuilds the
        /// calendar, and cells are later found by name.
        /// </summary>
        public GameObject WeekIconGrid;
        /// <summary>
        /// Maps day of month to its award record; filled by Init, and SetCalender expects a key for
        /// every day from 1 to the month's length.
        /// </summary>
        private Dictionary<int,LoginAwardVO> LoginAward;
        /// <summary>
        /// Latest day with a nonzero status, or 1 if there is none; NormalIconClick always claims
        /// this day, whichever icon triggered it.
        /// </summary>
        private int DateNow;

        private GameObject itemGo;

        /// <summary>
        /// Back-claims still available and back-claims used; both are updated locally after each
        /// successful back-claim in PastIconClick.
        /// </summary>
        private int leftResignNum;
        private int ResigNum;

        /// <summary>
        /// Parts of the first ';' entry of an award's item string split on '_': index 0 is the item
        /// id and index 1 the count; overwritten on each call.
        /// </summary>
        private string[] itemnum;
        private ItemVO itemInfo;

        public void Init()
        {
            // Reset before the request so the maximum search below starts from day 1.
            DateNow = 1;
            WWWForm getForm = new WWWForm();
            getForm.AddField("type", 2);
            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=User.showGift",
            getForm,
            ret =>
            {
                // On a failed request nothing is stored and the grid is left as it was.
                if (ret.code != 0)
                {
                    Galletor.Framework.Log.MLogger.Log(ret.msg);
                    return;
                }
                Debug.LogError("kkkkkkkkkk"+ret.data.ToJson());
                LoginAward = new Dictionary<int, LoginAwardVO>();
                List<JsonData> list = ret.data["list"].asList();
                foreach (JsonData item in list)
                {
                    // The static award data for the day supplies the item string; only the status
                    // comes from the server.
                    LoginAwardVO monthlist= StaticHttpData.Instance.GetMonthLoginAward((int)item["date"]);
                    monthlist.status = (int)item["status"];
                    // Keeps the highest day with a nonzero status, e.g. days 1 and 2 with status 3
                    // and day 3 with status 1 give DateNow 3, while later days with status 0 are
                    // ignored.
                    if (monthlist.status != 0 && monthlist.date > DateNow)
                    {
                        DateNow = monthlist.date;
                    }
                    // Add throws if the server lists the same date twice.
                    LoginAward.Add((int)item["date"], monthlist);
                }
                // Server counts are mirrored into ActivityController; the diamond cost is stored
                // only there.
                leftResignNum = (int)ret.data["leftResignNum"];
                ActivityController.Instance.leftResignNum = leftResignNum;
                ActivityController.Instance.resignNum = (int)ret.data["resignNum"];
                ResigNum = ActivityController.Instance.resignNum;
                ActivityController.Instance.resignDiamond = (int)ret.data["diamond"];
                // The grid must exist before SetSingleIcon runs, because it looks icons up by
                // name.
                SetCalender();
                // Assumes the days are keyed 1 to Count, so iteration i renders day i+1.
                for (int i = 0; i < LoginAward.Count; i++)
                {
                    SetSingleIcon(i+1);
                }
                ActivityController.Instance.View.OnRefreshOfSeverData();

            },ignoreError: true);
        }

        private void SetCalender()
        {
            // Uses the device clock, not server time, to choose which month is laid out.
            DateTime nowDate = System.DateTime.Now;
            DateTime tempTime = new DateTime(nowDate.Year, nowDate.Month, 1);
            DisplayUtils.DestoryAllChildren(WeekIconGrid.transform);
            // Adds one blank cell per weekday before the 1st so day 1 falls in its column;
            // DayOfWeek counts Sunday as 0, so a month starting on Wednesday gets 3 blanks.
            for (int i = 0; i < (int)tempTime.DayOfWeek; i++)
            {
                GameObject empty = new GameObject().AddComponent<RectTransform>().gameObject;
                empty.transform.SetParent(WeekIconGrid.transform);
                empty.transform.localScale = Vector3.one;
            }
            for (int i = 0; i < DateTime.DaysInMonth(nowDate.Year,nowDate.Month); i++)
            {
                GameObject obj = DisplayUtils.CreateUiToParent("GUI/Activity/MonthLoginIcon", WeekIconGrid.transform);
                // The name is the day number, which SetSingleIcon and PastIconClick depend on.
                obj.name = (i + 1).ToString();
                obj.transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "dataLast");
                // Throws KeyNotFoundException if the server sent no entry for this day.
                LoginAwardVO tempAward = LoginAward[i + 1];
                if (!string.IsNullOrEmpty(tempAward.item))
                {
                    // Only the first ';' entry decides the icon, e.g. for "1001_5;1002_1" the icon
                    // comes from item 1001.
                    string[] tempIem = tempAward.item.Split(new char[]{';'});
                    itemnum = tempIem[0].Split(new char[]{'_'});
                    itemInfo = Singleton<StaticHttpData>.Instance.GetItem(int.Parse(itemnum[0]));
                    obj.transform.Find("Icon").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/" + itemInfo.icon, typeof(Sprite)) as Sprite;
                }
                else
                {
                    // Days with an empty item string get the generic gift icon.
                    obj.transform.Find("Icon").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/common/icon_gift_88x88", typeof(Sprite)) as Sprite;
                }
            }
        }

        private void SetSingleIcon(int Date)
        {
            // Finding the cell by day name works only after SetCalender has created it.
            GameObject targetIconItemUI = WeekIconGrid.transform.Find(Date.ToString()).gameObject;
            LoginAwardVO tempAward = LoginAward[Date];
            string[] tempIem = tempAward.item.Split(new char[] { ';' });
            itemnum = tempIem[0].Split(new char[] { '_' });
            // Overlay and text are hidden first so every status starts from the same state.
            targetIconItemUI.transform.Find("Black").gameObject.SetActive(false);
            targetIconItemUI.transform.Find("Text").gameObject.SetActive(false);
            // Clears Button listeners only; a handler set through EventTriggerListener in case 3
            // survives this, which is why PastIconClick nulls it.
            targetIconItemUI.GetComponent<Button>().onClick.RemoveAllListeners();
            switch (tempAward.status)
            {
                // Status 0: a click only shows item tips, and with no item the icon gets no
                // listener.
                case 0:
                    if (string.IsNullOrEmpty(tempAward.item))
                    {
                        break;
                    }
                    PackageInfoVO Item =new PackageInfoVO();
                    Item.itemId = int.Parse(itemnum[0]);
                    // Requires the id_count form; an entry without '_' throws here.
                    Item.num = int.Parse(itemnum[1]);
                    targetIconItemUI.GetComponent<Button>().onClick.RemoveAllListeners();
                    targetIconItemUI.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        DialogSystem.Instance.ShowItemTipsDialog(Item, null, Controller.Props.PropsController.PropsButton.NullBtn);
                    });                    
                    break;               
                // Status 1: highlighted with Choose and claimed through NormalIconClick.
                case 1:
                    targetIconItemUI.GetComponent<Button>().interactable = true;
                    targetIconItemUI.GetComponent<Button>().onClick.AddListener(NormalIconClick);
                    targetIconItemUI.transform.Find("Choose").gameObject.SetActive(true);                    
                    break;
                // Status 2: disabled, darkened and marked HasGet; both claim paths set this status
                // after success.
                case 2:
                    targetIconItemUI.GetComponent<Button>().interactable = false;
                    targetIconItemUI.transform.Find("Choose").gameObject.SetActive(false);
                    targetIconItemUI.transform.Find("Black").gameObject.SetActive(true);
                    targetIconItemUI.transform.Find("Text").gameObject.SetActive(false);
                    targetIconItemUI.transform.Find("HasGet").gameObject.SetActive(true);
                    break;
                // Status 3: darkened but clickable; with back-claims left the click opens the
                // back-claim flow, otherwise it only shows a message.
                case 3:
                    targetIconItemUI.GetComponent<Button>().interactable = true;
                    targetIconItemUI.transform.Find("Black").gameObject.SetActive(true);
                    if (leftResignNum > 0)
                    {
                        targetIconItemUI.transform.Find("Text").gameObject.SetActive(true);
                        EventTriggerListener.Get(targetIconItemUI).onClick = PastIconClick;
                    }
                    else
                    {
                        targetIconItemUI.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("MonthDateLoginView", "yw"), null);
                        });                        
                    }
                    break;                
            }
        }
        /// <summary>
        /// Claims the reward for DateNow; the bag-full check is skipped when that day's item string
        /// is empty.
        /// </summary>
        private void NormalIconClick()
        {
            if (LoginAward[DateNow].item!=string.Empty && Singleton<PackageModel>.Instance.IsFull)
            {
                Galletor.Hunter.Framework.Dialog.DialogSystem.Instance.ShowConfirmDialog(Galletor.Hunter.Framework.Common.Singleton<Galletor.Hunter.Framework.Language.LanguageSystem>.Instance.getText("common", "bag full"));
                return;
            }
            WWWForm getForm = new WWWForm();
            getForm.AddField("type", 2);
            getForm.AddField("date", DateNow);
            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=User.getGiftAward",
            getForm,
            ret =>
            {
                if (ret.code != 0)
                {
                    Galletor.Framework.Log.MLogger.Log(ret.msg);
                    return;
                }
                AnalySDKManager.TrackEvent(AnalySdkKey.ActivityDetail_MonthLogin, AnalySdkValue.ActivityDetail_MonthLogin_Sign);
                // The slide message is passed as the received-item dialog's callback.
                if (ret.data["award"] != null)
                {
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], Singleton<LanguageSystem>.Instance.getText("MonthDateLoginView", "lqcg"), Singleton<LanguageSystem>.Instance.getText("MonthDateLoginView", "hdl"), () =>
                    {
                        TopMsgController.Instance.ShowSlide(ret.data["award"]);
                    });
                }
                // Local state becomes status 2 and only this day is redrawn; ActivityController
                // gets the same status and is asked to refresh its icon.
                LoginAward[DateNow].status = 2;
                SetSingleIcon(DateNow);
                ActivityController.Instance.login_month_status = 2;
                ActivityController.Instance.Refreshicon();

            }, ignoreError: true);
        }

        /// <summary>
        /// Back-claims a missed day: the day is parsed from the icon's name, LoginAddDialog asks
        /// for confirmation, and the same bag check and claim request as NormalIconClick follow.
        /// </summary>
        private void PastIconClick(GameObject current)
        {
            int ClickDate = int.Parse(current.name);
            DialogSystem.Instance.ShowLoginAddDialog(LoginAward[ClickDate], ()=> {
                if (LoginAward[ClickDate].item != string.Empty && Singleton<PackageModel>.Instance.IsFull)
                {
                    Galletor.Hunter.Framework.Dialog.DialogSystem.Instance.ShowConfirmDialog(Galletor.Hunter.Framework.Common.Singleton<Galletor.Hunter.Framework.Language.LanguageSystem>.Instance.getText("common", "bag full"));
                    return;
                }
                WWWForm getForm = new WWWForm();
                getForm.AddField("type", 2);
                getForm.AddField("date", ClickDate);
                HTTP.json(Framework.Config.Config.HTTPROOT + "?act=User.getGiftAward",
                getForm,
                ret =>
                {
                    // This callback checks ret.code before reading data and marking the
                    // day claimed.
                    if (ret.code != 0)
                    {
                        Galletor.Framework.Log.MLogger.Log(ret.msg);
                        return;
                    }
                    if (ret.data["award"] != null)
                    {
                        DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], Singleton<LanguageSystem>.Instance.getText("MonthDateLoginView", "lqcg"), Singleton<LanguageSystem>.Instance.getText("MonthDateLoginView", "hdl"), null);
                    }
                    AnalySDKManager.TrackEvent(AnalySdkKey.ActivityDetail_MonthLogin, AnalySdkValue.ActivityDetail_MonthLogin_ReSign);
                    LoginAward[ClickDate].status = 2;
                    // Counters change only after a successful claim; the used count is pushed to
                    // ActivityController.
                    leftResignNum -= 1;
                    ResigNum += 1;
                    ActivityController.Instance.resignNum = ResigNum;
                    // When the last back-claim is used, the grid is rebuilt and days 1 to DateNow
                    // are redrawn so remaining missed days switch to the message-only click; e.g.
                    // DateNow 5 redraws days 1 to 5.
                    if (leftResignNum < 1)
                    {
                        SetCalender();
                        for (int i = 0; i < DateNow; i++)
                        {
                            SetSingleIcon(i + 1);
                        }
                    }
                    else
                    {
                        // With back-claims left only this icon changes; its trigger handler is
                        // cleared here because SetSingleIcon's RemoveAllListeners does not reach
                        // it.
                        EventTriggerListener.Get(current).onClick = null;
                        SetSingleIcon(ClickDate);
                    }
                }, ignoreError: true);
            } );
        }

        /// <summary>
        /// Fills the seven weekday headers, child 0 from the activity table and children 1 to 6
        /// from keys num1 to num6, matching SetCalender's layout that puts DayOfWeek 0 first.
        /// </summary>
        private void Awake()
        {
            transform.Find("TopWeekText").GetChild(0).GetComponent<Text>().text = Galletor.Hunter.Framework.Common.Singleton<Galletor.Hunter.Framework.Language.LanguageSystem>.Instance.getText("activity", "data1");
            for (int i = 1; i < 7; i++) 
            {
                transform.Find("TopWeekText").GetChild(i).GetComponent<Text>().text = Galletor.Hunter.Framework.Common.Singleton<Galletor.Hunter.Framework.Language.LanguageSystem>.Instance.getText("common", string.Concat("num",i));
            }
        }
    }
}
