using UnityEngine;

namespace Galletor.Hunter.Framework.UI
{
    /// <summary>
    /// One full-screen view on the UI root's scene layer.
    /// </summary>
    public class UILayer
    {
        private readonly MonoView mView;

        public UILayer(MonoView view)
        {
            mView = view;
        }

        public MonoView View
        {
            get { return mView; }
        }

        public GameObject GameObject
        {
            get { return mView.CachedGameObject; }
        }

        /// <summary>
        /// Releases the layer's view. removeFromSystem takes the layer off the UI root first;
        /// pass false when it has been removed already.
        /// </summary>
        public void Dispose(bool removeFromSystem)
        {
            if (removeFromSystem)
                Common.UISystem.Instance.RemoveLayer(this);
            mView.Dispose();
        }
    }
}
