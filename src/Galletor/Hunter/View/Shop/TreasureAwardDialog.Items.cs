using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.View.Shop
{
    public partial class TreasureAwardDialog
    {
        /// <summary>
        /// Shows the next queued item; the close button appears with the last one.
        /// </summary>
        void AddItemIcon()
        {
            // The dialog may have been closed while the delay ran.
            if (IsDisposed || IsDisposing)
            {
                return;
            }
            if (_getItemList.Count > 0)
            {
                PackageInfoVO item = _getItemList.Dequeue();
                CreateItem(item);
            }
            if (_getItemList.Count > 0)
            {
                ShowItemDelayed();
            }
            else
            {
                AwardBtn.gameObject.SetActive(true);
            }
        }

        void CloseDialog()
        {
            _getItemList.Clear();
            CloseSelf();
        }
    }
}
