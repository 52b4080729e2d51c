/*
 * Reads and updates outward payment items, which are EdrOut rows, along with their extra email
 * data, on the context from RepositoryBase. Items are found by TransactionId or by EdrOutId.
 * Writers report through SetSuccess, SetNotFound or SetError. Readers clear IsError themselves and
 * return null both when no row exists and when the query fails, so IsError is the only way to tell
 * the two apart. InsertInwardReturn links a new Return row to its original through ParentId.
 * GetNextSeq goes past the entity model to run raw SQL on the same connection.
 */
using System;
using System.Linq;
using Core.DAL.EFTModel;
using Core.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Core.DAL.Repo
{
    public class OutwardTransRepo : RepositoryBase
    {
        public EdrOut GetEdrOutByTxId(string txId)
        {
            try
            {
                IsError = false;
                // Branch and its Bank are loaded eagerly so the caller can read them on the
                // returned item. Unlike InsertInwardReturn, this query has no ItemType filter.
                return DB.EdrOuts.Include(a => a.Branch).ThenInclude(b => b.Bank).FirstOrDefault(a => a.TransactionId == txId);
            }
            catch (Exception ex)
            {
                SetError(ex);
                return null;
            }
        }

        /// <summary>
        /// Sets the status of the outward item; a code or reason that is given is stored with it.
        /// </summary>
        public void UpdateEdrOutStatusByTxId(string txId, OutItemStatus status, string code = null, string reason = null, bool isStatusReport = false)
        {
            try
            {
                var item = DB.EdrOuts.FirstOrDefault(a => a.TransactionId == txId);
                if (item == null)
                {
                    SetNotFound("Outward Item " + txId);
                    return;
                }
                item.Status = (int)status;
                // A null code or reason keeps the stored value, while an empty string overwrites
                // it. For example, Rejected with isStatusReport gives the Message "Status Report:
                // Outward Item X Updated to Rejected".
                if (code != null) item.StatusCode = code;
                if (reason != null) item.StatusReason = reason;
                DB.SaveChanges();
                SetSuccess((isStatusReport ? "Status Report: " : "") + "Outward Item " + txId + " Updated to " + status);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        /// <summary>
        /// Records a return of an outward item: a Return row that pays the original sender back,
        /// with the original's branch, parties swapped.
        /// </summary>
        public EdrOut InsertInwardReturn(string orgnlTxId, DateTime settlementDate, string code, string reason, string rtrId, string msgId, string rmtInf)
        {
            try
            {
                // The original must not itself be a Return. Its Branch is loaded so the child can
                // point to the same branch entity.
                var original = DB.EdrOuts.Include(a => a.Branch).FirstOrDefault(a => a.TransactionId == orgnlTxId && a.ItemType != (int)EdrItemType.Return);
                if (original == null)
                {
                    SetNotFound("Original Outward Item " + orgnlTxId);
                    return null;
                }
                // The duplicate check throws into the catch below, so the caller gets null,
                // IsError true and Message "Duplicate Return: " followed by the return id.
                if (DB.EdrOuts.Any(a => a.TransactionId == rtrId && a.ItemType == (int)EdrItemType.Return))
                    throw new Exception("Duplicate Return: " + rtrId);

                // The return is stored as Accepted at once and carries the full original amount
                // and currency. Sender and receiver are swapped, so the money flows back to the
                // original sender. Only the date part of settlementDate is kept.
                var child = new EdrOut
                {
                    ItemType = (int)EdrItemType.Return,
                    Status = (int)OutItemStatus.Accepted,
                    StatusCode = code,
                    StatusReason = reason,
                    ParentId = original.EdrOutId,
                    BranchId = original.BranchId,
                    Branch = original.Branch,
                    OtherBranch = original.OtherBranch,
                    MsgId = msgId,
                    TransactionId = rtrId,
                    SenderName = original.ReceiverName,
                    SenderAccount = original.ReceiverAccount,
                    ReceiverName = original.SenderName,
                    ReceiverAccount = original.SenderAccount,
                    Amount = original.Amount,
                    Currency = original.Currency,
                    CreationDate = DateTime.Now,
                    SettlementDate = settlementDate.Date,
                    CategoryPurpose = original.CategoryPurpose,
                    RemittanceInfo = rmtInf
                };
                DB.EdrOuts.Add(child);
                DB.SaveChanges();
                SetSuccess("Inward Return " + rtrId + " Inserted for Outward Item " + orgnlTxId);
                return child;
            }
            catch (Exception ex)
            {
                SetError(ex);
                return null;
            }
        }

        /// <summary>
        /// Returns null when the item has no extra row.
        /// </summary>
        public EdrOutExtra GetEdroutExtraItemById(long edrOutId)
        {
            try
            {
                IsError = false;
                return DB.EdrOutExtras.FirstOrDefault(a => a.EdrOutId == edrOutId);
            }
            catch (Exception ex)
            {
                SetError(ex);
                return null;
            }
        }

        /// <summary>
        /// Looks up the extra row and creates one if none exists. Both emails are overwritten on
        /// every call, even with null.
        /// </summary>
        public void AddOrUpdateEdrOutExtraData(long edrOutId, string senderEmail, string receiverEmail)
        {
            try
            {
                var extra = DB.EdrOutExtras.FirstOrDefault(a => a.EdrOutId == edrOutId);
                if (extra == null)
                {
                    extra = new EdrOutExtra { EdrOutId = edrOutId };
                    DB.EdrOutExtras.Add(extra);
                }
                extra.SenderEmail = senderEmail;
                extra.ReceiverEmail = receiverEmail;
                DB.SaveChanges();
                SetSuccess("Extra Data Saved for: " + edrOutId);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        /// <summary>
        /// Sets only the status. The StatusCode and StatusReason already stored are left unchanged.
        /// </summary>
        public void UpdateEdrOutStatusById(long edrOutId, OutItemStatus status)
        {
            try
            {
                var item = DB.EdrOuts.FirstOrDefault(a => a.EdrOutId == edrOutId);
                if (item == null)
                {
                    SetNotFound("Outward Item Id " + edrOutId);
                    return;
                }
                item.Status = (int)status;
                DB.SaveChanges();
                SetSuccess("Outward Item Id " + edrOutId + " Updated to " + status);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        /// <summary>
        /// If no item has that id, nothing is written and Message reports Item Not Found.
        /// </summary>
        public void UpdateEdrOutCbsTxIdParking(long edrOutId, string cbsTxId)
        {
            try
            {
                var item = DB.EdrOuts.FirstOrDefault(a => a.EdrOutId == edrOutId);
                if (item == null)
                {
                    SetNotFound("Outward Item Id " + edrOutId);
                    return;
                }
                item.CbsTxIdParking = cbsTxId;
                DB.SaveChanges();
                SetSuccess("CBS Tx Id " + cbsTxId + " Saved for Outward Item Id " + edrOutId);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        /// <summary>
        /// The next value of the instruction id sequence.
        /// </summary>
        public string GetNextSeq()
        {
            try
            {
                // Uses the context's own connection, opening it only when it is closed, and leaves
                // it open afterwards.
                var connection = DB.Database.GetDbConnection();
                if (connection.State != System.Data.ConnectionState.Open)
                    connection.Open();
                using (var command = connection.CreateCommand())
                {
                    // nextval advances the database sequence instrseq on every call, even when the
                    // caller later discards the value.
                    command.CommandText = "SELECT nextval('instrseq')";
                    // The scalar result is returned as text and is also put into Message.
                    var next = Convert.ToString(command.ExecuteScalar());
                    SetSuccess(next);
                    return next;
                }
            }
            catch (Exception ex)
            {
                SetError(ex);
                return null;
            }
        }
    }
}
