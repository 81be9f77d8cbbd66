using System;
using LitJson;
using UnityEngine.UI;
using Galletor.Hunter.View.Dialog;
using InputDialogView = Galletor.Hunter.View.Dialog.InputDialog;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// Message, question and reward dialogs.
    /// </summary>
    public partial class DialogSystem
    {
        private const int DefaultTipsWidth = 300;

        public void ShowConfirmDialog(string content, Action okFunc = null, Action cancelFunc = null)
        {
            ConfirmDialog dialog = ShowNew<ConfirmDialog>();
            dialog.init(content, okFunc, cancelFunc);
        }

        /// <summary>
        /// cancelToUse greys out the cancel button, leaving OK as the only choice.
        /// </summary>
        public void ShowAffirmDialog(string content, string topname, Action okFunc = null, Action cancelFunc = null, bool cancelToUse = false)
        {
            AffirmDialog dialog = ShowNew<AffirmDialog>();
            dialog.init(content, topname, okFunc, cancelFunc, cancelToUse);
        }

        /// <summary>
        /// A short note; width is the text's width, the callback runs when the note goes away.
        /// </summary>
        public void ShowTipsDialog(string text, int width = DefaultTipsWidth, Action callback = null)
        {
            TipsDialog dialog = ShowNew<TipsDialog>();
            dialog.Init(text, width, callback);
        }

        /// <summary>
        /// What the input dialog takes.
        /// </summary>
        public static class InputDialog
        {
            /// <summary>
            /// NUM takes digits only.
            /// </summary>
            public enum InputType
            {
                NUM,
            }
        }

        /// <summary>
        /// Asks for a text of at most limitNum characters; okFunc gets it.
        /// </summary>
        public void ShowInputDialog(string content, string topname, int limitNum, Action<string> okFunc, Action cancelFunc = null)
        {
            InputDialogView dialog = ShowNew<InputDialogView>();
            dialog.init(content, topname, limitNum, okFunc, cancelFunc);
        }

        /// <summary>
        /// Asks for a text of any length in a dialog of the given width; Mid is the prefab's own.
        /// </summary>
        public void ShowInputDialog(string content, string topname, DialogWidth width, Action<string> okFunc, Action cancelFunc = null)
        {
            ShowInputDialog(content, topname, 0, okFunc, cancelFunc);
        }

        /// <summary>
        /// Asks for a text of the given type, of any length; okFunc gets it.
        /// </summary>
        public void ShowInputDialog(string content, string topname, InputDialog.InputType inputType, Action<string> okFunc, Action cancelFunc = null)
        {
            InputDialogView dialog = ShowNew<InputDialogView>();
            dialog.init(content, topname, 0, okFunc, cancelFunc);
            if (inputType == InputDialog.InputType.NUM)
                dialog.InputText.transform.parent.GetComponent<InputField>().contentType = InputField.ContentType.IntegerNumber;
        }

        /// <summary>
        /// Shows the award of a server answer. isGetItem reads the whole of award as the item
        /// list; otherwise its currency keys and "items" are read, and showItemMove flies the
        /// items to the bag when the dialog is confirmed.
        /// </summary>
        public void ShowGetItemDialog(JsonData award, string topText, string showText, Action callback = null,
            bool isDouble = false, bool isGetItem = false, bool showItemMove = true, string okText = "")
        {
            GetItemDialog dialog = ShowNew<GetItemDialog>();
            if (isGetItem)
                dialog.InitGetItem(award, topText, showText, callback, isDouble);
            else
                dialog.Init(award, topText, showText, callback, isDouble, showItemMove, okText);
        }

        public void ShowNoDiamondDialog(string content, Action okFunc = null)
        {
            NoDiamongDialog dialog = ShowNew<NoDiamongDialog>();
            dialog.init(content, okFunc);
        }

        public void ShowPackageDialog(string content, string num, Action okFunc)
        {
            PackageDialog dialog = ShowNew<PackageDialog>();
            dialog.init(content, num, okFunc, null);
        }

        public void ShowLogScrollDialog(string info, string topName, Action callback = null)
        {
            LogScrollDialog dialog = ShowNew<LogScrollDialog>();
            dialog.Init(info, topName, callback);
        }
    }
}
