/*
 * Turns a camt.054 debit/credit notification into status updates, confirmation records, mails and
 * SMS. Process walks every notification and joins the results. ProcessNotification reads only the
 * first transaction detail of the first entry and branches on its debit/credit indicator. A debit
 * is first matched to an outward item by TxId; without one, and for every credit, the inward item
 * found by TxId and InstrId decides whether a new confirmation is inserted. The repositories share
 * the outward repository's DB, and errors inside a notification become its returned text rather
 * than an exception.
 */
namespace RtgsFileProcessor.Process
{
    using Core.DAL.Entities;
    using Core.DAL.Repo;
    using Core.Mailer;
    using Core.Utilities;
    using RtgsFileProcessor.Util;
    using System;
    using Core.i20022.camt05400104;
    using System.Linq;

    public class ProcessCamt054
    {
        public static string Process(Core.i20022.camt05400104.Document doc)
        {
            string response = string.Empty;
            // An empty notification list throws to the caller. With notifications A and B the
            // result is "A :: B".
            if (doc.BkToCstmrDbtCdtNtfctn.Ntfctn.Count() < 1) throw new Exception("Ntfctn not found");
            var ntfctns = doc.BkToCstmrDbtCdtNtfctn.Ntfctn.ToList();
            foreach (var item in ntfctns)
                response += (response.Length > 0 ? " :: " : "") + ProcessNotification(item, doc);

            return response;
        }
        /// <summary>
        /// Every exception is caught and its message returned, so one bad notification does not
        /// stop the others in Process.
        /// </summary>
        private static string ProcessNotification(AccountNotification7 ntfctn, Core.i20022.camt05400104.Document doc)
        {
            try
            {
                if (ntfctn.Ntry.Count() < 1) throw new Exception("Ntry not found");
                if (ntfctn.Ntry[0].NtryDtls.Count() < 1) throw new Exception("NtryDtls not found");
                // Later entries, details and transactions in the notification are not read.
                var trans = ntfctn.Ntry[0].NtryDtls[0].TxDtls[0];

                var txId = trans.Refs.TxId;
                var insId = trans.Refs.InstrId;
                var tranRepo = new OutwardTransRepo();
                var inTranRepo = new InwardTransRepo { DB = tranRepo.DB };
                var accRepo = new AccountRepository { DB = tranRepo.DB };

                if (trans.CdtDbtInd == CreditDebitCode.DBIT)
                {
                    var parked = tranRepo.GetEdrOutByTxId(txId);
                    if (parked != null)
                    {
                        // For T24 regular payments the status is set first and mails and SMS
                        // follow. The returned text starts with the repository's status message.
                        if (ProcessConstants.CbsName.Equals("T24") && (parked.ItemType == (int)EdrItemType.RegularPayment))
                        {
                            tranRepo.UpdateEdrOutStatusByTxId(txId, OutItemStatus.SuccessConfirmationReceived);
                            if (tranRepo.IsError) { throw new Exception(tranRepo.Message); }
                            var resp = tranRepo.Message;
                            // LVP's numeric value, padded to three digits, is compared with
                            // CategoryPurpose; a value of 5 would give "005". Matching items get
                            // no mail or SMS.
                            if (!parked.CategoryPurpose.Equals(TransactionCodeRtgs.LVP.ToString("D").PadLeft(3, '0')))
                            {
                                var t24Acc = T24.GetAccount(parked.SenderAccount);
                                var extraData = tranRepo.GetEdroutExtraItemById(parked.EdrOutId);
                                var otherBranch = new BranchRepo { DB = tranRepo.DB }.GetBranchByRoutingNumber(parked.OtherBranch);

                                var msData = new MailingModel
                                {
                                    TransactionId = parked.TransactionId,
                                    BankName = otherBranch != null ? otherBranch.Bank.BankName : "",
                                    BranchName = otherBranch != null ? otherBranch.BranchName : "",
                                    TransactionReceiverName = parked.ReceiverName,
                                    TransactionAccountNumber = parked.ReceiverAccount,
                                    TransactionReference = parked.CbsTxIdParking,
                                    InitiationDate = parked.CreationDate,
                                    TransactionAmount = parked.Amount,
                                    TransactionCurrency = parked.Currency
                                };
                                // The sender address comes from the stored extra data when
                                // present, otherwise from the T24 account, otherwise it is empty.
                                var senderMail = extraData != null && !string.IsNullOrEmpty(extraData.SenderEmail) ? extraData.SenderEmail : (t24Acc.Success ? t24Acc.Email : "");
                                msData.MailReceiverName = parked.SenderName;
                                msData.MailReceiverEmailAddress = senderMail;

                                // Both mails are sent before t24Acc.Success is checked. A failed
                                // account lookup still sends them and then returns the lookup
                                // error.
                                MailDistributor.SendMailToSpecific(msData, MailingType.EntrySuccessSender);

                                string receiverMail = "";
                                if (extraData == null || string.IsNullOrEmpty(extraData.ReceiverEmail))
                                {
                                    var t24Rec = T24.GetAccount(parked.ReceiverAccount);
                                    receiverMail = t24Rec.Success ? t24Rec.Email : "";
                                }
                                else
                                {
                                    receiverMail = extraData.ReceiverEmail;
                                }
                                // The receiver mail copies the sender mail's data and adds the
                                // originator bank and the receiver address, which is found the
                                // same way as the sender's.
                                MailingModel data = new MailingModel(msData)
                                {
                                    Originator = parked.Branch != null ? parked.Branch.Bank.BankName : "",
                                    MailReceiverName = parked.ReceiverName,
                                    MailReceiverEmailAddress = receiverMail
                                };
                                MailDistributor.SendMailToSpecific(data, MailingType.ForwardReceiver);

                                if (!t24Acc.Success)
                                    return t24Acc.ErrorMessage + ": GetAcc Failed";
                                else
                                {
                                    // A balance that does not parse leaves 0. The "#.##" format
                                    // drops trailing zeros and shows zero as an empty string, so
                                    // 1500 gives "1500" and 12.50 gives "12.5".
                                    decimal bal = new decimal(0);
                                    decimal.TryParse(t24Acc.Balance, out bal);
                                    accRepo.InsertSmsByAcc(parked.SenderAccount,
                                    string.Format(ProcessConstants.SmsOut, parked.Currency, parked.Amount.ToString("#.##"), parked.SenderAccount.MaskAccNo(), DateTime.Now.ToString("dd/MM/yy"),
                                    bal.ToString("#.##")));
                                }

                                // An SMS insert error is reported in the returned text, not
                                // thrown.
                                if (accRepo.IsError)
                                    return resp + ". SMS Failed:" + accRepo.Message;
                                return resp + ". SMS OK";
                            }
                            return resp + ". SMS Not needed";
                        }
                        else
                        if ((parked.ItemType == (int)EdrItemType.RegularPayment) || (parked.ItemType == (int)EdrItemType.RegularInvestment))
                        {
                            // Non-T24 regular payments, and regular investments under any CBS,
                            // only get the status update. A parked item of any other type falls
                            // through to the final throw and returns "Invalid 'CdtDbtInd'".
                            tranRepo.UpdateEdrOutStatusByTxId(txId, OutItemStatus.SuccessConfirmationReceived);
                            if (tranRepo.IsError) { throw new Exception(tranRepo.Message); }
                            return tranRepo.Message;
                        }
                    }
                    else
                    {
                        // With no outward item, the debit is checked against inward items that
                        // have the same TxId and InstrId.
                        var defBranch = new BranchRepo { DB = tranRepo.DB }.GetDefaultBranch(ProcessConstants.OwnBankCode);
                        var itemCopy = inTranRepo.GetEdrInByTxIdAndInsId(txId, insId);
                        if (itemCopy != null)
                        {
                            // A return item is marked confirmed together with its return child. A
                            // direct debit counts as a duplicate and throws. A low-value payment
                            // gets a new debit confirmation linked to it. Other types fall through
                            // to the final throw.
                            if (itemCopy.ItemType == (int)EdrItemType.Return)
                            {
                                inTranRepo.UpdateEdrStatusWithReturnChild(itemCopy.EdrInId, InItemStatus.SuccessConfirmationReceived, InItemStatus.ReturnOKConfirmReceived);
                                if (inTranRepo.IsError) { throw new Exception(inTranRepo.Message); }
                                return inTranRepo.Message;
                            }
                            else if (itemCopy.ItemType == (int)EdrItemType.DirectDebit)
                            {
                                throw new Exception("Duplicate Direct Debit with TxId: " + txId);
                            }
                            else if (itemCopy.ItemType == (int)EdrItemType.IncomingLowValuePayment)
                            {
                                // The account id and the creditor id are each cast to one ISO
                                // choice type. Any other choice throws InvalidCastException, which
                                // comes back as the message.
                                inTranRepo.InsertNewDebitConfirmation(defBranch, ((GenericAccountIdentification1)ntfctn.Acct.Id.Item).Id,
                                                                ((OrganisationIdentification8)trans.RltdPties.Cdtr.Id.Item).AnyBIC,
                                                                doc.BkToCstmrDbtCdtNtfctn.GrpHdr.MsgId,
                                                                trans.Refs.TxId, trans.Refs.EndToEndId,
                                                                trans.Refs.InstrId, trans.Amt.Value,
                                                                trans.Amt.Ccy,
                                                                ntfctn.Ntry[0].ValDt.Item,
                                                                DateTime.Now, ProcessConstants.BBCode, itemCopy);
                                if (inTranRepo.IsError) { throw new Exception(inTranRepo.Message); }
                                return inTranRepo.Message;
                            }
                        }
                        else
                        {
                            // Without any inward copy, the confirmation is inserted unlinked, with
                            // null as the copy.
                            inTranRepo.InsertNewDebitConfirmation(defBranch, ((GenericAccountIdentification1)ntfctn.Acct.Id.Item).Id,
                                                                ((OrganisationIdentification8)trans.RltdPties.Cdtr.Id.Item).AnyBIC,
                                                                doc.BkToCstmrDbtCdtNtfctn.GrpHdr.MsgId,
                                                                trans.Refs.TxId, trans.Refs.EndToEndId,
                                                                trans.Refs.InstrId, trans.Amt.Value,
                                                                trans.Amt.Ccy,
                                                                ntfctn.Ntry[0].ValDt.Item,
                                                                DateTime.Now, ProcessConstants.BBCode, null);
                            if (inTranRepo.IsError) { throw new Exception(inTranRepo.Message); }
                            return inTranRepo.Message;
                        }
                    }
                }
                else if (trans.CdtDbtInd == CreditDebitCode.CRDT)
                {
                    // A credit is inserted only when no inward copy exists, and it carries the
                    // debtor's BIC and the notification account's id.
                    var defBranch = new BranchRepo { DB = tranRepo.DB }.GetDefaultBranch(ProcessConstants.OwnBankCode);
                    var itemCopy = inTranRepo.GetEdrInByTxIdAndInsId(txId, insId);
                    if (itemCopy == null)
                    {
                        inTranRepo.InsertNewCreditConfirmation(defBranch, ((OrganisationIdentification8)trans.RltdPties.Dbtr.Id.Item).AnyBIC,
                                                                doc.BkToCstmrDbtCdtNtfctn.GrpHdr.MsgId,
                                                                trans.Refs.TxId, trans.Refs.EndToEndId,
                                                                trans.Refs.InstrId, trans.Amt.Value,
                                                                trans.Amt.Ccy,
                                                                ntfctn.Ntry[0].ValDt.Item,
                                                                DateTime.Now, ((GenericAccountIdentification1)ntfctn.Acct.Id.Item).Id);
                        if (inTranRepo.IsError) { throw new Exception(inTranRepo.Message); }
                        return inTranRepo.Message;
                    }
                    else
                    if (itemCopy.ItemType == (int)EdrItemType.ILF)
                        return "ILF Cr Confirmation Received";
                    else
                        return "Item copy has already been received";
                }

                // Reached for an indicator other than DBIT or CRDT and for the unmatched item
                // types above; the catch turns it into the returned text.
                throw new Exception("Invalid 'CdtDbtInd'");
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
