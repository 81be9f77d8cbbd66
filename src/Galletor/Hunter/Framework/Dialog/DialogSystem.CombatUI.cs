using System;
using LitJson;
using Galletor.Hunter.View.CombatUI;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// Dialogs of the combat screen.
    /// </summary>
    public partial class DialogSystem
    {
        /// <summary>
        /// The countdown before the battle called name; callback starts the battle.
        /// </summary>
        public void CombatJumpDialog(string name, Action callback)
        {
            CombatJumpDialog dialog = ShowNew<CombatJumpDialog>();
            dialog.Init(name, callback);
        }

        public void ShowBattleFailDialog()
        {
            BattleFailDialog dialog = ShowNew<BattleFailDialog>();
            dialog.Init();
        }

        public void ShowBossList()
        {
            BossListDialog dialog = ShowNew<BossListDialog>();
            dialog.Init();
        }

        public void ShowCombatExpDialog()
        {
            CombatExpDialog dialog = ShowNew<CombatExpDialog>();
            dialog.Init();
        }

        /// <summary>
        /// callback runs the quick fight when it is confirmed.
        /// </summary>
        public void ShowQuickFightDlg(Action callback)
        {
            QuickFightDlg dialog = ShowNew<QuickFightDlg>();
            dialog.Init(callback);
        }

        /// <summary>
        /// The team of the server's teamInfo, with expInfo its experience bonus.
        /// </summary>
        public void ShowTeamList(JsonData teamInfo, string expInfo)
        {
            FormTeamDialog dialog = ShowNew<FormTeamDialog>();
            dialog.Init(teamInfo, expInfo);
        }
    }
}
