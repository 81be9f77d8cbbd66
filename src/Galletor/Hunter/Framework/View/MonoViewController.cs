namespace Galletor.Hunter.Framework
{
    /// <summary>
    /// Owns one view of type T: creates it on first use, binds it, and creates it again after
    /// it has been released.
    /// </summary>
    public class MonoViewController<T> where T : MonoView
    {
        private T mView;

        public T View
        {
            get
            {
                if (!IsViewAlive)
                {
                    mView = CreateView();
                    mView.Disposed += OnViewDisposed;
                    OnBind(mView);
                }
                return mView;
            }
        }

        /// <summary>
        /// True while the view exists and is not being released; reading it creates nothing.
        /// </summary>
        public bool IsViewAlive
        {
            get
            {
                MonoView view = mView;
                return view != null && !view.IsDisposing && !view.IsDisposed;
            }
        }

        public virtual void Show()
        {
            View.Show();
        }

        public void Hide()
        {
            if (IsViewAlive)
                mView.Hide();
        }

        protected virtual T CreateView()
        {
            MonoView.CreateViewRequest<T> request = MonoView.Create<T>();
            request.View.Controller = this;
            return request.View;
        }

        /// <summary>
        /// Called once for each view this controller creates, right after it is created.
        /// </summary>
        protected virtual void OnBind(T view)
        {
        }

        /// <summary>
        /// Called once for each view this controller created, when the view is released.
        /// </summary>
        protected virtual void OnUnbind(T view)
        {
        }

        private void OnViewDisposed(MonoView view)
        {
            view.Disposed -= OnViewDisposed;
            OnUnbind((T)view);
            if (ReferenceEquals(mView, view))
                mView = null;
        }
    }
}
