/*
 * Provides the shared behaviour for dialog views and a generic controller that creates and shows
 * them. On start, a dialog builds a translucent black mask behind its own content. If enabled, a
 * pointer click on that mask closes the dialog. While the dialog is enabled, it broadcasts show
 * and close events and listens for the cancel-quit event, which also closes it. Closing invokes
 * the close callback and clears its listeners, then asks DialogSystem to close the dialog and
 * finally disposes it. The controller creates the view through MonoView.Create, links the view
 * back to itself, and hands the view to DialogSystem on Show.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Galletor.Hunter.Framework.Dialog
{
    public partial class DialogBase : MonoView
    {

        /// <summary>
        /// Read only in OnStart, so changing it after the mask is built has no effect.
        /// </summary>
        public bool isClickMaskClose = false;

        /// <summary>
        /// Set true by OnDialogShowComplete just before the show-complete event is broadcast.
        /// </summary>
        public bool hasShowComplete = false;

        /// <summary>
        /// Created in OnStart; OnShow and SetBackMaskAlpha dereference it, so they need OnStart to
        /// have run first.
        /// </summary>
        private Image BackMask;

        public GiftPackageVODetail mGiftPackageVODetail = null;

        public UnityEvent mCloseCallBack = null;

        public RectTransform mDefaultTVSelect = null;


        public virtual void close()
        {
            if(mCloseCallBack!=null)
            {
                mCloseCallBack.Invoke();
                // Clearing after invoking stops a later close from running the same listeners
                // again.
                mCloseCallBack.RemoveAllListeners();
            }
            // DialogSystem is told about the close before the view is disposed.
            DialogSystem.Instance.Close(this);
            this.Dispose();
        }

        public virtual void InitGiftPackage(GiftPackageVODetail giftPackageVODetail)
        {
        }

        public virtual void OnBtnClick()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.GiftPackage, AnalySdkValue.GiftPackage_ButtonClick);
            if (mGiftPackageVODetail != null)
            {
                // The id is appended to the value's string form, so for id 7 the event value is
                // the ButtonClickByID name followed by "7".
                AnalySDKManager.TrackEvent(AnalySdkKey.GiftPackage.ToString(), AnalySdkValue.GiftPackage_ButtonClickByID.ToString() + mGiftPackageVODetail.id.ToString());
            }
        }


        /// <summary>
        /// Sends the same events as OnBtnClick; because it is separately virtual, subclasses can
        /// override either one alone.
        /// </summary>
        public virtual void OnBtnClick2()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.GiftPackage, AnalySdkValue.GiftPackage_ButtonClick);
            if (mGiftPackageVODetail != null)
            {
                AnalySDKManager.TrackEvent(AnalySdkKey.GiftPackage.ToString(), AnalySdkValue.GiftPackage_ButtonClickByID.ToString() + mGiftPackageVODetail.id.ToString());
            }
        }

        protected override void Awake()
        {
            base.Awake();
        }


        /// <summary>
        /// The event arguments are ignored; any cancel-quit event closes the dialog.
        /// </summary>
        private void OnEscButtonClick(object[] mess)
        {
            close();
        }

        public virtual void OnMaskClick(BaseEventData arg0)
        {
            close();
        }

        protected override void OnShow()
        {
            base.OnShow();
            ShowEffect();
            // Each show resets the mask to 0.3 alpha, which overrides any value set earlier
            // through SetBackMaskAlpha.
            BackMask.color = new Color(0f, 0f, 0f, 0.3f);
        }

        protected virtual void SetBackMaskAlpha(float alpha)
        {
            BackMask.color= new Color(0f, 0f, 0f, alpha);
        }

        protected override void OnHide()
        {
            base.OnHide();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            EventManager.Instance.TriggerEvent(EventKey.OnDialogShowEvent, this);

            // Paired with the removal in OnDisable, so only enabled dialogs react to the
            // cancel-quit event.
            EventManager.Instance.RegisterEvent(EventKey.OnCancelQuitVeiwEvent, OnEscButtonClick, EventManager.Priority.low);
        }

        public override void OnRefreshOfSeverData()
        {
            EventManager.Instance.TriggerEvent(EventKey.OnDialogShowByServerData, this);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventManager.Instance.TriggerEvent(EventKey.OnDialogCloseEvent, this);
            EventManager.Instance.RemoveListening(EventKey.OnCancelQuitVeiwEvent, OnEscButtonClick);
        }

        protected override void OnStart()
        {
            base.OnStart();
            GameObject backMask = new GameObject();
            backMask.name = "BackMask";
            backMask.transform.SetParent(this.CachedTransform);
            RectTransform rtBackMask = backMask.AddComponent<RectTransform>();
            rtBackMask.localScale = Vector3.one;
            rtBackMask.localPosition = Vector3.zero;
            // EnvelopeParent sizes the mask to fully cover the parent while keeping its aspect
            // ratio.
            AspectRatioFitter mAspectRatioFitter = backMask.AddComponent<AspectRatioFitter>();
            mAspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;
            BackMask = backMask.AddComponent<Image>();
            BackMask.color = new Color(0f, 0f, 0f, 0.3f);
            // As the first sibling, the mask is drawn behind the dialog's other children, so
            // clicks reach it only where no content covers it.
            backMask.transform.SetAsFirstSibling();
            if (isClickMaskClose == true)
            {
                EventTrigger clickTrigger = backMask.AddComponent<EventTrigger>();
                // Replaces the trigger list with a single PointerClick entry routed to
                // OnMaskClick.
                clickTrigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
                EventTrigger.Entry clickEntry = new EventTrigger.Entry();
                clickEntry.eventID = EventTriggerType.PointerClick;
                clickEntry.callback = new EventTrigger.TriggerEvent();
                clickEntry.callback.AddListener(OnMaskClick);
                clickTrigger.triggers.Add(clickEntry);
            }
            
        }

        private void OnDialogShowComplete()
        {
            this.hasShowComplete = true;
            EventManager.Instance.TriggerEvent(EventKey.OnDialogShowCompleteEvent, this);
        }
    }

    public class DialogBaseController<T> : MonoViewController<T>
        where T : DialogBase
    {
        public override void Show()
        {
            base.Show();
            // The base Show runs first, then the view is registered with DialogSystem.
            DialogSystem.Instance.Show(View);
        }

        protected override T CreateView()
        {
            MonoView.CreateViewRequest<T> t = MonoView.Create<T>();
            // Links the view back to this controller before the view is returned.
            t.View.Controller = this;
            return t.View;
        }

    }
}
