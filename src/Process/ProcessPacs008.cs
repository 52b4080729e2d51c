/*
 * Books every credit transfer in a pacs.008 message as an inward item. For each item the
 * settlement date is chosen, dates before today are refused, and any existing inward record with
 * the same ids, date and message is looked up. The item is then written through UpdateEdrIn with
 * its parties, amount and narration. Under T24 it is passed to T24.ProcessInward, and when that
 * reports an insert the receiver is mailed. Each item runs in its own try block, so a failure
 * appends its message with a line break, sets isError and moves on to the next item.
 */
using System;
using System.Linq;
using Core.DAL.EFTModel;
using Core.DAL.Repo;
using Core.i20022;
using Core.i20022.pacs00800104;
using Core.Mailer;
using Core.Utilities;
using RtgsFileProcessor.Util;
using Branch = Core.DAL.EFTModel.Branch;

namespace RtgsFileProcessor.Process
{
    public class ProcessPacs008
    {
        public static string Process(Document doc, out bool isError)
        {
            var message = "";
            isError = false;
            var items = doc.FIToFICstmrCdtTrf.CdtTrfTxInf.ToList();
            foreach (var item in items)
            {
                try
                {
                    // The group header's settlement date overrides the item's own date whenever
                    // the header flags it as specified.
                    var itemDate = doc.FIToFICstmrCdtTrf.GrpHdr.IntrBkSttlmDtSpecified
                            ? doc.FIToFICstmrCdtTrf.GrpHdr.IntrBkSttlmDt
                            : item.IntrBkSttlmDt;

                    // Only the date parts are compared, so an item settled yesterday throws "Old
                    // Item" while one dated today passes.
                    if(itemDate < DateTime.Now.Date)
                        throw new Exception("Old Item: Date:" + itemDate.ToString("dd-MM-yyyy"));

                    var repo = new InwardTransRepo();
                    var branchRepository = new BranchRepo { DB = repo.DB };
                    var defaultBranch = branchRepository.GetDefaultBranch(ProcessConstants.OwnBankCode);
                    var accountRepository = new AccountRepository {DB = repo.DB};
                    var branchRepo = new BranchRepo { DB = repo.DB };

                    // A missing transaction id is replaced by Constants.NotProvided, the same
                    // value passed to UpdateEdrIn, so lookup and write use one key.
                    var original = repo.GetEdrInByTxIdAndInsIdAndDate(item.PmtId.TxId ?? Constants.NotProvided,
                        item.PmtId.InstrId,
                        itemDate,
                        doc.FIToFICstmrCdtTrf.GrpHdr.MsgId);

                    // No record, or one with ItemType 50, lets the item proceed, with that record
                    // passed on as the original. Any other existing record stops the item as a
                    // duplicate.
                    if (original != null && original.ItemType != 50)
                        throw new Exception("Credit Confirmation Not Found/ Duplicate: id:" + original.EdrInId);

                    var narration = "RTGS";
                    // The narration defaults to "RTGS" and is replaced by the first instruction
                    // for the next agent when one is given.
                    if(item.InstrForNxtAgt != null && item.InstrForNxtAgt.Any())
                            narration= item.InstrForNxtAgt[0].InstrInf;

                    narration = Utility.RemoveSpecialChar(narration);
                    // Both account ids are cast to GenericAccountIdentification1. Any other
                    // identification type throws InvalidCastException, which the catch below turns
                    // into a failure of this item only.
                    var child = repo.UpdateEdrIn(defaultBranch,
                        item.DbtrAgt.FinInstnId.BICFI,
                        doc.FIToFICstmrCdtTrf.GrpHdr.MsgId,
                        item.PmtId.TxId ?? Constants.NotProvided,
                        item.PmtId.EndToEndId,
                        item.PmtId.InstrId,
                        item.IntrBkSttlmAmt.Value,
                        item.IntrBkSttlmAmt.Ccy,
                        itemDate,
                        DateTime.Now,
                        ((GenericAccountIdentification1)item.CdtrAcct.Id.Item).Id,
                        item.Cdtr.Nm,
                        ((GenericAccountIdentification1)item.DbtrAcct.Id.Item).Id,
                        item.Dbtr.Nm,
                        item.PmtTpInf.CtgyPurp.Item,
                        LocalInstrumentEnum.NotSet,
                        item.PmtTpInf.SvcLvl.Item,original,
                        "Process",
                        item.CdtrAgt.BrnchId.Id,
                        item.DbtrAgt.BrnchId.Id,
                        1,narration);

                    // A write error flags the run and skips posting and mail for this item.
                    if (repo.IsError)
                    {
                        message = message + repo.Message + "\r\n";
                        isError = true;
                        continue;
                    }
                        
                    // Outside T24 the stored row is the end result and the repository message is
                    // reported.
                    if (!ProcessConstants.CbsName.Equals("T24"))
                    {
                        message = message + repo.Message + "\r\n";
                        continue;
                    }

                    var inserted = false;
                    message = message + T24.ProcessInward(child, repo, defaultBranch, accountRepository, branchRepo, out inserted) + "\r\n";

                    // Mail is sent only when T24 reports that the inward item was inserted.
                    if (inserted)
                    {
                        var bank = branchRepo.GetBranchByRoutingNumber(child.OtherRtNo);

                        var acc = T24.GetAccount(child.ReceiverAccount);

                        var notice = new MailingModel
                        {
                            TransactionId = child.TransactionId,
                            BankName = bank != null ? bank.Bank.BankName : "",
                            BranchName = bank != null ? bank.BranchName : "",
                            TransactionReceiverName = child.ReceiverName,
                            TransactionAccountNumber = child.ReceiverAccount,
                            TransactionReference = child.CbsTxId,
                            TransactionAmount = child.Amount,
                            TransactionCurrency = child.Currency,
                            MailReceiverName = child.ReceiverName,
                            MailReceiverAccountNumber = child.ReceiverAccount,
                            MailReceiverEmailAddress = acc.Email
                        };
                        MailDistributor.SendMailToSpecific(notice, MailingType.InwardCreditConfirm);
                    }
                }
                   
                catch
                    (Exception e)
                {
                    // Any exception, including the old-date and duplicate checks above, is
                    // recorded here and the loop carries on with the next transfer.
                    isError = true;
                    message = message + e.Message + "\r\n";
                }
            }
            return message;
        }

       
    }
}
