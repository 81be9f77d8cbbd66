/*
 * Base for full-screen views that are managed as UI layers. Enabling and disabling the view
 * broadcast show and close events with the view as argument. OnShow waits until the next frame,
 * then hides the other layers and, by default, the combat UI. Close removes and disposes the
 * view's layer while input is locked, and OnDispose raises Closed before the base teardown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.UI;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View
{
    public class SceneBase : MonoView
    {
        #region Static

		/// <summary>
		/// When true, OnShow also hides the combat UI; a view that must keep it visible sets this
		/// to false.
		/// </summary>
		public bool isHideCombat = true;
        #endregion

        #region Field

        private bool mDisposeImmediateOnClose = true;

        #endregion

        #region Event

        public event EventHandler Closed;

        #endregion

        #region Property
        protected bool DisposeImmediateOnClose
        {
            get
            {
                return mDisposeImmediateOnClose;
            }
            set
            {
                mDisposeImmediateOnClose = value;
            }
        }
        #endregion

        public virtual void Close()
        {
            // Input stays locked from here until 0.3 seconds after the layer is disposed. The
            // coroutine runs on M6Main, not on this view, because it disposes this view's own
            // layer.
            M6Main.Instance.LockInput();
            M6Main.Instance.StartCoroutine(close());
        }

        public void Home()
        {
            UISystem.Instance.Home();
        }
        

        #region MonoBehaviour method
        protected override void OnEnable()
        { 
            base.OnEnable();
            EventManager.Instance.TriggerEvent(EventKey.OnViewShowEvent, this);
        }

        /// <summary>
        /// Lets listeners react to a view whose server data was just refreshed, as BuyGoldView
        /// triggers after each gold info request.
        /// </summary>
        public override void OnRefreshOfSeverData()
        {
            EventManager.Instance.TriggerEvent(EventKey.OnViewShowByServerData, this);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventManager.Instance.TriggerEvent(EventKey.OnViewCloseEvent, this);
        }

        /// <summary>
        /// get component
        /// </summary>
        protected T GetComponentInChild<T>(string path) where T : UnityEngine.Component
        {
            // The path is relative to this view's transform. A missing child or component logs a
            // warning and returns null instead of throwing.
            Transform child = CachedTransform.Find(path);
            if (child == null)
            {
                UnityEngine.Debug.LogWarning("Can't find child " + path);
                return null;
            }

            T t = child.GetComponent<T>();
            if (t == null)
            {
                UnityEngine.Debug.LogWarning("Can't find component " + typeof (T).Name + " in child " + path);
                return null;
            }

            return t;
        }

        #endregion

        /// <summary>
        /// 彻底释放
        /// </summary>
        protected override void OnDispose()
        {
            // Subscribers are notified before base.OnDispose runs.
            if (Closed != null)
                Closed(this, EventArgs.Empty);

            base.OnDispose();
        }

        protected override void OnShow()
        {
            // This runs one frame later; if the view was disposed in between, nothing is hidden.
            M6Main.Instance.ExecuteAtNextFrame(() =>
            {
				if (IsDisposed || IsDisposing) return;

                UISystem.Instance.InactiveAllButLayer(gameObject);

				if(isHideCombat)
				{
					Galletor.Hunter.Controller.CombatUI.CombatUIController.Instance.hideCombat();
				}
            });
        }

        protected override void OnHide()
        {
			base.OnHide ();
        }
         
		protected override void OnStart(){
			base.OnStart ();
		}

        private IEnumerator close()
        {   
            UILayer layer = UISystem.Instance.GetLayer(CachedGameObject);
            UISystem.Instance.RemoveLayer(layer);
            layer.Dispose(false);
            
            yield return new WaitForSeconds(0.3f);

            M6Main.Instance.UnlockInput();
        }
    }
}
