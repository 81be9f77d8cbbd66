/*
 * Hosts the worship ranking panel: six category tabs, a list paged ten rows at a time, the
 * viewer's own rank, and a worship counter. ShowFirstPage binds every button handler and then
 * selects the requested tab. Selecting a tab calls Init, which fetches that category's ranking
 * and, in its callback, stores the list, the uids already worshipped and the viewer's rank, then
 * builds page 1. Paging rebuilds rows from the cached list without a new request. WorshipList is
 * shared with the rows: they read its count before worshipping and append to it afterwards through
 * SetWorshipTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Social
{
    public class WorshipView : MonoView
    {
        public Button LevelBtn;
        public Button BattleNumBtn;
        public Button LikewiseBtn;
        public Button EternalBtn;
        public Button MountBtn;
        public Button GodHoodBtn;

        public GameObject RankListGrid;
        public Text MyRankText;
        public Text LastWorshipTimeText;
        public Text PageText;
        public Button LeftBtn;
        public Button RightBtn;

        /// <summary>
        /// The full ranking for the current tab; rows are cut from it ten at a time.
        /// </summary>
        private List<WorshipVO> currentList;
        /// <summary>
        /// Uids already worshipped; its Count is the number shown in the counter and the value the
        /// rows check against.
        /// </summary>
        private List<long> WorshipList;
        private int myRank;
        private WorshipType currentType;
        private int currentPage;
        /// <summary>
        /// The tab currently highlighted, or null before the first selection.
        /// </summary>
        private GameObject chooseBtn;

        protected override void Awake()
        {
            CachedTransform.Find("BtnGrid/LevelBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_dengji");
            CachedTransform.Find("BtnGrid/GodHoodBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_shenge");
            CachedTransform.Find("BtnGrid/LikewiseBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_shenqi");
            CachedTransform.Find("BtnGrid/EternalBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_shenshou");
            CachedTransform.Find("BtnGrid/MountBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_shenhun");
            CachedTransform.Find("BtnGrid/BattleNumBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_zhanli");
        }

        /// <summary>
        /// Handlers are bound before the tab is selected, so the arrows and tabs work once data
        /// arrives; an unmatched type selects nothing.
        /// </summary>
        public void ShowFirstPage(WorshipType type = WorshipType.lv)
        {
            Debug.Log("到了数据加载吗");
            OnBind();
            switch (type)
            {
                case WorshipType.lv:
                    SetButton(LevelBtn.gameObject, WorshipType.lv);
                    break;
                case WorshipType.fight:
                    SetButton(BattleNumBtn.gameObject, WorshipType.fight);
                    break;
                case WorshipType.likewise:
                    SetButton(LikewiseBtn.gameObject, WorshipType.likewise);
                    break;
                case WorshipType.mount:
                    SetButton(MountBtn.gameObject, WorshipType.mount);
                    break;
                case WorshipType.eternal:
                    SetButton(EternalBtn.gameObject, WorshipType.eternal);
                    break;
                case WorshipType.godhead:
                    SetButton(GodHoodBtn.gameObject, WorshipType.godhead);
                    break;
            }
        }

        /// <summary>
        /// The page resets to 1 at once, but currentList keeps the previous tab's data until the
        /// response arrives.
        /// </summary>
        private void Init(WorshipType type)
        {
            currentType = type;
            currentPage = 1;
            WWWForm param = new WWWForm();
            param.AddField("type", type.ToString());
            HTTP.JsonAct("?act=Ranking.main", param, (ret) =>
            {
                currentList = ret.data["list"].GetType<WorshipVO[]>().ToList();
                // For godhead, entries with ini_id 0 are dropped, so the displayed ranks are
                // positions in the filtered list.
                if (type==WorshipType.godhead)
                {
                    currentList = currentList.FindAll(delegate (WorshipVO item){ return item.ini_id > 0; });
                }
                WorshipList = ret.data["worship"].GetType<long[]>().ToList();
                myRank = (int)ret.data["myrank"];
                // Rows are built first, then the page label, the counter and the viewer's rank.
                SetRankGrid();
                SetPage();
                SetWorshipTime();
                SetMyRank();
            });
        }

        private void SetPage()
        {
            // Ceiling division by page size 10: 25 entries give 3 pages, 20 give 2, and an empty
            // list gives 0, shown as "1/0".
            int maxPage = currentList.Count % 10 == 0 ? currentList.Count / 10 : (currentList.Count / 10 + 1);
            // With IsPrilerelTV both arrows stay visible; the click handlers still stop at the
            // first and last page.
            if (M6Main.Instance.IsPrilerelTV)
            {
                RightBtn.gameObject.SetActive(true);
                LeftBtn.gameObject.SetActive(true);
            }else{
                if (currentPage >= maxPage)
                {
                    RightBtn.gameObject.SetActive(false);
                }else
                {
                    RightBtn.gameObject.SetActive(true);
                }
                if (currentPage == 1)
                {
                    LeftBtn.gameObject.SetActive(false);
                }else
                {
                    LeftBtn.gameObject.SetActive(true);
                }
            }
            
            PageText.text = string.Format("{0}/{1}", currentPage, maxPage);
        }

        private void SetMyRank()
        {
            // A myrank of 0 or less is shown as not on the list, in red.
            if (myRank>0)
            {
                MyRankText.text = string.Format("<color=#57F10B>{0}</color>",myRank);
            }else
            {
                MyRankText.text = string.Format("<color=#E41401>{0}</color>", LanguageSystem.Instance.getText("activity", "not on list"));
            }
        }

        public int GetWorshipTime()
        {
            return WorshipList.Count;
        }

        /// <summary>
        /// uid 0 only refreshes the text; any other uid is appended without a duplicate check.
        /// </summary>
        public void SetWorshipTime(long uid=0)
        {
            if (uid!=0)
            {
                WorshipList.Add(uid);
            }
            string color = "#57F10B";
            // The counter turns red once 10 or more uids are recorded, the same limit
            // WorshipRankDetail enforces.
            if (WorshipList.Count>9)
            {
                color = "#E41401";
            }
            LastWorshipTimeText.text = string.Format(LanguageSystem.Instance.getReplaceTxt("activity", "worship time", new object[] { color, WorshipList.Count } ));
        }

        private void SetRankGrid()
        {
            // Existing rows are destroyed before the page is rebuilt.
            DisplayUtils.DestoryAllChildren(RankListGrid.transform);
            // Page 2 covers indices 10–19 and shows ranks 11–20; the loop stops early on a short
            // last page.
            int firstIndex = (currentPage - 1) * 10;
            for (int i = firstIndex; i < firstIndex + 10; i++)
            {
                if (i >= currentList.Count)
                {
                    break;
                }
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Social/Worship/WorshipRankDetail", RankListGrid.transform);
                go.GetComponent<WorshipRankDetail>().Init(currentType, currentList[i], WorshipList.Contains(currentList[i].uid), i + 1, this);
            }
        }

        private void ClickLeftBtn()
        {
            // Already on the first page: nothing changes.
            if (currentPage == 1)
            {
                return;
            }
            currentPage--;
            SetPage();
            SetRankGrid();
        }

        private void ClickRightBtn()
        {
            // Recomputes the page count from the cached list and stops at the last page.
            int maxPage = currentList.Count % 10 == 0 ? currentList.Count / 10 : (currentList.Count / 10 + 1);
            if (currentPage >= maxPage)
            {
                return;
            }
            currentPage++;
            SetPage();
            SetRankGrid();
        }
        private void SetButton(GameObject btn, WorshipType type)
        {
            // Re-selecting the active tab does nothing while the view is enabled; when disabled,
            // the same tab is fetched again, so reopening the view refreshes it.
            if (chooseBtn == btn && this.isActiveAndEnabled)
            {
                return;
            }
            if (chooseBtn != null)
            {
                chooseBtn.transform.Find("Select").gameObject.SetActive(false);
            }
            chooseBtn = btn;
            chooseBtn.transform.Find("Select").gameObject.SetActive(true);
            Init(type);
        }

        protected void OnBind()
        {
            // Each button's listeners are cleared before adding, so repeated ShowFirstPage calls
            // never stack handlers.
            LevelBtn.onClick.RemoveAllListeners();
            LevelBtn.onClick.AddListener(() => SetButton(LevelBtn.gameObject, WorshipType.lv));
            BattleNumBtn.onClick.RemoveAllListeners();
            BattleNumBtn.onClick.AddListener(() => SetButton(BattleNumBtn.gameObject, WorshipType.fight));
            LikewiseBtn.onClick.RemoveAllListeners();
            LikewiseBtn.onClick.AddListener(() => SetButton(LikewiseBtn.gameObject, WorshipType.likewise));
            EternalBtn.onClick.RemoveAllListeners();
            EternalBtn.onClick.AddListener(() => SetButton(EternalBtn.gameObject, WorshipType.eternal));
            MountBtn.onClick.RemoveAllListeners();
            MountBtn.onClick.AddListener(() => SetButton(MountBtn.gameObject, WorshipType.mount));

            GodHoodBtn.onClick.RemoveAllListeners();
            GodHoodBtn.onClick.AddListener(() => SetButton(GodHoodBtn.gameObject, WorshipType.godhead));

            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(ClickLeftBtn);
            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(ClickRightBtn);
        }
    }
}
