/*
 * Writes the inward items kept in EdrIns: regular payments, credit and debit confirmations of our
 * account, and the status, return and CBS posting data set on them later. A credit can be
 * confirmed before its pacs.008 arrives. In that case InsertNewCreditConfirmation stores a row of
 * ItemType 50, and UpdateEdrIn, given that row as original, later turns it into the regular
 * payment. Returns and debit confirmations point to their parent row through ParentId.
 */
using System;
using System.Linq;
using Core.DAL.EFTModel;
using Core.Utilities;

namespace Core.DAL.Repo
{
    public class InwardTransRepo : RepositoryBase
    {
        /// <summary>
        /// ItemType of a credit confirmation (camt.054) whose pacs.008 has not come yet.
        /// </summary>
        private const int CreditConfirmationItemType = 50;

        /// <summary>
        /// ItemType of a debit of our account (camt.054) with no outward item behind it.
        /// </summary>
        private const int DebitConfirmationItemType = 51;

        public EdrIn GetEdrInByTxIdAndInsIdAndDate(string txId, string instrId, DateTime settlementDate, string msgId)
        {
            try
            {
                IsError = false;
                // Rows keep only the date part, so the argument is truncated to match: a
                // settlement at 14:30 compares as midnight of that day.
                var date = settlementDate.Date;
                return DB.EdrIns.FirstOrDefault(a => a.TransactionId == txId && a.InstructionId == instrId && a.SettlementDate == date);
            }
            catch (Exception ex)
            {
                SetError(ex);
                return null;
            }
        }

        public EdrIn GetEdrInByTxIdAndDate(string txId, DateTime settlementDate)
        {
            try
            {
                IsError = false;
                var date = settlementDate.Date;
                // Without the instruction id several rows can match; the first one found is
                // returned.
                return DB.EdrIns.FirstOrDefault(a => a.TransactionId == txId && a.SettlementDate == date);
            }
            catch (Exception ex)
            {
                SetError(ex);
                return null;
            }
        }

        public EdrIn GetEdrInByTxIdAndInsId(string txId, string instrId)
        {
            try
            {
                IsError = false;
                // Matches on any settlement date.
                return DB.EdrIns.FirstOrDefault(a => a.TransactionId == txId && a.InstructionId == instrId);
            }
            catch (Exception ex)
            {
                SetError(ex);
                return null;
            }
        }

        /// <summary>
        /// Stores an inward item; when original is given (a confirmation that came first), that
        /// row is completed instead of a new one being added.
        /// </summary>
        public EdrIn UpdateEdrIn(Branch ownBranch, string otherBic, string msgId, string txId, string endToEndId, string instrId,
            decimal amount, string currency, DateTime settlementDate, DateTime creationDate, string receiverAccount, string receiverName,
            string senderAccount, string senderName, string categoryPurpose, LocalInstrumentEnum localInstrument, string serviceLevel,
            EdrIn original, string createdBy, string receiverBranch, string senderBranch, int cbsStatus, string purpose)
        {
            try
            {
                // Reusing original keeps its EdrInId, so children that point to it through
                // ParentId stay linked.
                var item = original ?? new EdrIn();
                // Every field set below is overwritten, which turns a confirmation of ItemType 50
                // into a regular, accepted payment. ReturnCode, ReturnReason, Remarks, CbsTxId and
                // ParentId keep the values original had.
                item.ItemType = (int)EdrItemType.RegularPayment;
                item.Status = (int)InItemStatus.Accepted;
                // A null ownBranch leaves BranchId null.
                item.BranchId = ownBranch == null ? (int?)null : ownBranch.BranchId;
                item.OtherBic = otherBic;
                // Runs one Banks query per call; an unknown BIC is stored as OtherBank itself.
                item.OtherBank = BankCodeOf(otherBic);
                item.OtherRtNo = senderBranch;
                item.ReceiverBranch = receiverBranch;
                item.MsgId = msgId;
                item.TransactionId = txId;
                item.EndToEndId = endToEndId;
                item.InstructionId = instrId;
                item.Amount = amount;
                item.Currency = currency;
                // Stored as a date only, to match the lookups above.
                item.SettlementDate = settlementDate.Date;
                item.CreationDate = creationDate;
                item.ReceiverAccount = receiverAccount;
                item.ReceiverName = receiverName;
                item.SenderAccount = senderAccount;
                item.SenderName = senderName;
                item.CategoryPurpose = categoryPurpose;
                item.LocalInstrument = (int)localInstrument;
                item.ServiceLevel = serviceLevel;
                item.CreatedBy = createdBy;
                item.CbsStatus = cbsStatus;
                item.Purpose = purpose;
                // Only a new item is added. Changes to original are saved only when the context
                // behind DB tracks it, for example when it was read through this repository.
                if (original == null)
                    DB.EdrIns.Add(item);
                DB.SaveChanges();
                SetSuccess("Inward Item " + txId + (original == null ? " Inserted" : " Completed its Confirmation"));
                return item;
            }
            catch (Exception ex)
            {
                SetError(ex);
                return null;
            }
        }

        /// <summary>
        /// Sets the status of the returns sent for the inward item with the given id.
        /// </summary>
        public void UpdateOutRetStatusByParentTxId(string parentTxId, InItemStatus status, string code, string reason)
        {
            try
            {
                // Joins each row whose TransactionId is parentTxId to the rows whose ParentId is
                // its EdrInId: a parent with EdrInId 10 and TransactionId T1 yields every row with
                // ParentId 10.
                var returns = (from parent in DB.EdrIns
                               join child in DB.EdrIns on parent.EdrInId equals child.ParentId
                               where parent.TransactionId == parentTxId
                               select child).ToList();
                // With no child row, nothing is saved and NotFound is reported.
                if (!returns.Any())
                {
                    SetNotFound("Outward Return of " + parentTxId);
                    return;
                }
                foreach (var item in returns)
                {
                    // Every matched return gets the same status, code and reason.
                    item.Status = (int)status;
                    item.ReturnCode = code;
                    item.ReturnReason = reason;
                }
                DB.SaveChanges();
                SetSuccess("Outward Return of " + parentTxId + " Updated to " + status);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        public void UpdateEdrStatusWithReturnChild(long edrInId, InItemStatus status, InItemStatus childStatus)
        {
            try
            {
                var item = DB.EdrIns.FirstOrDefault(a => a.EdrInId == edrInId);
                if (item == null)
                {
                    SetNotFound("Inward Item Id " + edrInId);
                    return;
                }
                item.Status = (int)status;
                // The children change in the same save as the parent, so both statuses are written
                // together; an item with no children still gets its own status.
                foreach (var child in DB.EdrIns.Where(a => a.ParentId == edrInId))
                    child.Status = (int)childStatus;
                DB.SaveChanges();
                SetSuccess("Inward Item Id " + edrInId + " Updated to " + status + " with its Return " + childStatus);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        /// <summary>
        /// Records a debit of our account; an inward copy it belongs to is its parent. The
        /// counterparty is the creditor's bank, or the central bank when the BIC is not known.
        /// </summary>
        public void InsertNewDebitConfirmation(Branch ownBranch, string account, string creditorBic, string msgId, string txId, string endToEndId,
            string instrId, decimal amount, string currency, DateTime valueDate, DateTime creationDate, string bbCode, EdrIn copy)
        {
            try
            {
                // BankCodeOf returns the BIC itself when no bank carries it. Equality with
                // creditorBic therefore marks an unknown BIC, and bbCode is stored instead.
                var code = BankCodeOf(creditorBic);
                // Our account is stored as SenderAccount because it was debited; ParentId links
                // the row to copy when one is given.
                DB.EdrIns.Add(new EdrIn
                {
                    ItemType = DebitConfirmationItemType,
                    Status = (int)InItemStatus.SuccessConfirmationReceived,
                    BranchId = ownBranch == null ? (int?)null : ownBranch.BranchId,
                    OtherBic = creditorBic,
                    OtherBank = code == creditorBic ? bbCode : code,
                    MsgId = msgId,
                    TransactionId = txId,
                    EndToEndId = endToEndId,
                    InstructionId = instrId,
                    Amount = amount,
                    Currency = currency,
                    SettlementDate = valueDate.Date,
                    CreationDate = creationDate,
                    SenderAccount = account,
                    ParentId = copy == null ? (long?)null : copy.EdrInId
                });
                DB.SaveChanges();
                SetSuccess("Debit Confirmation Inserted for: " + txId);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        /// <summary>
        /// Records a credit of our account that came before its pacs.008; the pacs.008 completes
        /// this row (UpdateEdrIn with it as original).
        /// </summary>
        public void InsertNewCreditConfirmation(Branch ownBranch, string debtorBic, string msgId, string txId, string endToEndId, string instrId,
            decimal amount, string currency, DateTime valueDate, DateTime creationDate, string account)
        {
            try
            {
                // Our account is the ReceiverAccount; the sender fields stay empty until the
                // pacs.008 completes the row.
                DB.EdrIns.Add(new EdrIn
                {
                    ItemType = CreditConfirmationItemType,
                    Status = (int)InItemStatus.SuccessConfirmationReceived,
                    BranchId = ownBranch == null ? (int?)null : ownBranch.BranchId,
                    OtherBic = debtorBic,
                    OtherBank = BankCodeOf(debtorBic),
                    MsgId = msgId,
                    TransactionId = txId,
                    EndToEndId = endToEndId,
                    InstructionId = instrId,
                    Amount = amount,
                    Currency = currency,
                    SettlementDate = valueDate.Date,
                    CreationDate = creationDate,
                    ReceiverAccount = account
                });
                DB.SaveChanges();
                SetSuccess("Credit Confirmation Inserted for: " + txId);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        /// <summary>
        /// Marks an inward item that could not be posted, with the return code and reason it is
        /// to be returned with.
        /// </summary>
        public void AddUpdateEdrInReturn(long edrInId, InItemStatus status, string code, string reason, string user, string remarks, int cbsStatus)
        {
            try
            {
                // Only an existing row is changed; nothing is inserted when the id is unknown.
                var item = DB.EdrIns.FirstOrDefault(a => a.EdrInId == edrInId);
                if (item == null)
                {
                    SetNotFound("Inward Item Id " + edrInId);
                    return;
                }
                item.Status = (int)status;
                item.ReturnCode = code;
                item.ReturnReason = reason;
                item.CreatedBy = user;
                item.Remarks = remarks;
                item.CbsStatus = cbsStatus;
                DB.SaveChanges();
                SetSuccess("Inward Item Id " + edrInId + " Marked " + status);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        public void UpdateCbsTxId(long edrInId, string cbsTxId, int cbsStatus)
        {
            try
            {
                var item = DB.EdrIns.FirstOrDefault(a => a.EdrInId == edrInId);
                if (item == null)
                {
                    SetNotFound("Inward Item Id " + edrInId);
                    return;
                }
                // Both values replace whatever an earlier posting left on the row.
                item.CbsTxId = cbsTxId;
                item.CbsStatus = cbsStatus;
                DB.SaveChanges();
                SetSuccess("CBS Tx Id " + cbsTxId + " Saved for Inward Item Id " + edrInId);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        /// <summary>
        /// The bank code of a SWIFT code, or the SWIFT code itself when no bank has it.
        /// </summary>
        private string BankCodeOf(string bic)
        {
            // Returns the first bank with that SWIFT code; a BIC that no Bank row carries comes
            // back unchanged.
            var bank = DB.Banks.FirstOrDefault(a => a.SwiftCode == bic);
            return bank == null ? bic : bank.BankCode;
        }
    }
}
