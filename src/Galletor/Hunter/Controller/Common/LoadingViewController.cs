using System.Collections.Generic;
using Galletor.Hunter.Controller.Application;
using Galletor.Hunter.Framework;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.Controller.Common
{
    /// <summary>
    /// The loading view over everything while something is awaited. Each waiter shows it under a
    /// key of its own and closes that key; the view goes once no key is left.
    /// </summary>
    public class LoadingViewController : MonoViewController<LoadingView>
    {
        private const string DEFAULT_KEY = "default";

        private static readonly LoadingViewController mInstance = new LoadingViewController();

        private readonly HashSet<string> mKeys = new HashSet<string>();

        public static LoadingViewController Instance
        {
            get { return mInstance; }
        }

        public override void Show()
        {
            Show(DEFAULT_KEY);
        }

        public void Show(string key)
        {
            // The first key takes the input until the last one is closed.
            if (mKeys.Add(key) && mKeys.Count == 1)
            {
                FilterController.Instance.LoadingLock();
            }
            View.CachedTransform.SetAsLastSibling();
            View.Show();
        }

        /// <summary>
        /// A key that is not showing is ignored.
        /// </summary>
        public void close(string key = DEFAULT_KEY)
        {
            if (!mKeys.Remove(key) || mKeys.Count > 0)
            {
                return;
            }
            Hide();
            FilterController.Instance.LoadingLockClear();
        }

        /// <summary>
        /// Drops every key and hides the view; the input lock is cleared by its owner.
        /// </summary>
        public void clear()
        {
            mKeys.Clear();
            Hide();
        }
    }
}
