using System;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.View.Martial;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// Dialogs of the martial screen.
    /// </summary>
    public partial class DialogSystem
    {
        /// <summary>
        /// The god stone sacriId with exp experience; callback gets the stone and its experience
        /// after a sacrifice.
        /// </summary>
        public void ShowGodSacrificeDialog(int sacriId, int exp, Action<GodSacrificeVO, int> callback)
        {
            GodSacrificeDialog dialog = ShowNew<GodSacrificeDialog>();
            dialog.Init(sacriId, exp, callback);
        }
    }
}
