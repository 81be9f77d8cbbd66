/*
 * Shows a two-button confirmation popup from the GUI/Dialog/AffirmDialog prefab. Awake fills the
 * cancel and OK labels from the language system. init then sets the message, the title and two
 * callbacks, and decides whether cancel can be clicked. The OK and cancel handlers close the
 * dialog and then run the matching callback.
 */
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using UnityEngine;
namespace Galletor.Hunter.View.Dialog
{

    [RequirePrefab("GUI/Dialog/AffirmDialog")]
    class AffirmDialog : DialogBase
    {
        string _content;
        Action _okFunc;
        Action _cancelFunc;
        public Text txt_content;
        public Text TopName;

        protected override void Awake()
        {
            // Both labels come from the button category of the language table and overwrite
            // whatever text the prefab's MyText components held.
            CachedTransform.Find("ItemTips/btns/useItem/cancel_btn/Image").GetComponent<MyText>().text =
            Singleton<LanguageSystem>.Instance.getText("button", "zi-quxiao");

            CachedTransform.Find("ItemTips/btns/useItem/ok_btn/Image").GetComponent<MyText>().text =
                    Singleton<LanguageSystem>.Instance.getText("button", "zi-queren-red");
        }

        public void init(string content, string topname, Action okFunc, Action cancelFunc,
            bool CancelToUse)
        {
            _content = content;
            _okFunc = okFunc;
            _cancelFunc = cancelFunc;
            // When CancelToUse is true, the cancel button stops taking clicks and both the button
            // and its label are greyed. The else branch undoes all three steps, so a later call
            // with false clears a greyed state left by an earlier call.
            if (CancelToUse)
            {
                CachedTransform.Find("ItemTips/btns/useItem/cancel_btn").GetComponent<Button>().interactable = false;
                CachedTransform.Find("ItemTips/btns/useItem/cancel_btn").GetComponent<Image>().material =
                    UnityEngine.Resources.Load<Material>("Materials/Grey Material");
                CachedTransform.Find("ItemTips/btns/useItem/cancel_btn/Image").GetComponent<MyText>().SetGrey(true);
            }
            else
            {
                CachedTransform.Find("ItemTips/btns/useItem/cancel_btn").GetComponent<Button>().interactable = true;
                CachedTransform.Find("ItemTips/btns/useItem/cancel_btn").GetComponent<Image>().material =
                    null;
                CachedTransform.Find("ItemTips/btns/useItem/cancel_btn/Image").GetComponent<MyText>().SetGrey(false);
            }
            txt_content.text = _content;
            TopName.text = topname;
        }

        public void handleOK()
        {
            // The dialog closes first and the callback runs afterwards; a null callback is allowed
            // and is skipped.
            close();
            if (_okFunc != null)
                _okFunc();
        }

        /// <summary>
        /// Event-style entry point: the argument is ignored and handleCancel does the work.
        /// </summary>
        public void handleCancelEvent(object mess = null)
        {
            handleCancel();
        }

        public void handleCancel()
        {
            close();
            if (_cancelFunc != null)
                _cancelFunc();
        }

        public CreateViewRequest<AffirmDialog> Create()
        {
            // Creates the view through ZView and shows it at once; the returned request gives the
            // caller the shown View.
            var request = ZView.Create<AffirmDialog>();
            request.View.Show();
            return request;
        }
    }
}
