using System;
using System.Collections.Generic;
using Galletor.Hunter.Controller.WeaponList;
using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// Lists of equipment to pick one from.
    /// </summary>
    public partial class DialogSystem
    {
        /// <summary>
        /// The equipment that fits one slot; onChoose gets the pick.
        /// </summary>
        public void ShowAttrWeaponList(PackageInfoVO[] items, Action<PackageInfoVO> onChoose)
        {
            WeaponListView dialog = ShowNew<WeaponListView>();
            dialog.InitWeaponList(items, onChoose);
        }

        /// <summary>
        /// Equipment in the bag, listed as given; onChoose gets the pick.
        /// </summary>
        public void ShowBagWeaponList(List<PackageInfoVO> items, Action<PackageInfoVO> onChoose)
        {
            WeaponListView dialog = ShowNew<WeaponListView>();
            dialog.InitEquipInBagList(items, onChoose);
        }
    }
}
