using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.View.Activity;

namespace Galletor.Hunter.Controller.Activity
{
    /// <summary>
    /// The activity screen, and what its panels leave for others: the re-sign state of the month
    /// login and whether the day's login rewards were taken.
    /// </summary>
    public class ActivityController : BasicSceneController<ActivityView>
    {
        /// <summary>
        /// The status of a login reward once taken.
        /// </summary>
        private const int STATUS_RECEIVED = 2;

        private static readonly ActivityController mInstance = new ActivityController();

        public int leftResignNum;
        public int resignNum;
        /// <summary>
        /// Diamonds of one re-sign; each re-sign of the month costs one more time as much.
        /// </summary>
        public int resignDiamond;

        public int login_week_status;
        public int login_month_status;

        public static ActivityController Instance
        {
            get { return mInstance; }
        }

        public override void Show()
        {
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
            View.ShowTabs();
        }

        protected override void OnBind(ActivityView view)
        {
            base.OnBind(view);
            view.Btn_Close.onClick.AddListener(Close);
        }

        /// <summary>
        /// The HUD's activity button carries its tip while a login reward of the day is not taken.
        /// </summary>
        public void Refreshicon()
        {
            bool rewardLeft = login_week_status != STATUS_RECEIVED || login_month_status != STATUS_RECEIVED;
            HUDController.Instance.View.Btn_Activity.transform.Find("Tips").gameObject.SetActive(rewardLeft);
        }
    }
}
