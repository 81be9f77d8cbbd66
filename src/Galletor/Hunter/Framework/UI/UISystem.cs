using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework.UI;

namespace Galletor.Hunter.Framework.Common
{
    /// <summary>
    /// The UI root: the canvas and its layers, from the bottom up the scene layer, which holds a
    /// UILayer for each full-screen view, the HUD layer and the dialog layer.
    /// </summary>
    public class UISystem : Singleton<UISystem>
    {
        private Transform mRoot;
        private Transform mSceneLayer;
        private Transform mDialogLayer;
        private readonly List<UILayer> mLayers = new List<UILayer>();

        /// <summary>
        /// The canvas, or null before Init.
        /// </summary>
        public Transform Root
        {
            get { return mRoot; }
        }

        public Transform DialogLayer
        {
            get { return mDialogLayer; }
        }

        /// <summary>
        /// Makes canvas the UI root and gives it its layers. The canvas GameObject is expected to
        /// be named "Canvas", as the views look it up by that name.
        /// </summary>
        public void Init(Transform canvas)
        {
            mRoot = canvas;
            mSceneLayer = CreateLayerRoot(LayerTagNames.SceneLayer);
            CreateLayerRoot(LayerTagNames.HUDLayer);
            mDialogLayer = CreateLayerRoot(LayerTagNames.DialogLayer);
        }

        /// <summary>
        /// Puts the view on a new layer at the top of the scene layer.
        /// </summary>
        public UILayer AddLayer(MonoView view)
        {
            Transform transform = view.CachedTransform;
            transform.SetParent(mSceneLayer, false);
            transform.SetAsLastSibling();
            Stretch(transform as RectTransform);

            UILayer layer = new UILayer(view);
            mLayers.Add(layer);
            // A view released some other way than through its layer takes the layer with it.
            view.Disposed += OnLayerViewDisposed;
            return layer;
        }

        /// <summary>
        /// The layer of the view whose GameObject is go, or null.
        /// </summary>
        public UILayer GetLayer(GameObject go)
        {
            for (int i = 0; i < mLayers.Count; i++)
            {
                if (mLayers[i].GameObject == go)
                    return mLayers[i];
            }
            return null;
        }

        public void RemoveLayer(UILayer layer)
        {
            mLayers.Remove(layer);
        }

        /// <summary>
        /// Hides the views of every layer but go's, which is drawn on top.
        /// </summary>
        public void InactiveAllButLayer(GameObject go)
        {
            foreach (UILayer layer in mLayers.ToArray())
            {
                if (layer.GameObject == go)
                    layer.GameObject.transform.SetAsLastSibling();
                else
                    layer.View.Hide();
            }
        }

        /// <summary>
        /// Goes back to the first layer opened: the layers above it are released and its view is
        /// shown again.
        /// </summary>
        public void Home()
        {
            if (mLayers.Count == 0)
                return;

            UILayer home = mLayers[0];
            for (int i = mLayers.Count - 1; i > 0; i--)
                mLayers[i].Dispose(true);
            home.View.Show();
        }

        /// <summary>
        /// Releases every layer, as when leaving the game.
        /// </summary>
        public void Clear()
        {
            for (int i = mLayers.Count - 1; i >= 0; i--)
                mLayers[i].Dispose(true);
        }

        private void OnLayerViewDisposed(MonoView view)
        {
            view.Disposed -= OnLayerViewDisposed;
            UILayer layer = GetLayer(view.CachedGameObject);
            if (layer != null)
                RemoveLayer(layer);
        }

        private Transform CreateLayerRoot(string name)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            RectTransform transform = (RectTransform)go.transform;
            transform.SetParent(mRoot, false);
            transform.localScale = Vector3.one;
            Stretch(transform);
            return transform;
        }

        /// <summary>
        /// Makes the rect cover its parent.
        /// </summary>
        private static void Stretch(RectTransform transform)
        {
            if (transform == null)
                return;
            transform.anchorMin = Vector2.zero;
            transform.anchorMax = Vector2.one;
            transform.anchoredPosition = Vector2.zero;
            transform.sizeDelta = Vector2.zero;
        }
    }
}
