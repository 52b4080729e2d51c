/*
 * Builds and sends plain-text notice mails about RTGS payments. SendMailToSpecific checks the
 * receiver address, gets the subject and body from BuildBody, sends through SmtpClient and logs
 * the outcome with log4net. BuildBody picks the opening sentence and subject by MailingType, then
 * adds labelled detail lines through AppendLine, which leaves out empty fields.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Net.Mail;
using System.Text;
using log4net;

namespace Core.Mailer
{
    public static class MailDistributor
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(MailDistributor));

        /// <summary>
        /// Mails the notice of the given type to data.MailReceiverEmailAddress through the SMTP
        /// server of the appSettings MailHost, MailPort and MailFrom. Nothing is sent without an
        /// address; a failure is logged and never thrown.
        /// </summary>
        public static void SendMailToSpecific(MailingModel data, MailingType type)
        {
            // A null model or a blank address returns silently, with nothing logged.
            if (data == null || string.IsNullOrWhiteSpace(data.MailReceiverEmailAddress))
                return;

            try
            {
                string subject;
                // BuildBody runs inside the try block, so a failure while building the text is
                // also logged instead of thrown.
                string body = BuildBody(data, type, out subject);

                int port;
                // If MailPort is missing or not a number, the port falls back to 25.
                if (!int.TryParse(ConfigurationManager.AppSettings["MailPort"], out port))
                    port = 25;

                // The address is trimmed for sending, but the log lines use it as given.
                using (var message = new MailMessage(ConfigurationManager.AppSettings["MailFrom"],
                                                     data.MailReceiverEmailAddress.Trim(), subject, body))
                using (var client = new SmtpClient(ConfigurationManager.AppSettings["MailHost"], port))
                {
                    message.BodyEncoding = Encoding.UTF8;
                    message.SubjectEncoding = Encoding.UTF8;
                    client.Send(message);
                }
                Logger.Info("Mail " + type + " sent to " + data.MailReceiverEmailAddress);
            }
            catch (Exception ex)
            {
                Logger.Error("Mail " + type + " to " + data.MailReceiverEmailAddress + " failed", ex);
            }
        }

        private static string BuildBody(MailingModel data, MailingType type, out string subject)
        {
            // Invariant culture fixes comma grouping and a dot decimal separator, so 1234567.5
            // with currency USD becomes "USD 1,234,567.50". A null currency leaves a leading
            // space.
            var amount = data.TransactionCurrency + " " + data.TransactionAmount.ToString("#,##0.00", CultureInfo.InvariantCulture);
            var body = new StringBuilder();
            // If no receiver name is given, the greeting uses "Customer".
            body.AppendLine("Dear " + (string.IsNullOrWhiteSpace(data.MailReceiverName) ? "Customer" : data.MailReceiverName) + ",");
            body.AppendLine();

            switch (type)
            {
                case MailingType.InwardReturn:
                    subject = "RTGS payment returned: " + data.TransactionId;
                    body.AppendLine("The RTGS payment you sent has been returned by the receiving bank and the amount has been credited back to your account.");
                    break;
                case MailingType.InwardCreditConfirm:
                    subject = "RTGS payment received: " + data.TransactionId;
                    body.AppendLine("Your account has been credited with an incoming RTGS payment.");
                    break;
                case MailingType.EntrySuccessSender:
                    subject = "RTGS payment executed: " + data.TransactionId;
                    body.AppendLine("Your RTGS payment has been executed successfully.");
                    break;
                // ForwardReceiver and any other value fall here. The "from" part is added only
                // when Originator is not blank.
                default:
                    subject = "RTGS payment sent to you: " + data.TransactionId;
                    body.AppendLine("An RTGS payment" + (string.IsNullOrWhiteSpace(data.Originator) ? "" : " from " + data.Originator)
                                    + " has been sent to your account.");
                    break;
            }

            body.AppendLine();
            AppendLine(body, "Transaction ID", data.TransactionId);
            // DateTime.MinValue, the default of an unset date, leaves the Date line out.
            if (data.InitiationDate != DateTime.MinValue)
                AppendLine(body, "Date", data.InitiationDate.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture));
            AppendLine(body, "Amount", amount);
            AppendLine(body, "Receiver", data.TransactionReceiverName);
            AppendLine(body, "Account", data.TransactionAccountNumber);
            // For an incoming credit the other bank is the sender's; otherwise it is the receiver's.
            AppendLine(body, type == MailingType.InwardCreditConfirm ? "Sender bank" : "Receiver bank",
                       string.IsNullOrEmpty(data.BranchName) ? data.BankName : data.BankName + ", " + data.BranchName);
            AppendLine(body, "Reference", data.TransactionReference);
            body.AppendLine();
            body.AppendLine("This is an automatically generated mail; please do not reply.");
            return body.ToString();
        }

        /// <summary>
        /// Null or whitespace values add no line, so a missing field never shows up as an empty
        /// label.
        /// </summary>
        private static void AppendLine(StringBuilder body, string label, string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
                body.AppendLine(label + ": " + value);
        }
    }
}
