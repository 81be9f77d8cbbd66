using System;

namespace Galletor.Hunter.Controller.ModalTip
{
    /// <summary>
    /// A tip that waits in ModalTipController's queue for its turn on the screen.
    /// </summary>
    public interface IModalTipRequest
    {
        /// <summary>
        /// A higher value is shown first.
        /// </summary>
        ModalTipPriority Priority { get; }

        /// <summary>
        /// Puts the tip on the screen; onClosed is to run once when it goes, so the next one can
        /// show.
        /// </summary>
        void Show(Action onClosed);
    }
}
