/*
 * Drives a leaderboard screen with four tab panels, where Show activates only the panel whose
 * index equals the LeaderboardType value. Server results come in through UpdateChallengeView,
 * UpdateTotalView and UpdataRewardView. Each of these builds a fixed pool of row objects under its
 * grid the first time it runs, then shows, hides and fills those rows on later calls. The
 * challenge data stored in _vo is shared state: UpdateOutbreak, LeaderChallenge, ShowOutBreakTips
 * and the per-frame cooldown text all read it, so UpdateChallengeView must run before them. Only
 * Update checks _vo for null. LeaderTabItem recolours a tab caption on selection, and RewardItem
 * fills one reward row from the static pvp data.
 */
namespace Galletor.Hunter.View.Leaderboard
{
    using Controller.CombatUI;
    using Controller.Leaderboard;
    using Framework;
    using Framework.Common;
    using Framework.Dialog;
    using Framework.GameTime;
    using Framework.Language;
    using Framework.Util;
    using Manager;
    using Model.Leaderboard;
    using Model.User;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using Util;

    [RequirePrefab("GUI/Leaderboard/LeaderboardView")]
    public class LeaderboardView : SceneBase
    {
        public Common.ImgStrView Isv_Power;
        public Text Txt_Rank;
        public Text Txt_Time;
        public Text Txt_CD;
        public Text Txt_Outbreak;
        public Button Btn_Outbreak;
        public Button Btn_Refresh;
        public SelectBar SBar;
        public Transform Tf_ItemList;
        public GameObject Prefab_ChallengeItem;
        public GameObject Prefab_RewardItem;
        public GameObject[] GO_Children;
        public Button Btn_OutBreakImg;
        public Text RewardText;
        public Button ExchangeBtn;

        GameObject[] _ChallengeItems;
        LeaderChallengeVO _vo;
        LeaderboardType _type;

        protected override void Awake()
        {
            // Awake sets only static visuals: the total-power sprite, and the button captions
            // looked up in the "button" text group.
            string path = ResourceManager.GetPath(false, true, "Leaderboard/zi-zongzhanli");
            CachedTransform.Find("Top/Power/Image").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);
            CachedTransform.Find("Center/SelectBar/TotalListBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-zongbang-bai");
            CachedTransform.Find("Center/SelectBar/ChallengeBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-tiaozhan-bai");
            CachedTransform.Find("Center/Content/Challenge/Btns/RefreshBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-huanyipi");
            CachedTransform.Find("Center/SelectBar/RewardBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-paimingjiangli-bai");
            CachedTransform.Find("Center/ExchangeBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "tianbangshangdian");
            CachedTransform.Find("Center/Content/Challenge/Btns/OutburstBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-baofa");
        }

        public void Show(LeaderboardType type)
        {
            _type = type;
            int index = (int)type;
            // Assumes GO_Children holds at least four panels in enum order; for example, a type
            // whose value is 2 leaves only GO_Children[2] active.
            for (int i = 0; i < 4; i++)
            {
                GO_Children[i].SetActive(index == i);
            }
            // The event is raised after the matching panel is active, and it passes this view as
            // the argument.
            EventManager.Instance.TriggerEvent(EventKey.OnDialogShowByServerData, this);
        }


        //根据返回数据刷新挑战界面
        public void UpdateChallengeView(LeaderChallengeVO vo)
        {
            // _vo must be assigned before UpdateOutbreak runs, because that method reads
            // _vo.outBreak.
            _vo = vo;
            Isv_Power.SetValue(vo.totalForce.ToString(), Common.ImgStrView.PivotType.Left);
            // The localized "dqpm" template takes the rank as {0} and the score as {1}.
            Txt_Rank.text = string.Format(Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "dqpm"), vo.rank, vo.score);
            // The "cytzcs" template takes the remaining battle count as {0} and the maximum as
            // {1}.
            Txt_Time.text = string.Format(Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "cytzcs"), vo.remainBattleTimes, vo.maxBattleTimes);
            UpdateOutbreak();
            if (_ChallengeItems == null)
            {
                // The cell height is the parent rect height minus 24, split into five rows, so
                // five rows fill the view; for example, a parent 524 high gives cells of 610 by
                // 100.
                Tf_ItemList.GetComponent<GridLayoutGroup>().cellSize = new Vector2(610, (float)(Tf_ItemList.parent.GetComponent<RectTransform>().rect.height - 24) / 5);
                // The pool of five rows is built only once, and later calls reuse it.
                _ChallengeItems = new GameObject[5];
                for (int i = 0; i < 5; i++)
                {
                    GameObject item = Instantiate(Prefab_ChallengeItem);
                    _ChallengeItems[i] = item;
                    DisplayUtils.SetParentTo(item.transform, Tf_ItemList);
                }
            }
            // Entries beyond the fifth are ignored, and rows with no matching entry are hidden;
            // for example, three opponents show rows 0 to 2 and hide rows 3 and 4.
            for (int i = 0; i < 5; i++)
            {
                if (i < vo.list.Length)
                {
                    _ChallengeItems[i].SetActive(true);
                    _ChallengeItems[i].GetComponent<ChallengeItem>().SetData(_type, vo.list[i]);
                }
                else
                {
                    _ChallengeItems[i].SetActive(false);
                }
            }
        }


        //刷新爆发
        public void UpdateOutbreak()
        {
            // Shows the outbreak multiplier as text; for example, an outBreak of 3 shows "X3".
            Txt_Outbreak.text = string.Format("X{0}", _vo.outBreak);
        }

        public Transform Tf_TotalList;
        public Transform Tf_RewardList;
        public Button Btn_Prev;
        public Button Btn_Next;
        public Text PageText;

        GameObject[] _totalItems;
        GameObject[] _rewardsItems;

        //发起挑战
        public void LeaderChallenge(string rank)
        {
            // Returns silently, sending no request and tracking no event, when the combat
            // controller disallows special combat.
            if (!CombatUIController.Instance.CanCombatSpecial)
            {
                return;
            }
            AnalySDKManager.TrackEvent(AnalySdkKey.LeaderboardView, AnalySdkValue.LeaderboardView_LeaderChallenge);

            // When a cooldown must be cleared, a confirmation showing clearCdCash comes first. On
            // confirm, too few diamonds opens a second notice; otherwise the cooldown is bought,
            // and the battle is requested only in that purchase's callback.
            if (Singleton<LeaderboardModel>.Instance.NeedClearCd)
            {
                DialogSystem.Instance.ShowAffirmDialog(string.Format(Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "qc"), _vo.clearCdCash.ToString()), Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "ts"), () =>
                {
                    if (Singleton<UserModel>.Instance.Diamond < _vo.clearCdCash)
                    {
                        DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "zsbz"), Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "cz"));
                    }
                    else
                    {
                        Singleton<LeaderboardModel>.Instance.RequestArenaBuycd(() =>
                        {
                            Singleton<LeaderboardModel>.Instance.RequestBattle(rank);
                        });
                    }

                });
            }
            else
            {
                // With no cooldown to clear, the battle request goes out at once.
                Singleton<LeaderboardModel>.Instance.RequestBattle(rank);
            }
        }

        //点击爆发图片
        public void ShowOutBreakTips()
        {
            // The first placeholder is 100 + outBreak × 10; for example, an outBreak of 3 gives
            // 130. Three more texts are then appended, and the last one is given the raw outBreak
            // count.
            string str = string.Format(Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "qlbf"), 100 + _vo.outBreak * 10);
            str += Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "sm");
            str += Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "xhzs");
            str += string.Format(Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "bfcs"), _vo.outBreak);
            DialogSystem.Instance.ShowTipsDialog(str);
        }


        /// <summary>
        /// Each frame this rewrites the cooldown label, but only while the Challenge tab is shown
        /// and challenge data exists.
        /// </summary>
        void Update()
        {
            if (_type == LeaderboardType.Challenge && _vo != null)
            {
                // "00:00" stays in place when CdEndTime is 0, when the end time has passed (CD is
                // negative), or when the formatted string is empty.
                string second = "00:00";
                // The remaining time is the end time minus the server clock; for example, a
                // CdEndTime of 1000 and a NowServer of 940 give 60, which goes to FormatSeconds.
                int CD = _vo.CdEndTime - TimeManager.NowServer;
                if (_vo.CdEndTime != 0)
                {
                    if (CD >= 0)
                    {

                        string cd = TimeUtil.FormatSeconds(CD);
                        if (cd.Length > 0)
                        {
                            // A running cooldown is wrapped in a red rich-text colour tag.
                            second = string.Format("<color=red>{0}</color>", cd);
                        }
                    }
                }
                Txt_CD.text = string.Format(Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "lqsj"), second);
            }
        }


        //刷新总榜
        public void UpdateTotalView(List<LeaderChallengeEnemyVO> list, int currentPage)
        {
            // currentPage counts from zero but is shown counting from one, so page 0 displays "1".
            PageText.text = (currentPage + 1).ToString();
            if (_totalItems == null)
            {
                // This uses the same five-row cell height as the challenge list, but with a pool
                // of ten rows, so the rows span twice the view height.
                Tf_TotalList.GetComponent<GridLayoutGroup>().cellSize = new Vector2(610, (float)(Tf_TotalList.parent.GetComponent<RectTransform>().rect.height - 24) / 5);
                _totalItems = new GameObject[10];
                for (int i = 0; i < 10; i++)
                {
                    GameObject item = Instantiate(Prefab_ChallengeItem);
                    _totalItems[i] = item;
                    DisplayUtils.SetParentTo(item.transform, Tf_TotalList);
                }

            }
            // Entries beyond ten are ignored, and leftover rows are hidden. The rows reuse the
            // ChallengeItem prefab and receive the current _type.
            for (int i = 0; i < 10; i++)
            {
                if (i < list.Count)
                {
                    _totalItems[i].SetActive(true);
                    _totalItems[i].GetComponent<ChallengeItem>().SetData(_type, list[i]);
                }
                else
                {
                    _totalItems[i].SetActive(false);
                }
            }
        }
        public Text rankRewardTime;
        /// <summary>
        /// Creates thirteen reward rows once, then on every call re-activates all of them and
        /// refills them for ranks 1 to 13.
        /// </summary>
        public void UpdataRewardView()
        {
            if (_rewardsItems == null)
            {
                Tf_RewardList.GetComponent<GridLayoutGroup>().cellSize = new Vector2(610, (float)(Tf_RewardList.parent.GetComponent<RectTransform>().rect.height - 24) / 5);
                _rewardsItems = new GameObject[13];
                for (int i = 0; i < 13; i++)
                {
                    GameObject item = Instantiate(Prefab_RewardItem);
                    _rewardsItems[i] = item;
                    DisplayUtils.SetParentTo(item.transform, Tf_RewardList);
                }
            }
            RewardText.text = Singleton<LanguageSystem>.Instance.getText("LeaderboardView", "awardstime");
            for (int i = 0; i < 13; i++)
             {
                _rewardsItems[i].SetActive(true);
                // RewardItem receives a one-based index, so the rows ask GetPvp for 1 through 13.
                _rewardsItems[i].GetComponent<RewardItem>().SetData(i+1);
            }
        }
    }

    /// <summary>
    /// Caches the child "Image" caption in Awake, so SetSelected works only after Awake has run;
    /// SetSelected paints the caption yellow when selected and white otherwise.
    /// </summary>
    public class LeaderTabItem : SelectItem
    {
        private MyText _image;
        private void Awake()
        {
            _image = transform.Find("Image").GetComponent<MyText>();
        }

        public override void SetSelected(bool flag)
        {
            _image.color = flag ? Color.yellow : Color.white;
        }
    }

    /// <summary>
    /// Shows one rank bracket and its rewards, all wrapped in orange rich-text tags.
    /// </summary>
    public class RewardItem : MonoBehaviour
    {
        public Text ranking;
        public Text diamond;
        public Text gold;
        public Text exp;
        private void Start()
        {
            
        }

        void Update()
        {

        }
        public void SetData(int i)
        {
            // The ranking field is split on ';' into a start rank and an end rank, and at least
            // two parts are needed; for example, "4;10" shows "第4~10名" and "1;1" shows "第1名".
            string[] rList = StaticHttpData.Instance.GetPvp(i).ranking.Split(';');

            if (rList[0] == rList[1])
            {
                ranking.text ="<color=#ff7700>第"+rList[0]+"名</color>";
            }
            else
            {
                ranking.text = "<color=#ff7700>第" + rList[0] + "~"+rList[1]+"名</color>";
            }
           
            // The label named diamond shows diamonds, gold shows prestige, and exp shows the gold
            // value. Each line looks up GetPvp(i) again.
            diamond.text = "<color=#ff7700>" + StaticHttpData.Instance.GetPvp(i).diamonds.ToString() + "</color> " ;
            gold.text = "<color=#ff7700>"+ StaticHttpData.Instance.GetPvp(i).prestige.ToString() +"</color> " ;
            exp.text = "<color=#ff7700>" +StaticHttpData.Instance.GetPvp(i).gold.ToString() + "</color> " ;
        }
    }



}
