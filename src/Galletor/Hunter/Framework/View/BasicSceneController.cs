using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.View;

namespace Galletor.Hunter
{
    /// <summary>
    /// Controller of a full-screen view. Its view gets a layer of its own on the UI root when it
    /// is created, shows on Show, and Close takes the view and its layer away.
    /// </summary>
    public class BasicSceneController<T> : MonoViewController<T>
        where T : SceneBase
    {
        protected override T CreateView()
        {
            T view = base.CreateView();
            UISystem.Instance.AddLayer(view);
            // Out of sight until Show, however early the view is asked for.
            view.CachedGameObject.SetActive(false);
            return view;
        }

        public virtual void Close()
        {
            if (IsViewAlive)
                View.Close();
        }
    }
}
