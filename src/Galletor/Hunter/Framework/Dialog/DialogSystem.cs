using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// Keeps the open dialogs on the UI root's dialog layer, the one shown last on top. The
    /// Show... methods for each kind of dialog are in the DialogSystem.*.cs files beside this one.
    /// </summary>
    public partial class DialogSystem : Singleton<DialogSystem>
    {
        private readonly List<DialogBase> mDialogs = new List<DialogBase>();

        /// <summary>
        /// The dialog shown last that is still open, or null.
        /// </summary>
        public DialogBase CurDialog
        {
            get { return mDialogs.Count > 0 ? mDialogs[mDialogs.Count - 1] : null; }
        }

        /// <summary>
        /// Puts the dialog on the dialog layer above the others, shows it and makes it CurDialog.
        /// </summary>
        public void Show(DialogBase dialog)
        {
            if (dialog == null || dialog.IsDisposing || dialog.IsDisposed)
                return;

            if (mDialogs.Remove(dialog))
                dialog.Disposed -= OnDialogDisposed;
            mDialogs.Add(dialog);
            // However the dialog goes, by close(), by Dispose or with its GameObject, it leaves the
            // list.
            dialog.Disposed += OnDialogDisposed;

            Transform layer = Common.UISystem.Instance.DialogLayer;
            if (layer != null && dialog.CachedTransform.parent != layer)
                dialog.CachedTransform.SetParent(layer, false);
            dialog.CachedTransform.SetAsLastSibling();
            dialog.Show();
        }

        /// <summary>
        /// Drops the dialog; the one shown before it becomes CurDialog again.
        /// </summary>
        public void Close(DialogBase dialog)
        {
            if (dialog == null)
                return;
            if (mDialogs.Remove(dialog))
                dialog.Disposed -= OnDialogDisposed;
        }

        /// <summary>
        /// Disposes every open dialog without running their close callbacks.
        /// </summary>
        public void Clear()
        {
            DialogBase[] dialogs = mDialogs.ToArray();
            mDialogs.Clear();
            foreach (DialogBase dialog in dialogs)
            {
                dialog.Disposed -= OnDialogDisposed;
                dialog.Dispose();
            }
        }

        /// <summary>
        /// Creates a dialog of type T from its prefab and shows it as CurDialog.
        /// </summary>
        private T ShowNew<T>() where T : DialogBase
        {
            T dialog = MonoView.Create<T>().View;
            Show(dialog);
            return dialog;
        }

        private void OnDialogDisposed(MonoView view)
        {
            view.Disposed -= OnDialogDisposed;
            mDialogs.Remove((DialogBase)view);
        }
    }
}
