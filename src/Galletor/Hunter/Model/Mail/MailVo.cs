using LitJson;

namespace Galletor.Hunter.Model.Mail
{
    /// <summary>
    /// One mail of the mailbox. Field names follow the server's JSON keys.
    /// </summary>
    public class MailVo
    {
        public long id;
        /// <summary>
        /// An EMailType value.
        /// </summary>
        public int type;
        public string title;
        public string content;
        /// <summary>
        /// Seconds since 1970 when the mail was sent.
        /// </summary>
        public long ct;
        /// <summary>
        /// The attached rewards: an object with gold, diamond, exp, credit and items, or an empty
        /// array when nothing is attached.
        /// </summary>
        public JsonData award;
    }
}
