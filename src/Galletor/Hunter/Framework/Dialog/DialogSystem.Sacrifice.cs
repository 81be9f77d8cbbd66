using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// Sacrificing all the pieces of equipment that may go to a god stone at once.
    /// </summary>
    public partial class DialogSystem
    {
        /// <summary>
        /// Asks first; on OK every piece of canChoose not yet chosen is reported to onAdd.
        /// </summary>
        public void ShowSacrificeEquips(List<PackageInfoVO> canChoose, List<PackageInfoVO> chosen,
            Action<PackageInfoVO> onAdd, Action<PackageInfoVO> onRemove)
        {
            ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("GodSacrificeDialog", "sacrifice all"), () =>
            {
                foreach (PackageInfoVO equip in canChoose)
                {
                    if (!chosen.Contains(equip))
                        onAdd(equip);
                }
            });
        }
    }
}
