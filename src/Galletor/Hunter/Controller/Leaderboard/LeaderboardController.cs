/*
 * Drives the leaderboard scene, with one static instance and a static shared LeaderboardModel.
 * Show sets the HUD, wires the selection bar and lets SBar_SelectedChanged pick the tab: it loads
 * challenge data or a page of the total list from the model, or opens the arena shop, then calls
 * View.Show(_type). OnBind wires the refresh, outbreak purchase, paging and exchange buttons. Init
 * subscribes to model changes and registers ValidateShowTipNotic so the HUD badge is re-evaluated.
 * While a cooldown blocks the badge, an Alarm is scheduled to check again when it ends.
 */
using LitJson;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Leaderboard;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Leaderboard;
using UnityEngine;
using UnityEngine.Events;

namespace Galletor.Hunter.Controller.Leaderboard
{
    public class LeaderboardController : BasicSceneController<LeaderboardView>
    {
        private static readonly LeaderboardModel _model = Singleton<LeaderboardModel>.Instance;
        private static readonly LeaderboardController mInstance = new LeaderboardController();
        /// <summary>
        /// Holds the selected tab. It is cast to and from the bar's SelectedIndex, so the enum
        /// order must match the bar's button order.
        /// </summary>
        private LeaderboardType _type;
        /// <summary>
        /// Zero-based page of the total list. Selecting the tab resets it to 0, and Next and Prev
        /// change it only inside the response callback.
        /// </summary>
        private int _totalListPage;
        /// <summary>
        /// When true, Show opens a tip dialog. The flag is cleared only after the guide update
        /// request returns.
        /// </summary>
        public bool arena_guide = false;

        public LeaderboardController()
        {
        }
        /// <summary>
        /// 斗技场等等打开入口
        /// </summary>
        /// <param name="type"></param>
        public void Show(LeaderboardType type)
        {
            // The type must be stored before Show, because Show copies _type into
            // SBar.SelectedIndex.
            _type = type;
            Show();
        }

        public override void Show()
        {
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
            View.SBar.Init();
            // Removing before adding keeps a single subscription however many times Show runs.
            View.SBar.SelectedChanged -= this.SBar_SelectedChanged;
            View.SBar.SelectedChanged += this.SBar_SelectedChanged;
            View.SBar.SelectedIndex = (int)_type;
            // Called directly so the chosen tab's content loads on every Show.
            SBar_SelectedChanged();

            if (arena_guide)
            {
                DialogSystem.Instance.ShowTipsDialog(LanguageSystem.Instance.getText(nameof(LeaderboardController), "pk"), 220, () =>
                {
                    WWWForm WWWFormgo = new WWWForm();
                    WWWFormgo.AddField("type", "arena_guide");
                    HTTP.JsonAct("?act=User.updateGuide", WWWFormgo, (ret) =>
                    {
                        arena_guide = false;
                    });
                });
            }
        }

        private void SBar_SelectedChanged()
        {
            // Read back from the bar so tab clicks and Show go through the same path.
            _type = (LeaderboardType)View.SBar.SelectedIndex;
            AnalySDKManager.TrackEvent(AnalySdkKey.LeaderboardView.ToString(), AnalySdkValue.LeaderboardView_Selected_.ToString() + _type.ToString());
            switch (_type)
            {
                case LeaderboardType.Challenge:
                    // Challenge data is refetched only when it is missing or marked dirty.
                    // Otherwise the cached ChallengeVO is shown at once.
                    if (_model.ChallengeVO == null || _model.IsChallengeDirty)
                    {
                        _model.RequestChallengeList(ShowViewType);
                    }
                    else
                    {
                        ShowViewType();
                    }
                    break;
                case LeaderboardType.TotalList:
                    // Always requests page 0. The counter is reset inside the callback, after
                    // ShowViewType.
                    _model.RequestTotalList((List) =>
                    {
                        ShowViewType();
                        _totalListPage = 0;
                        View.UpdateTotalView(List, _totalListPage);
                    }, 0);
                    break;
                case LeaderboardType.Exchage:
                    // Exchange hands off to the shop and does not call ShowViewType.
                    ShopController.Instance.InitShop(ShopController.ShopType.Arena);
                    break;
                case LeaderboardType.Reward:
                    ShowViewType();
                    View.UpdataRewardView();
                    break;
            }
        }

        void ShowViewType()
        {
            View.Show(_type);
        }

        protected override void OnBind(LeaderboardView view)
        {
            base.OnBind(view);

            View.Btn_Refresh.onClick.AddListener(() =>
            {
                AnalySDKManager.TrackEvent(AnalySdkKey.LeaderboardView, AnalySdkValue.LeaderboardView_Refresh);
                _model.RequestChallengeList(ShowViewType);
            });

            View.Btn_Outbreak.onClick.AddListener(() =>
            {
                AnalySDKManager.TrackEvent(AnalySdkKey.LeaderboardView, AnalySdkValue.LeaderboardView_OutBreak);
                // Cost is outBreakCash plus 20 per outBreak. For example, 50 and 3 give 50 + 60 =
                // 110 diamonds.
                int outBreakCash = _model.ChallengeVO.outBreakCash;
                outBreakCash += _model.ChallengeVO.outBreak * 20;
                DialogSystem.Instance.ShowAffirmDialog(string.Format(LanguageSystem.Instance.getText(nameof(LeaderboardController), "bfh"), outBreakCash.ToString()), LanguageSystem.Instance.getText(nameof(LeaderboardController), "qlbf"), () =>
                {
                    // Diamonds are checked only after the player confirms. Too few shows a
                    // recharge prompt and sends no request.
                    if (UserModel.Instance.Diamond < outBreakCash)
                    {
                        DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getText(nameof(LeaderboardController), "zsbz"), LanguageSystem.Instance.getText(nameof(LeaderboardController), "qrcz"));
                    }
                    else
                    {
                        AnalySDKManager.TrackEvent(AnalySdkKey.LeaderboardView, AnalySdkValue.LeaderboardView_OutBreakSuccess);
                        // The view is updated whatever the result. A flag of 0 shows the failure
                        // text and any other value shows the success text.
                        LeaderboardModel.Instance.RequestOutbreak((flag) =>
                        {
                            View.UpdateOutbreak();
                            TopMsg.TopMsgController.Instance.showMsg(
                                flag == 0 ? LanguageSystem.Instance.getText(nameof(LeaderboardController), "bfsb") : LanguageSystem.Instance.getText(nameof(LeaderboardController), "bfcg"));
                        });
                    }
                });
            });

            view.Btn_Next.onClick.AddListener(() =>
            {
                // Requests the next page and increments the counter only when the callback runs.
                _model.RequestTotalList((List) =>
                {
                    _totalListPage++;
                    View.UpdateTotalView(List, _totalListPage);
                }, _totalListPage + 1);
            });

            view.Btn_Prev.onClick.AddListener(() =>
            {
                // Mirror of Next: requests the previous page and decrements in the callback.
                _model.RequestTotalList((List) =>
                {
                    _totalListPage--;
                    View.UpdateTotalView(List, _totalListPage);
                }, _totalListPage - 1);
            });

            view.ExchangeBtn.onClick.AddListener(() =>
            {
                ShopController.Instance.InitShop(ShopController.ShopType.Arena);
            });

            view.Btn_OutBreakImg.onClick.AddListener(View.ShowOutBreakTips);
        }

        public static LeaderboardController Instance
        {
            get
            {
                return mInstance;
            }
        }

        /// <summary>
        /// Decides whether the HUD leaderboard badge shows. It returns false below the unlock
        /// level. With no cached ChallengeVO, it reads cdtime and remainBattleTimes from jd, and a
        /// null jd returns false. No battles left returns false, and no cooldown returns true.
        /// Otherwise it schedules an alarm at (NowServer + cdtime) * 1000 ms and returns false;
        /// NowServer 1000 with cdtime 30 gives 1030000.
        /// </summary>
        public bool ValidateShowTipNotic(JsonData jd)
        {
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Leaderboard).unlock_lv)
            {
                return false;
            }
            if (_model.ChallengeVO == null)
            {
                if (jd == null)
                {
                    return false;
                }
                int cdtime = (int)jd["cdtime"];
                int remaintime = (int)jd["remainBattleTimes"];
                if (remaintime <= 0)
                {
                    return false;
                }
                if (cdtime <= 0)
                {
                    return true;
                }
                long endtime = (TimeManager.NowServer + cdtime) * 1000;
                registerAlarm(endtime);
                return false;
            }
            else
            {
                if (_model.ChallengeVO.remainBattleTimes <= 0)
                {
                    return false;
                }
                if (_model.NeedClearCd == false)
                {
                    return true;
                }
                // Cached path: one second past CdEndTime, converted to milliseconds. CdEndTime 500
                // gives 501000.
                long endtime = (_model.ChallengeVO.CdEndTime + 1) * 1000L;
                registerAlarm(endtime);
                return false;
            }
        }

        /// <summary>
        /// Keeps at most one pending alarm by unregistering the previous one. When it fires, it
        /// re-validates with a null jd, which can schedule another alarm.
        /// </summary>
        private void registerAlarm(long time)
        {
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, () =>
            {
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_LeaderBoardBtn.ToString(), ValidateShowTipNotic(null));
            });
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }

        private Alarm _lastAlarm = null;

        public void Init()
        {
            // Each call to Init adds another handler, so it is meant to run once.
            _model.ChallengeDataChanged += delegate ()
            {
                View.UpdateChallengeView(_model.ChallengeVO);
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_LeaderBoardBtn.ToString(), ValidateShowTipNotic(null));
            };
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_LeaderBoardBtn.ToString(), ValidateShowTipNotic);
        }
    }
}
