using System;
using Galletor.Hunter.View.HUD;
using Galletor.Hunter.View.LvUpView;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// Dialogs opened from the HUD: the gift list and the level-up notices.
    /// </summary>
    public partial class DialogSystem
    {
        /// <summary>
        /// The gifts waiting to be claimed; callback runs when the list is closed.
        /// </summary>
        public void QuickGiftDialog(Action callback = null)
        {
            GiftInfoDialog dialog = ShowNew<GiftInfoDialog>();
            dialog.Init(callback);
        }

        /// <summary>
        /// Level level unlocks the system; callback runs when the notice is dismissed.
        /// </summary>
        public void ShowLVUpDilog(int level, UnlockSystemVO system, Action callback)
        {
            LvUpDialog dialog = ShowNew<LvUpDialog>();
            dialog.Init(level, system, callback);
        }

        /// <summary>
        /// Level level unlocks the skill; callback runs when the notice is dismissed.
        /// </summary>
        public void ShowLVSkillDilog(int level, SkillVO skill, Action callback)
        {
            LvUpDialog dialog = ShowNew<LvUpDialog>();
            dialog.InitSkill(level, skill, callback);
        }
    }
}
