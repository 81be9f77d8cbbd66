using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Dialog
{

    [RequirePrefab("GUI/Dialog/ConfirmDialog")]
    class ConfirmDialog : DialogBase
    {
        string _content;
        Action _okFunc;
        Action _cancelFunc;
        public Text txt_content;

        protected override void Awake()
        {
            // Only the OK label is translated here; this dialog has no title.
            CachedTransform.Find("Button/Image").GetComponent<MyText>().text =
                    Singleton<LanguageSystem>.Instance.getText("button", "zi-queren-red");
            CachedTransform.Find("Button").GetComponent<Button>().onClick.AddListener(handleOK);
        }

        public void init(string content, Action okFunc, Action cancelFunc)
        {
            _content = content;
            _okFunc = okFunc;
            _cancelFunc = cancelFunc;
            txt_content.text = _content;
        }

        public void handleOK()
        {
            // Closes first, so a callback can open a new dialog without this one still on screen.
            close();
            if (_okFunc != null)
                _okFunc();
        }

        public void handleCancel()
        {
            close();
            if (_cancelFunc != null)
                _cancelFunc();
        }

        /// <summary>
        /// Shows a new instance; init must follow for content and callbacks to be set.
        /// </summary>
        public CreateViewRequest<ConfirmDialog> Create()
        {
            var request = ZView.Create<ConfirmDialog>();
            request.View.Show();
            return request;
        }
    }
}
