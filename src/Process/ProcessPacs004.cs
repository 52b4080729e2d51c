/*
 * Records a pacs.004 payment return against the outward transfer it returns, using only the first
 * transaction and the first return reason. The reason text is the additional information if
 * present, else the name of a matching return code, else the bare code. After the return row is
 * inserted, setups whose core system is not T24 stop there. For T24, the other bank and branch are
 * looked up and the original's e-mail data is copied onto the return. The return is then posted,
 * and once it is posted the original sender is mailed.
 */
using System;
using System.Linq;
using Core.DAL.Repo;
using Core.i20022;
using Core.i20022.pacs00400104;
using Core.Mailer;
using Core.Utilities;
using RtgsFileProcessor.Util;

namespace RtgsFileProcessor.Process
{
    public class ProcessPacs004
    {
        public static string Process(Document doc)
        {
            var itemId = doc.PmtRtr.TxInf[0].RtrId;
            var msgId = doc.PmtRtr.GrpHdr.MsgId;
            // Without an original transaction id the original group's message id is used as the
            // key of the returned transfer.
            var orgnlId = doc.PmtRtr.TxInf[0].OrgnlTxId ?? doc.PmtRtr.OrgnlGrpInf.OrgnlMsgId;
            // The settlement date is used only when it is flagged as specified; otherwise the
            // processing time stands in.
            var retItemTime = doc.PmtRtr.TxInf[0].IntrBkSttlmDtSpecified ? doc.PmtRtr.TxInf[0].IntrBkSttlmDt : DateTime.Now;
            // Slashes and spaces are stripped so the code matches stored codes, e.g. "AC 04/"
            // becomes "AC04".
            var code = doc.PmtRtr.OrgnlGrpInf.RtrRsnInf[0].Rsn.Item.Replace("/", "").Replace(" ", "");

            var additionalText = doc.PmtRtr.OrgnlGrpInf.RtrRsnInf[0].AddtlInf == null
                              ? string.Empty
                              : doc.PmtRtr.OrgnlGrpInf.RtrRsnInf[0].AddtlInf[0];

            var repo = new OutwardTransRepo();
            var branchRepository = new BranchRepo { DB = repo.DB };
            branchRepository.GetDefaultBranch(ProcessConstants.OwnBankCode);
            var appRepo = new ApplicationRepository { DB = repo.DB };
            var reasons = appRepo.GetReturnReasonsByGroupList(ProcessConstants.RB_RETURN_CODES);
            var acRepository = new AccountRepository {DB = repo.DB};

            var reason = code;
            if (!string.IsNullOrWhiteSpace(additionalText))
            {
                reason = additionalText;
            }
            else
            {
                // Code lookup ignores case under the current culture. An unknown code leaves the
                // bare code as the reason.
                var request = reasons.FirstOrDefault(a => string.Equals(a.Code, code, StringComparison.CurrentCultureIgnoreCase));
                if (request != null)
                    reason = request.Name;
            }

            string rmtInf = null;
            if (doc.PmtRtr.TxInf[0].OrgnlTxRef.RmtInf != null && doc.PmtRtr.TxInf[0].OrgnlTxRef.RmtInf.Ustrd != null &&
                doc.PmtRtr.TxInf[0].OrgnlTxRef.RmtInf.Ustrd.Any())
            {
                var infs = doc.PmtRtr.TxInf[0].OrgnlTxRef.RmtInf.Ustrd.ToList();
                // Unstructured remittance lines are trimmed and joined with single spaces, e.g. ["
                // INV 1 ", "PAID"] gives "INV 1 PAID".
                rmtInf = string.Join(" ", infs.Select(a=>a.Trim()));
            }
            var child = repo.InsertInwardReturn(orgnlId, retItemTime, code, reason, itemId, msgId, rmtInf);

            // An insert failure aborts the message with an exception instead of returning text.
            if (repo.IsError)
                throw new Exception(repo.Message);

            if (!ProcessConstants.CbsName.Equals("T24"))
                return repo.Message;
            var branchRepo = new BranchRepo {DB = repo.DB};
            // The first three characters of the return's other branch are taken as the bank code,
            // e.g. routing "123456789" matches bank "123".
            var otherBank = branchRepo.GetAllBanks().FirstOrDefault(a => a.BankCode == child.OtherBranch.Substring(0, 3));
            var otherBranch = branchRepo.GetOtherBranchByRt(child.OtherBranch);
            // Without a known bank the return stays recorded but is not posted to T24.
            if (otherBank == null)
                return "Other Bank not found: " + child.OtherBranch.Substring(0, 3);
            var original = repo.GetEdrOutByTxId(orgnlId);

            // E-mail data is looked up only when the original outward item exists. It is copied to
            // the return so later steps find it under the return's id.
            var extraData = original != null ? repo.GetEdroutExtraItemById(original.EdrOutId) : null;
            if (extraData != null)
                repo.AddOrUpdateEdrOutExtraData(child.EdrOutId, extraData.SenderEmail, extraData.ReceiverEmail);
            var inserted = false;
            var transMessage = T24.ProcessInwardReturn(child, repo, reason, acRepository, otherBank.ShortName, otherBranch != null ? otherBranch.BranchName : "", out inserted);
            // The sender is notified only when T24 reports the return as inserted and the original
            // item is known.
            if (inserted && original != null)
            {

                var bank = branchRepo.GetBranchByRoutingNumber(original.OtherBranch);
                var notice = new MailingModel
                {
                    TransactionId = original.TransactionId,
                    BankName = bank != null ? bank.Bank.BankName : "",
                    BranchName = bank != null ? bank.BranchName : "",
                    TransactionReceiverName = original.ReceiverName,
                    TransactionAccountNumber = original.ReceiverAccount,
                    TransactionReference = original.CbsTxIdParking,
                    InitiationDate = original.CreationDate,
                    TransactionAmount = original.Amount,
                    TransactionCurrency = original.Currency,
                };
                var mail = "";
                // Without a stored sender e-mail, the address is taken from the sender's account
                // in T24. A failed lookup leaves it empty.
                if (extraData == null || String.IsNullOrEmpty(extraData.SenderEmail))
                {
                    var acc = T24.GetAccount(original.SenderAccount);
                    mail = acc.Success ? acc.Email : "";
                }
                else
                {
                    mail = extraData.SenderEmail;
                }

                notice.MailReceiverName = original.SenderName;
                notice.MailReceiverAccountNumber = original.SenderAccount;
                notice.MailReceiverEmailAddress = mail;
                MailDistributor.SendMailToSpecific(notice, MailingType.InwardReturn);
            }
            // The result combines the repository message from the insert with the T24 posting
            // message.
            return repo.Message + " :: " + transMessage;

        }
    }
}
