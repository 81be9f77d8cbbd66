/*
 * Adds to DialogSystem a call that opens a new mail detail dialog and fills it with one mail.
 */
using Galletor.Hunter.Model.Mail;
using Galletor.Hunter.View.Mail;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// A mail and its attachments.
    /// </summary>
    public partial class DialogSystem
    {
        public void ShowMailDetailDialog(MailVo info)
        {
            MailDetailDialog dialog = ShowNew<MailDetailDialog>();
            dialog.Init(info);
        }
    }
}
