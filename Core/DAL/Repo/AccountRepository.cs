/*
 * Keeps the balances of the bank's own accounts and a table of outgoing SMS. An SMS passes through
 * three steps: Queue stores it as pending, GetPendingSmsAndUpdateStatus hands out a batch and
 * marks it taken, and UpdateSms records the reply, found by RequestId. Each public method catches
 * its exceptions and reports its outcome through SetSuccess, SetNotFound or SetError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.DAL.EFTModel;

namespace Core.DAL.Repo
{
    public class AccountRepository : RepositoryBase
    {
        /// <summary>
        /// The status values of an Sm row while it waits and after a batch has taken it.
        /// </summary>
        private const short SmsPending = 0;
        private const short SmsTaken = 1;

        /// <summary>
        /// Sets the balance of one of the bank's own accounts (BankAccounts).
        /// </summary>
        public void UpdateBalance(string account, decimal balance, string type, DateTime time)
        {
            try
            {
                // Only the first row with that number is updated.
                var item = DB.BankAccounts.FirstOrDefault(a => a.Number == account);
                if (item == null)
                {
                    SetNotFound("Account " + account);
                    return;
                }
                item.Balance = balance;
                item.BalanceType = type;
                item.BalanceTime = time;
                DB.SaveChanges();
                SetSuccess("Balance Updated for: " + account);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        /// <summary>
        /// Queues an SMS to the mobile registered for the account.
        /// </summary>
        public void InsertSmsByAcc(string account, string text)
        {
            try
            {
                var mobile = DB.AccountMobiles.FirstOrDefault(a => a.AccountNumber == account);
                // A row with a blank mobile counts as missing, so nothing is queued.
                if (mobile == null || string.IsNullOrWhiteSpace(mobile.Mobile))
                {
                    SetNotFound("Mobile of Account " + account);
                    return;
                }
                Queue(mobile.Mobile, account, text);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        public void InsertSms(string mobile, string text)
        {
            try
            {
                // Account stays null because only the mobile number is known.
                Queue(mobile, null, text);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        /// <summary>
        /// Takes up to count pending SMS, oldest first, and marks them taken before returning them.
        /// </summary>
        public List<Sm> GetPendingSmsAndUpdateStatus(int count)
        {
            try
            {
                // Returns pending rows ordered by Id, at most count of them; a count of 0 gives an
                // empty list.
                var pending = DB.Sms.Where(a => a.Status == SmsPending).OrderBy(a => a.Id).Take(count).ToList();
                foreach (var sms in pending)
                    sms.Status = SmsTaken;
                // The batch is marked taken in the same save, so a later call skips these rows.
                DB.SaveChanges();
                SetSuccess("Pending SMS Taken: " + pending.Count);
                return pending;
            }
            catch (Exception ex)
            {
                SetError(ex);
                // On failure an empty list comes back, the same as when nothing is pending; only
                // the error state tells the two apart.
                return new List<Sm>();
            }
        }

        public void UpdateSms(string requestId, string responseId, string statusPrime, string errorCode, string channel, short status)
        {
            try
            {
                var sms = DB.Sms.FirstOrDefault(a => a.RequestId == requestId);
                if (sms == null)
                {
                    SetNotFound("SMS " + requestId);
                    return;
                }
                sms.ResponseId = responseId;
                sms.StatusPrime = statusPrime;
                sms.ErrorCode = errorCode;
                sms.Channel = channel;
                sms.Status = status;
                // Uses local time, like CreationTime in Queue.
                sms.ResponseTime = DateTime.Now;
                DB.SaveChanges();
                SetSuccess("SMS Updated: " + requestId);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
        }

        private void Queue(string mobile, string account, string text)
        {
            // RequestId is "SMS", then 15 digits of local time to the millisecond, then 6 hex
            // digits of a new Guid: 24 characters in all. The Guid part separates two SMS queued
            // in the same millisecond.
            var sms = new Sm
            {
                RequestId = "SMS" + DateTime.Now.ToString("yyMMddHHmmssfff") + Guid.NewGuid().ToString("N").Substring(0, 6),
                Receiver = mobile,
                Account = account,
                Text = text,
                Status = SmsPending,
                CreationTime = DateTime.Now
            };
            DB.Sms.Add(sms);
            DB.SaveChanges();
            SetSuccess("SMS Queued: " + sms.RequestId);
        }
    }
}
