using System;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.View.Adventure;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// Dialogs of the abattoir and the guild manor fights.
    /// </summary>
    public partial class DialogSystem
    {
        /// <summary>
        /// The two sides of a fight of the given kind; callback starts it.
        /// </summary>
        public void ShowAbattoirBattleDlg(UnitInfo[] units, AbattoirMatchDialog.MathDlgType type, Action callback)
        {
            AbattoirBattleDlg dialog = ShowNew<AbattoirBattleDlg>();
            dialog.Init(units, type, callback);
        }

        /// <summary>
        /// The ranking, with the player's own entry userInfo.
        /// </summary>
        public void ShowAbattoirRankDlg(AbattoirMemberVO userInfo)
        {
            AbattoirRankDlg dialog = ShowNew<AbattoirRankDlg>();
            dialog.Init(userInfo);
        }
    }
}
