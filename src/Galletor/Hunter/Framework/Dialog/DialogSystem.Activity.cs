using System;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// Activity, task, notice and setting dialogs.
    /// </summary>
    public partial class DialogSystem
    {
        /// <summary>
        /// A login day's award; callback runs when it is confirmed.
        /// </summary>
        public void ShowLoginAddDialog(LoginAwardVO loginInfo, Action callback)
        {
            LoginAddDialog dialog = ShowNew<LoginAddDialog>();
            dialog.Init(loginInfo, callback);
        }

        /// <summary>
        /// The main task id with its progress num; status 1 is in progress, 2 ready to claim.
        /// </summary>
        public void ShowMainTaskDialog(int taskId, int num, int status)
        {
            MainTask dialog = ShowNew<MainTask>();
            dialog.Init(taskId, num, status, null);
        }

        public void ShowRankActiviDlg()
        {
            RankActiveDialog dialog = ShowNew<RankActiveDialog>();
            dialog.Init();
        }

        public void ShowNoticeDialog()
        {
            NoticeViewDialog dialog = ShowNew<NoticeViewDialog>();
            dialog.Init();
        }

        public void ShowSettingDialog()
        {
            GameSettingDialog dialog = ShowNew<GameSettingDialog>();
            dialog.Init();
        }
    }
}
