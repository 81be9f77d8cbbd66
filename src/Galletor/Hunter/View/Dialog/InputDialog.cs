/*
 * Prompts for a line of text: init stores the OK and cancel callbacks, fills the message and title
 * and caps the input length; handleOK passes the typed text to the OK callback, and handleCancel
 * calls the cancel callback.
 */
namespace Galletor.Hunter.View.Dialog
{
    using Framework;
    using Framework.Common;
    using Framework.Dialog;
    using Framework.Language;
    using System;
    using UnityEngine.UI;

    [RequirePrefab("GUI/Dialog/InputDialog")]
    public class InputDialog : DialogBase
    {
        private Action<string> _okFunc;
        private Action _cancelFunc;
        public Text txt_content;
        public Text TopName;
        public Text InputText;

        protected override void Awake()
        {
            CachedTransform.Find("Info/btns/useItem/cancel_btn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-quxiao");
            CachedTransform.Find("Info/btns/useItem/ok_btn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-queren-red");
        }

        public void init(string content, string topname, int limitNum, Action<string> okFunc, Action cancelFunc)
        {
            _okFunc = okFunc;
            _cancelFunc = cancelFunc;
            txt_content.text = content;
            // The InputField is the parent of InputText, so the limit is set there; as with any
            // InputField, a limit of 0 means no limit.
            InputText.transform.parent.GetComponent<InputField>().characterLimit = limitNum;
            TopName.text = topname;
        }

        public void handleOK()
        {
            // The dialog is closed first and the optional callback runs afterwards with the
            // current input text.
            close();
            if (_okFunc != null)
            {
                _okFunc(InputText.text);
            }
        }

        public void handleCancel()
        {
            close();
            if (_cancelFunc != null)
            {
                _cancelFunc();
            }
        }

        /// <summary>
        /// Builds a dialog through MonoView.Create and calls Show on its View before returning the
        /// request.
        /// </summary>
        public MonoView.CreateViewRequest<InputDialog> Create()
        {
            MonoView.CreateViewRequest<InputDialog> result = MonoView.Create<InputDialog>();
            result.View.Show();
            return result;
        }
    }
}
