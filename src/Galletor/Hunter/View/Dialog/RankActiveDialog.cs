/*
 * Shows the current ranking activity: its title, a name from the server, reward items for three
 * ranking tiers and a countdown to the activity's end. Init asks the server which activity type is
 * running, maps the index through types, loads the matching static RankActiveVO and then fills the
 * texts, grids and countdown in that order. Update reruns SetCountDownTime about once a minute,
 * and once the end time has passed the countdown hides the combat UI's ranking button and closes
 * the dialog. Clicking an item or the view-rank button also closes the dialog.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using LitJson;
using Galletor.Hunter.Framework.Net;
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;
using System;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.Social;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Controller.CombatUI;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Activity/RankActiviDlg")]
    public class RankActiveDialog : DialogBase
    {
        public Text TitleText;
        public Text LastTimeText;
        public Text RankText;
        public Button ViewRankBtn;

        public GameObject FirstGrid;

        public Text SecondRankText;
        public GameObject SecondGrid;

        public Text ThirdRankText;
        public GameObject ThirdGrid;

        /// <summary>
        /// Server timestamp in seconds at which the activity ends, compared with
        /// TimeManager.NowServer; stays 0 until Init's response arrives.
        /// </summary>
        private int endTime;
        private WorshipType currentType;
        /// <summary>
        /// Indexed by the server's activitype, so 1 gives lv and 6 gives fight; an index outside 0
        /// to 6 throws.
        /// </summary>
        private WorshipType[] types = new WorshipType[]
        {
            WorshipType.none,
            WorshipType.lv,
            WorshipType.likewise,
            WorshipType.mount,
            WorshipType.eternal,
            WorshipType.godhead,
            WorshipType.fight
        };

        private RankActiveVO _rankActive;

        /// <summary>
        /// Seconds remaining at the last countdown refresh; Update uses it to pace refreshes.
        /// </summary>
        private int lastTime;
        public void Init()
        {
            // All view setup waits for this response; texts and grids keep their prefab content
            // until then.
            HTTP.JsonAct("?act=Ranking.rankactivi", null, ret =>
            {
                Debug.Log("countdown"+ret.data["countdown"]+ "server" +TimeManager.NowServer );
                currentType = types[(int)ret.data["activitype"]];
                // Static reward and ranking text for the active type.
                _rankActive = StaticHttpData.Instance.GetRankActiveByType((int)ret.data["activitype"]);

                endTime = (int)ret.data["countdown"];
                // firstname fills the name slot of RankText.
                SetInfoView(ret.data["firstname"].GetType<string>());
                
                SetGridInfo();
                SetCountDownTime();
                ViewRankBtn.onClick.RemoveAllListeners();
                ViewRankBtn.onClick.AddListener(()=> {
                    // Opens the worship ranking for the same type, then closes this dialog.
                    SocialController.Instance.Init(SocialController.SocialType.Worship,currentType);
                    close();
                });
            });
        }

        private void SetInfoView(string name)
        {
            string otherTxt = string.Empty;
            // WorshipType.none matches no case, which leaves the title unchanged and otherTxt
            // empty.
            switch (currentType)
            {
                case WorshipType.lv:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "level_activity");
                    otherTxt = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "level");
                    break;
                case WorshipType.fight:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "fight_activity");
                    otherTxt = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "fight");
                    break;
                case WorshipType.likewise:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "likewise_activity");
                    otherTxt = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "likewise");
                    break;
                case WorshipType.mount:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "mount_activity");
                    otherTxt = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "mount");
                    break;
                case WorshipType.eternal:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "eternal_activity");
                    otherTxt = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "eternal");
                    break;
                case WorshipType.godhead:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "godhood_activity");
                    otherTxt = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "godhood");
                    break;
            }
            RankText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("RankActiveDialog", "rank1",otherTxt, name);
        }

        private void SetGridInfo()
        {
            SetItemGrid(_rankActive.item_1,FirstGrid);
            // ranking_2 and ranking_3 hold two ';'-separated parts that fill the tier's text;
            // fewer than two parts throws.
            var tempData = _rankActive.ranking_2.Split(new char[] { ';' });
            SecondRankText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("RankActiveDialog", "rank", tempData[0], tempData[1]);
            SetItemGrid(_rankActive.item_2,SecondGrid);
            tempData = _rankActive.ranking_3.Split(new char[] { ';' });
            ThirdRankText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("RankActiveDialog", "rank", tempData[0], tempData[1]);
            SetItemGrid(_rankActive.item_3, ThirdGrid);
        }

        private void SetItemGrid(string item,GameObject grid )
        {
            DisplayUtils.DestoryAllChildren(grid.transform);//先清楚所以子节点在实例化
            // Entries are ';'-separated; empty ones, such as after a trailing ';', are skipped.
            string[] temp = item.Split(new char[]{';'});
            foreach (var one in temp)
            {
                if(String.IsNullOrEmpty(one))
                    continue;
                string[] itemData = one.Split(new char[]{'_'});
                PackageInfoVO PIitem=new PackageInfoVO();
                PIitem.itemId = int.Parse(itemData[0]);
                PIitem.num = 1;
                // Two parts mean id_count, e.g. 1001_5 gives item 1001 with count 5; three or more
                // mean the second part is a level and the count stays 1, e.g. 2002_3_1 gives item
                // 2002 at level 3.
                if (itemData.Length>2)
                {
                    PIitem.level = int.Parse(itemData[1]);
                }
                else
                {
                    PIitem.num = int.Parse(itemData[1]);
                }
                GameObject itemIcon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", grid.transform);
                // The click shows tips for the captured PIitem rather than clickInfo, then closes
                // this dialog.
                itemIcon.GetComponent<ItemIconView>().Init(PIitem, (PackageInfoVO clickInfo,object obj) =>
                {                    
                    Galletor.Hunter.Framework.Dialog.DialogSystem.Instance.ShowItemTipsDialog(PIitem, null, Galletor.Hunter.Controller.Props.PropsController.PropsButton.NullBtn);
                    close();
                },false);
            }
        }

        private void SetCountDownTime()
        {
            // TimeSpan below reads this as seconds, e.g. 90061 shows 1 day, 1 hour and 1 minute.
            lastTime = endTime - TimeManager.NowServer;
            Debug.Log("lastTime" + lastTime);

            // Before Init's response endTime is 0, which this check excludes from closing.
            if (endTime!=0&&lastTime<0)
            {
                CombatUIController.Instance.ShowRankActiviBtn(false);
                close();
            }
            TimeSpan timeSpan = new TimeSpan(0, 0, 0, lastTime);
            // Only days, hours and minutes are shown; seconds are dropped.
            LastTimeText.text = string.Format(Singleton<LanguageSystem>.Instance.getReplaceTxt("RankActiveDialog", "LastTimeText", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes));
        }

        protected void Update()
        {
            // Refreshes once the remaining time is more than 60 seconds below the last shown
            // value, so the text updates roughly once a minute rather than every frame.
            if (endTime - TimeManager.NowServer < lastTime - 60)
            { 
                SetCountDownTime();
            }
        }

        protected override void Awake()
        {
            // Static labels are localized once, when the dialog object is created.
            CachedTransform.Find("RuleText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "rule"); ;
            CachedTransform.Find("TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "tips"); ;
            CachedTransform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "closeTips"); ;
            transform.Find("FirstBG/ViewRankBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi_chakanbangdan");
        }
    }
}
