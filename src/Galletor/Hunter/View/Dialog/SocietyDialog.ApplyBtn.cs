using UnityEngine;

namespace Galletor.Hunter.View.Dialog
{
    public partial class SocietyDialog
    {
        /// <summary>
        /// Draws whether joining needs approval; with send the new setting also goes to the
        /// server.
        /// </summary>
        void SetApplyBtn(bool send)
        {
            ApplyOpen.gameObject.SetActive(_isApplyOpen);
            ApplyClose.gameObject.SetActive(!_isApplyOpen);
            ApplyOpenBtnImg.material = _isApplyOpen ? null : Resources.Load<Material>("Materials/Grey Material");
            if (send)
            {
                ClickApplyOpen(_isApplyOpen ? 1 : 0);
            }
        }
    }
}
