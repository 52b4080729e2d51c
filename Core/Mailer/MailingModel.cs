/*
 * Carries the data for one notice mail: the transaction fields shown in the body, and the name and
 * address of the person receiving the mail. The copy constructor copies every property one by one.
 */
using System;

namespace Core.Mailer
{
    /// <summary>
    /// The transaction a notice is about and the person who receives the mail.
    /// </summary>
    public class MailingModel
    {
        public string TransactionId { get; set; }
        public string BankName { get; set; }
        public string BranchName { get; set; }
        public string TransactionReceiverName { get; set; }
        public string TransactionAccountNumber { get; set; }
        public string TransactionReference { get; set; }
        /// <summary>
        /// If this is left at its default of DateTime.MinValue, MailDistributor omits the Date
        /// line.
        /// </summary>
        public DateTime InitiationDate { get; set; }
        public decimal TransactionAmount { get; set; }
        public string TransactionCurrency { get; set; }
        public string MailReceiverName { get; set; }
        public string MailReceiverAccountNumber { get; set; }
        public string MailReceiverEmailAddress { get; set; }
        /// <summary>
        /// Only the ForwardReceiver text, which is also the default case, uses this value, as
        /// "from" followed by the originator.
        /// </summary>
        public string Originator { get; set; }

        public MailingModel()
        {
        }

        /// <summary>
        /// A null other throws NullReferenceException on the first assignment.
        /// </summary>
        public MailingModel(MailingModel other)
        {
            TransactionId = other.TransactionId;
            BankName = other.BankName;
            BranchName = other.BranchName;
            TransactionReceiverName = other.TransactionReceiverName;
            TransactionAccountNumber = other.TransactionAccountNumber;
            TransactionReference = other.TransactionReference;
            InitiationDate = other.InitiationDate;
            TransactionAmount = other.TransactionAmount;
            TransactionCurrency = other.TransactionCurrency;
            MailReceiverName = other.MailReceiverName;
            MailReceiverAccountNumber = other.MailReceiverAccountNumber;
            MailReceiverEmailAddress = other.MailReceiverEmailAddress;
            Originator = other.Originator;
        }
    }
}
