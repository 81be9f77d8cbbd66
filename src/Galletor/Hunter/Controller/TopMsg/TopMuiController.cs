using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Controller.TopMsg
{
    /// <summary>
    /// 战力飘窗. Once bound to the player's record, every change of the player's military power
    /// shows the PowerChange tip with the new power and the difference.
    /// </summary>
    public class TopMuiController
    {
        #region 单例模式
        public static TopMuiController Instance { get { return mInstance; } }

        private static readonly TopMuiController mInstance = new TopMuiController();
        #endregion

        /// <summary>
        /// How long the tip stays before it closes itself.
        /// </summary>
        private const float SHOW_TIME = 2f;

        private PowerChange mPowerChange;

        /// <summary>
        /// 绑定. Binding again does not show the tip twice for one change.
        /// </summary>
        public void Bangding()
        {
            UserModel.Instance.userVOChanged -= showPowerMsg;
            UserModel.Instance.userVOChanged += showPowerMsg;
        }

        /// <summary>
        /// Shows the new power against the last one shown; nothing when it did not change. A tip
        /// still open takes the new value.
        /// </summary>
        public void showPowerMsg()
        {
            int power = UserModel.Instance.MilitaryPower;
            if (mPowerChange != null)
            {
                mPowerChange.SetPowerNum(power);
                return;
            }

            PowerChange view = MonoView.Create<PowerChange>().View;
            if (!view.Judege(power))
            {
                view.Dispose();
                return;
            }
            mPowerChange = view;
            view.Show();
            view.Init(power, () => mPowerChange = null);
            M6Main.Instance.DelayExecute(SHOW_TIME, view.close);
        }
    }
}
