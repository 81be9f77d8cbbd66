namespace Galletor.Hunter.Model.Mail
{
    /// <summary>
    /// MailVo.type: who sent the mail, which picks its icon.
    /// </summary>
    public enum EMailType
    {
        System = 1,
        PVP = 2,
        Activity = 3,
    }
}
