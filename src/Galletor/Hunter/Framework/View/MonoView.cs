using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Framework
{
    /// <summary>
    /// Base of every view. A view is made from the prefab its RequirePrefab attribute names,
    /// shown and hidden through Show and Hide, and released once through Dispose.
    /// </summary>
    public class MonoView : MonoBehaviour
    {
        /// <summary>
        /// What Create hands back; the view is ready as soon as Create returns.
        /// </summary>
        public class CreateViewRequest<T> where T : MonoView
        {
            private readonly T mView;

            public CreateViewRequest(T view)
            {
                mView = view;
            }

            public T View
            {
                get { return mView; }
            }
        }

        #region Field

        private const float ShowEffectTime = 0.2f;
        private const float RemoveEffectTime = 0.3f;

        /// <summary>
        /// The control that takes the remote's focus first when the view opens.
        /// </summary>
        public Selectable mDefaultSelectable;

        private Transform mCachedTransform;
        private GameObject mCachedGameObject;
        private bool mIsStarted;
        private bool mIsVisible;
        private bool mIsDisposing;
        private bool mIsDisposed;

        #endregion

        #region Event

        /// <summary>
        /// Raised once when the view is released, by Dispose or by its GameObject being
        /// destroyed, before the GameObject goes.
        /// </summary>
        public event Action<MonoView> Disposed;

        #endregion

        #region Property

        public Transform CachedTransform
        {
            get
            {
                // Views that override Awake without calling the base still get their transform.
                if (mCachedTransform == null)
                    mCachedTransform = transform;
                return mCachedTransform;
            }
        }

        public GameObject CachedGameObject
        {
            get
            {
                if (mCachedGameObject == null)
                    mCachedGameObject = gameObject;
                return mCachedGameObject;
            }
        }

        /// <summary>
        /// The controller that made this view, if any.
        /// </summary>
        public object Controller { get; set; }

        /// <summary>
        /// True between Show and Hide, and never once the view is released.
        /// </summary>
        public bool IsVisible
        {
            get { return mIsVisible && !mIsDisposing && !mIsDisposed; }
        }

        public bool IsDisposing
        {
            get { return mIsDisposing; }
        }

        public bool IsDisposed
        {
            get { return mIsDisposed; }
        }

        #endregion

        /// <summary>
        /// Instantiates the prefab named by T's RequirePrefab attribute under the UI root and
        /// returns its T component, added when the prefab has none.
        /// </summary>
        public static CreateViewRequest<T> Create<T>() where T : MonoView
        {
            RequirePrefabAttribute require =
                (RequirePrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(RequirePrefabAttribute), true);
            if (require == null)
                throw new InvalidOperationException(typeof(T).Name + " has no RequirePrefab attribute");

            GameObject prefab = ResourcesUtil.Load(require.Path) as GameObject;
            if (prefab == null)
                throw new InvalidOperationException("Can't load prefab " + require.Path + " for " + typeof(T).Name);

            GameObject go = (GameObject)Instantiate(prefab, Common.UISystem.Instance.Root, false);
            go.name = prefab.name;
            T view = go.GetComponent<T>();
            if (view == null)
                view = go.AddComponent<T>();
            return new CreateViewRequest<T>(view);
        }

        /// <summary>
        /// Activates the view. OnStart runs before the first OnShow, and OnShow runs once per
        /// change from hidden to shown.
        /// </summary>
        public virtual void Show()
        {
            if (mIsDisposing || mIsDisposed)
                return;

            if (!mIsStarted)
            {
                mIsStarted = true;
                OnStart();
            }

            CachedGameObject.SetActive(true);
            if (mIsVisible)
                return;
            mIsVisible = true;
            OnShow();
        }

        public void Hide()
        {
            if (!mIsVisible || mIsDisposing || mIsDisposed)
                return;
            mIsVisible = false;
            CachedGameObject.SetActive(false);
            OnHide();
        }

        /// <summary>
        /// Releases the view and destroys its GameObject. Later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (mIsDisposing || mIsDisposed)
                return;
            Release();
            Destroy(CachedGameObject);
        }

        /// <summary>
        /// Shrinks the given parts of the view away together, then runs callback.
        /// </summary>
        public void ShowRemoveEffect(GameObject[] objects, Action callback)
        {
            int remaining = objects.Length;
            if (remaining == 0)
            {
                if (callback != null)
                    callback();
                return;
            }

            foreach (GameObject go in objects)
            {
                go.transform.DOScale(0f, RemoveEffectTime).SetEase(Ease.InOutSine).OnComplete(() =>
                {
                    remaining--;
                    if (remaining == 0 && callback != null)
                        callback();
                });
            }
        }

        /// <summary>
        /// Called by the owner when data from the server has been put into the view.
        /// </summary>
        public virtual void OnRefreshOfSeverData()
        {
        }

        #region MonoBehaviour method

        protected virtual void Awake()
        {
            mCachedTransform = transform;
            mCachedGameObject = gameObject;
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
            // Destroyed from outside, e.g. with its parent: released as Dispose would.
            if (!mIsDisposing && !mIsDisposed)
                Release();
        }

        #endregion

        #region Hook

        protected virtual void OnStart()
        {
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }

        protected virtual void OnDispose()
        {
        }

        /// <summary>
        /// Pops the view from a smaller scale to full size, then sends OnDialogShowComplete to
        /// its GameObject.
        /// </summary>
        protected virtual void ShowEffect()
        {
            CachedTransform.localScale = Vector3.one * 0.8f;
            CachedTransform.DOScale(1f, ShowEffectTime).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                if (!mIsDisposing && !mIsDisposed)
                    CachedGameObject.SendMessage("OnDialogShowComplete", SendMessageOptions.DontRequireReceiver);
            });
        }

        #endregion

        private void Release()
        {
            mIsDisposing = true;
            mIsVisible = false;
            OnDispose();
            if (Disposed != null)
                Disposed(this);
            mIsDisposed = true;
            mIsDisposing = false;
        }
    }
}
