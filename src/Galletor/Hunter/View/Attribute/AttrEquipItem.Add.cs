using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.View.Attribute
{
    public partial class AttrEquipItem
    {
        private bool _watchPackage;

        /// <summary>
        /// The plus of an empty slot follows the bag from now on: once the recommended piece
        /// leaves the bag (or a better one comes), the slot is drawn again.
        /// </summary>
        private void RefreshAdd()
        {
            if (_watchPackage)
                return;
            _watchPackage = true;
            PackageModel.Instance.PackageDataChanged += OnPackageDataChanged;
        }

        private void OnPackageDataChanged()
        {
            if (this == null)
            {
                PackageModel.Instance.PackageDataChanged -= OnPackageDataChanged;
                return;
            }
            if (_attrEquipVO == null && gameObject.activeInHierarchy)
                UpdateView();
        }

        private void OnDestroy()
        {
            if (_watchPackage)
                PackageModel.Instance.PackageDataChanged -= OnPackageDataChanged;
        }
    }
}
