/*
 * Writes the message and settlement records of the payment exchange through the context DB, which
 * comes from RepositoryBase, and reports each outcome in IsError and Message instead of throwing.
 * The two inserts with child rows save the parent first, then stamp its Id on every child, then
 * save again. AddReqResponse opens a request row that UpdateReqResponse later finds by RequestId
 * and completes with the answer. GetLastBalanceQueryMessage reads the RequestTime of those rows to
 * find the latest balance enquiry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.DAL.EFTModel;
using Core.Utilities;

namespace Core.DAL.Repo
{
    public class MessageRepository : RepositoryBase
    {
        /// <summary>
        /// The response must be saved before the events, because the Id stamped on each event is
        /// only filled in by the first SaveChanges. If the second save fails, the response row
        /// stays stored without events and Message holds the error.
        /// </summary>
        public void InsertSettlementDayResponse(SettResponse response, List<SettEvent> events)
        {
            try
            {
                DB.SettResponses.Add(response);
                DB.SaveChanges();
                // An empty events list adds nothing, and success is still reported.
                foreach (var item in events)
                    item.SettResponseId = response.Id;
                DB.SettEvents.AddRange(events);
                DB.SaveChanges();
                SetSuccess("Settlement Day Response Inserted: " + response.ResponseMsgId);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        /// <summary>
        /// Stores the answer to a request we sent; Item_Not_Found when no request has that id.
        /// </summary>
        public void UpdateReqResponse(string requestId, string code, string reason, short response)
        {
            try
            {
                // Only the first row with that RequestId is updated if more than one exists.
                var request = DB.ReqResponses.FirstOrDefault(a => a.RequestId == requestId);
                if (request == null)
                {
                    SetNotFound("Request " + requestId);
                    return;
                }
                request.Response = response;
                request.ResponseCode = code;
                request.ResponseReason = reason;
                // Local clock time, the same clock that AddReqResponse uses for RequestTime, so
                // the two times can be compared.
                request.ResponseTime = DateTime.Now;
                DB.SaveChanges();
                SetSuccess("Response Saved for Request " + requestId);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        /// <summary>
        /// For a balance enquiry, eventType is (short)EventType.BalanceEnquiry, which is 1;
        /// GetLastBalanceQueryMessage looks only at rows with that value.
        /// </summary>
        public void AddReqResponse(string requestId, short eventType)
        {
            try
            {
                DB.ReqResponses.Add(new ReqResponse { RequestId = requestId, EventType = eventType, RequestTime = DateTime.Now });
                DB.SaveChanges();
                SetSuccess("Request Saved: " + requestId);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        /// <summary>
        /// The time of the last balance enquiry sent, DateTime.MinValue when there is none.
        /// </summary>
        public DateTime GetLastBalanceQueryMessage()
        {
            try
            {
                // The success path does not call SetSuccess, so IsError is cleared here, and
                // Message keeps whatever the last call left in it.
                IsError = false;
                var eventType = (short)EventType.BalanceEnquiry;
                // The cast to DateTime? makes Max over zero rows give null instead of throwing,
                // and ?? then turns that null into DateTime.MinValue.
                return DB.ReqResponses.Where(a => a.EventType == eventType)
                    .Select(a => (DateTime?)a.RequestTime).Max() ?? DateTime.MinValue;
            }
            catch (Exception ex)
            {
                SetError(ex);
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Incoming and outgoing messages share one table and are told apart by isIncoming.
        /// MessageTime is the time passed in, not the clock at insert.
        /// </summary>
        public void InsertMessage(string code, string text, string reference, bool isIncoming, DateTime time)
        {
            try
            {
                DB.IncomingMessages.Add(new IncomingMessage { Code = code, Text = text, Reference = reference, IsIncoming = isIncoming, MessageTime = time });
                DB.SaveChanges();
                SetSuccess("Message Inserted: " + reference);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        /// <summary>
        /// Stores a camt.053 statement: its balances and its entries.
        /// </summary>
        public void InsertSettlementReport(string account, BankAccountBalance balance, List<BankAccountEntry> entries)
        {
            try
            {
                // The account argument replaces any AccountNumber already on the balance.
                balance.AccountNumber = account;
                DB.BankAccountBalances.Add(balance);
                DB.SaveChanges();
                // Each entry takes the balance Id that the first SaveChanges filled in. If the
                // entries fail to save, the balance row stays stored.
                foreach (var entry in entries)
                    entry.BankAccountBalanceId = balance.Id;
                DB.BankAccountEntries.AddRange(entries);
                DB.SaveChanges();
                SetSuccess("Settlement Report Inserted for: " + account);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        /// <summary>
        /// The 052 report is stored as a single balance row, with no entries.
        /// </summary>
        public void InsertSettlementReport052(string account, BankAccountBalance052 balance)
        {
            try
            {
                balance.AccountNumber = account;
                DB.BankAccountBalance052s.Add(balance);
                DB.SaveChanges();
                SetSuccess("Account Report Inserted for: " + account);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }
    }
}
