using System;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Forge;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// Dialogs of the forge screens.
    /// </summary>
    public partial class DialogSystem
    {
        /// <summary>
        /// The gems to pick from, current being the one set now, if any; callback gets the pick.
        /// </summary>
        public void ShowGemListDialog(ItemVO current, bool hasSkillGem, Action<PackageInfoVO> callback)
        {
            GemListView dialog = ShowNew<GemListView>();
            dialog.Init(current, hasSkillGem, callback);
        }
    }
}
