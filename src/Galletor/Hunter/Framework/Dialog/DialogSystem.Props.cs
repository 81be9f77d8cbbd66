using System;
using UnityEngine;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// The tips of an item, with the buttons of the place it is shown from.
    /// </summary>
    public partial class DialogSystem
    {
        /// <summary>
        /// button picks the button group and onclick gets the button pressed; btnCanUse, extraNum
        /// (a price), icon (its currency) and isSale go to the buttons as the props view reads
        /// them.
        /// </summary>
        public void ShowItemTipsDialog(PackageInfoVO item, Action<GameObject> onclick = null,
            PropsController.PropsButton button = PropsController.PropsButton.NullBtn, bool[] btnCanUse = null,
            int extraNum = 0, string icon = null, bool isSale = true)
        {
            PropsController.Instance.Show();
            PropsController.Instance.View.Init(item);
            PropsController.Instance.View.SetButton(onclick, button, btnCanUse, extraNum, icon, isSale);
        }
    }
}
