/*
 * Selects the subject and opening text of a mail in MailDistributor.
 */
namespace Core.Mailer
{
    public enum MailingType
    {
        InwardReturn,
        InwardCreditConfirm,
        EntrySuccessSender,
        ForwardReceiver
    }
}
