/*
 * Reads banks and branches. Every lookup clears IsError before querying; on an exception it
 * reports through SetError and returns null or an empty collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.DAL.EFTModel;
using Core.DAL.Entities;
using Microsoft.EntityFrameworkCore;

namespace Core.DAL.Repo
{
    public class BranchRepo : RepositoryBase
    {
        /// <summary>
        /// Each bank by its code, with its SWIFT code and its default branch's routing number.
        /// </summary>
        public Dictionary<string, BankDetail> GetBankDetail()
        {
            try
            {
                IsError = false;
                // Default branches are read once and matched in memory, instead of being queried
                // once per bank.
                var defaults = DB.Branches.Where(a => a.IsDefault).ToList();
                // RoutingNo is null for a bank with no default branch, and is the first one found
                // when the bank has several.
                return DB.Banks.ToList().ToDictionary(a => a.BankCode, a => new BankDetail
                {
                    SwiftCode = a.SwiftCode,
                    RoutingNo = defaults.Where(b => b.BankCode == a.BankCode).Select(b => b.RoutingNumber).FirstOrDefault()
                });
            }
            catch (Exception ex)
            {
                SetError(ex);
                return new Dictionary<string, BankDetail>();
            }
        }

        public Branch GetDefaultBranch(string bankCode)
        {
            try
            {
                IsError = false;
                // Include loads the Bank with the branch, so callers can read its SwiftCode or
                // name; the result is null when the bank has no default branch.
                return DB.Branches.Include(a => a.Bank).FirstOrDefault(a => a.BankCode == bankCode && a.IsDefault);
            }
            catch (Exception ex)
            {
                SetError(ex);
                return null;
            }
        }

        public List<Bank> GetAllBanks()
        {
            try
            {
                IsError = false;
                return DB.Banks.ToList();
            }
            catch (Exception ex)
            {
                SetError(ex);
                return new List<Bank>();
            }
        }

        public Branch GetBranchByRoutingNumber(string routingNumber)
        {
            try
            {
                IsError = false;
                // Returns the first branch with that routing number, with its Bank, or null when
                // there is none.
                return DB.Branches.Include(a => a.Bank).FirstOrDefault(a => a.RoutingNumber == routingNumber);
            }
            catch (Exception ex)
            {
                SetError(ex);
                return null;
            }
        }

        /// <summary>
        /// The other bank's branch of a routing number.
        /// </summary>
        public Branch GetOtherBranchByRt(string routingNumber)
        {
            // Runs the same lookup as GetBranchByRoutingNumber, over the branches of every bank.
            return GetBranchByRoutingNumber(routingNumber);
        }
    }
}
