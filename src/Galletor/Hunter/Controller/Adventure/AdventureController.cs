/*
 * Runs the adventure scene, a tab bar with one tab per entry of AdventureTypes. Each tab is gated
 * by player level against its unlock record. When a tab is selected, the controller tracks an
 * analytics event, asks that mode's model for data and shows the matching sub-view. It also keeps
 * notice flags for each mode: setting one pushes that button's notice and recomputes the HUD
 * adventure button through ShowIconTipsController. Init registers the validators that
 * ShowIconTipsController polls, and Show(type) or Shoeleadtype set the mode before the tab bar is
 * shown.
 */
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Adventure.Question;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Adventure;

namespace Galletor.Hunter.Controller.Adventure
{
    /// <summary>
    /// 冒险Controller
    /// </summary>
	public class AdventureController : BasicSceneController<AdventureView>
	{
	    /// <summary>
	    /// Created eagerly with the class, unlike ActivitySwitch's lazy instance.
	    /// </summary>
	    private static readonly AdventureController mInstance=new AdventureController();

        /// <summary>
        /// Set by Shoeleadtype together with the mode.
        /// </summary>
        private LeaderboardType _lead;


	    public static AdventureController Instance
	    {
            get { return mInstance; }
	    }

        /// <summary>
        /// The currently selected mode, Questions by default (index 0). ShowViewType reads it when
        /// deciding which sub-view to display.
        /// </summary>
        ModuleEnum _type = ModuleEnum.Questions;

        public bool huanjing_guide;

        /// <summary>
        /// Tab index i maps to AdventureTypes[i] in ValidateType, SBar_SelectedChanged and Show, so
        /// reordering changes which mode each tab opens; there are eight entries, indices 0 to 7.
        /// </summary>
        public readonly ModuleEnum[] AdventureTypes = new[]
                                         {
                                             ModuleEnum.Questions,
                                             ModuleEnum.VIPSence,
                                             ModuleEnum.Endless,
                                             ModuleEnum.Tower,
                                             ModuleEnum.SenceCopy,
                                             ModuleEnum.WorldBoss,
                                             ModuleEnum.SingleBoss,
                                             ModuleEnum.Abattoir,
                                         };

        public void Show(ModuleEnum type)
        {
	        _type = type;
            Show();
        }

        public void Shoeleadtype(ModuleEnum type,LeaderboardType lead)
	    {
	        _type = type;
	        _lead = lead;
	        Show();
	    }

	    public override void Show()
	    {
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);
	        // Binding only on first init, with -= before +=, keeps exactly one subscription per
	        // handler even if this block runs again.
	        if (!View.SBar.IsInited)
	        {
                View.SBar.Init();
                View.SBar.SelectedChanged -= SBar_SelectedChanged;
                View.SBar.SelectedChanged += SBar_SelectedChanged;
                View.SBar.ValidateAction -= ValidateType;
                View.SBar.ValidateAction += ValidateType;
	        }
	        // Maps the stored mode to its tab, e.g. Tower gives 3; a mode not in the array gives
	        // -1.
	        View.SBar.SetSelectIndex(System.Array.IndexOf(AdventureTypes, _type));
	    }

        /// <summary>
        /// Called by the tab bar with a candidate index, and returns whether the switch is allowed.
        /// VIPSence has no case, so vo stays null and that tab is always allowed. Example: level 20
        /// against unlock_lv 25 shows the dialog and returns false, while level 25 passes.
        /// </summary>
        private bool ValidateType(int index)
        {
            var level = Singleton<UserModel>.Instance.Level;
            UnlockSystemVO vo = null;
            switch (AdventureTypes[index])
            {
                case ModuleEnum.WorldBoss:
                    vo = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.WorldBoss);
                    break;
                case ModuleEnum.Tower:
                    vo = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Tower);
                    break;
                case ModuleEnum.Endless:
                    vo = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Endless);
                    break;
                case ModuleEnum.SenceCopy:
                    vo = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.SenceCopy);
                    break;
                case ModuleEnum.Questions:
                    vo = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Questions);
                    break;
                case ModuleEnum.Abattoir:
                    vo = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Abattoir);
                    break;
                case ModuleEnum.SingleBoss:
                    vo = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.SingleBoss);
                    break;
            }
            if (vo == null || level >= vo.unlock_lv)
                return true;
            // The localized text gets the system name as argument 0 and the required level as
            // argument 1.
            DialogSystem.Instance.ShowConfirmDialog(string.Format(Singleton<LanguageSystem>.Instance.getText("AdventureController","gnkq"), vo.system, vo.unlock_lv));
            return false;
        }

	    /// <summary>
	    /// Copies the new tab index back into _type first. Data-backed modes then show their
	    /// sub-view only inside the request callback, so the view changes after the data arrives,
	    /// while VIPSence shows at once without a request.
	    /// </summary>
	    void SBar_SelectedChanged()
	    {
            _type = AdventureTypes[View.SBar.SelectedIndex];
	        switch (_type)
	        {
                case ModuleEnum.WorldBoss:
                    AnalySDKManager.TrackEvent(AnalySdkKey.AdventureView, AnalySdkValue.AdventureView_WorldBossShow);
                    Singleton<WorldBossModel>.Instance.RequestMain(ShowViewType);
	                break;
                case ModuleEnum.SingleBoss:
                    AnalySDKManager.TrackEvent(AnalySdkKey.AdventureView, AnalySdkValue.AdventureView_SingleBossShow);
                    Singleton<SingleBossModel>.Instance.RequestMain(ShowViewType);
                    break;
                case ModuleEnum.Tower:
                    AnalySDKManager.TrackEvent(AnalySdkKey.AdventureView, AnalySdkValue.AdventureView_TowerShow);
                    // SetData runs before ShowViewType so the tower sub-view already holds
                    // CurTowerVO when displayed, and the view then refreshes from the server data.
                    Singleton<TowerModel>.Instance.RequestMain(() =>
                    {
                        View.TowerView.SetData(Singleton<TowerModel>.Instance.CurTowerVO);
                        ShowViewType();
                        Instance.View.OnRefreshOfSeverData();
                    });
                    break;
                case ModuleEnum.Endless:
                    AnalySDKManager.TrackEvent(AnalySdkKey.AdventureView, AnalySdkValue.AdventureView_EndlessShow);
                    Singleton<EndlessModel>.Instance.RequestMain(() =>
                    {
                        View.EndlessView.SetData(Singleton<EndlessModel>.Instance._endlessVO,true);
                        View.EndlessView.FirstGetEndlessInfo();
                        ShowViewType();
                        Instance.View.OnRefreshOfSeverData();
                    });
	                break;
                case ModuleEnum.SenceCopy:
                    AnalySDKManager.TrackEvent(AnalySdkKey.AdventureView, AnalySdkValue.AdventureView_SenceCopyShow);
                    // Unlike the other modes, this callback receives the scene list directly
                    // instead of reading it from the model.
                    Singleton<SenceCopyModel>.Instance.RequestMain((senceVOs) =>
                    {
                        View.SenceCopyView.SetData(senceVOs);
                        ShowViewType();
                        Instance.View.OnRefreshOfSeverData();
                    });
	                break;
                case ModuleEnum.Questions:
                    AnalySDKManager.TrackEvent(AnalySdkKey.AdventureView, AnalySdkValue.AdventureView_QuestionsShow);
	                Singleton<QuestionsModel>.Instance.RequestMain(ShowViewType);
	                break;
                case ModuleEnum.Abattoir:
                    AnalySDKManager.TrackEvent(AnalySdkKey.AdventureView, AnalySdkValue.AdventureView_AbattoirShow);
                    Singleton<AbattoirModel>.Instance.RequestMain(()=>
                    {
                        View.AbattoirView.Init();
                        ShowViewType();
                        Instance.View.OnRefreshOfSeverData();
                    });
	                break;
                case ModuleEnum.VIPSence:
                    AnalySDKManager.TrackEvent(AnalySdkKey.AdventureView, AnalySdkValue.AdventureView_VipSenceShow);
	                View.VipSenceView.Show();
                    ShowViewType();
	                break;
	        }
	    }

        /// <summary>
        /// Reads _type when the callback runs, not when the request was sent, so the most recently
        /// selected mode is the one displayed.
        /// </summary>
        private void ShowViewType()
        {
            View.Show(_type);
        }

	    /// <summary>
	    /// True only when the player has reached the WorldBoss unlock level, the boss is in its
	    /// open time and it has not been killed; the argument is ignored.
	    /// </summary>
	    public bool ValidateShowTipNotic(LitJson.JsonData jd)
        {
            if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.WorldBoss).unlock_lv) return false;
            return Singleton<WorldBossModel>.Instance.IsBossOpenTime && !Singleton<WorldBossModel>.Instance.IsKilled;
        }

        /// <summary>
        /// Below the WorldBoss unlock level the HUD button shows no notice even if other flags are
        /// set. Above it, the notice shows if the world-boss check or any of five mode flags is
        /// true.
        /// </summary>
        public bool ValidateHUDAdventure(LitJson.JsonData jd)
        {
            if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.WorldBoss).unlock_lv) return false;
            return ValidateShowTipNotic(null) || tower || unlimitedBoss || senceCopy || vipScene ||singleBoss;
        }

        #region 各个功能点的提示变量
        /// <summary>
        /// Each flag setter returns early on an unchanged value, so notices are sent only on a real
        /// change. Each change updates the mode's own button and then re-evaluates the HUD button.
        /// </summary>
        bool _vipscene;
        public bool vipScene
        {
            get { return _vipscene; }
            set
            {
                if (_vipscene == value) return;
                _vipscene = value;
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Adventure_VipSence.ToString(), _vipscene);
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_AdventureBtn.ToString(), ValidateHUDAdventure(null));
            }
        }

        bool _tower;
        public bool tower
        {
            get { return _tower; }
            set
            {
                if (_tower == value) return;
                _tower = value;
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Adventure_Tower.ToString(), _tower);
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_AdventureBtn.ToString(), ValidateHUDAdventure(null));
            }
        }

        bool _unlimitedBoss;
        public bool unlimitedBoss
        {
            get { return _unlimitedBoss; }
            set
            {
                if (_unlimitedBoss == value) return;
                _unlimitedBoss = value;
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Adventure_UnlimitedBoss.ToString(), _unlimitedBoss);
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_AdventureBtn.ToString(), ValidateHUDAdventure(null));
            }
        }

        bool _singleBoss;
        public bool singleBoss
        {
            get { return _singleBoss; }
            set
            {
                if (_singleBoss == value) return;
                _singleBoss = value;
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Adventure_SingleBoss.ToString(), _singleBoss);
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_AdventureBtn.ToString(), ValidateHUDAdventure(null));
            }
        }

        bool _senceCopy;
        public bool senceCopy
        {
            get { return _senceCopy; }
            set
            {
                // Below the SenceCopy unlock level, the flag is forced to false and the setter
                // returns before sending any notice, whatever value was assigned.
                if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.SenceCopy).unlock_lv)
                {
                    _senceCopy = false;
                    return;
                }
                if (_senceCopy == value) return;
                _senceCopy = value;
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Adventure_SenceCopy.ToString(), _senceCopy);
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_AdventureBtn.ToString(), ValidateHUDAdventure(null));
            }
        }
        #endregion

        /// <summary>
        /// Must run before ShowIconTipsController polls these buttons. The HUD and world-boss
        /// buttons get computed checks, and the remaining four buttons simply report their current
        /// flag.
        /// </summary>
        public void Init()
        {
            #region 添加各个功能菜单的提示
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_AdventureBtn.ToString(), ValidateHUDAdventure);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Adventure_Top_WorldBossBtn.ToString(), ValidateShowTipNotic);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Adventure_VipSence.ToString(), date => vipScene);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Adventure_SenceCopy.ToString(), date => senceCopy);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Adventure_Tower.ToString(), date => tower);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Adventure_UnlimitedBoss.ToString(), date => unlimitedBoss);
            #endregion
        }

	}
}
