using System;
using UnityEngine.Events;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// Recharge, VIP and gift dialogs.
    /// </summary>
    public partial class DialogSystem
    {
        /// <summary>
        /// The first top-up gift; callback runs once when the dialog is closed.
        /// </summary>
        public void ShowFirstRechargeDialog(Action callback)
        {
            RechargeDialog dialog = ShowNew<RechargeDialog>();
            dialog.InitGiftPackage();
            if (callback != null)
            {
                if (dialog.mCloseCallBack == null)
                    dialog.mCloseCallBack = new UnityEvent();
                dialog.mCloseCallBack.AddListener(() => callback());
            }
        }

        /// <summary>
        /// callback is the purchase; it runs when the buy button is pressed.
        /// </summary>
        public void ShowBuyMonthCardDialog(Action callback)
        {
            MonthCardDialog dialog = ShowNew<MonthCardDialog>();
            dialog.Init(callback);
        }

        /// <summary>
        /// Shows the gift package in the dialog kind T made for its type.
        /// </summary>
        public void ShowGiftPackageDialog<T>(GiftPackageVODetail detail) where T : DialogBase
        {
            T dialog = MonoView.Create<T>().View;
            dialog.InitGiftPackage(detail);
            Show(dialog);
        }

        public void ShowTurnTableDialog()
        {
            TurnTableDialog dialog = ShowNew<TurnTableDialog>();
            dialog.Init();
        }

        public void ShowVipDialog()
        {
            VipDialogView dialog = ShowNew<VipDialogView>();
            dialog.Init();
        }

        public void ShowVIPLvUpdialog(int lv)
        {
            VIPLvUpdialog dialog = ShowNew<VIPLvUpdialog>();
            dialog.Init(lv);
        }

        public void ShowRedBagDialog()
        {
            RedPackctDialog dialog = ShowNew<RedPackctDialog>();
            dialog.Init();
        }

        public void ShowSpecialDialog()
        {
            SpecialDialog dialog = ShowNew<SpecialDialog>();
            dialog.Init();
        }
    }
}
