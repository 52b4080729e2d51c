/*
 * Stores each statement of a camt.053 bank-to-customer message as a balance record and its
 * entries, one repository insert per statement. For each statement it reads the account id,
 * sequence number and page number. It then picks the closing available, closing booked, previously
 * closed booked and proprietary "RESV" balances, each with a credit flag. Each report entry
 * becomes a row carrying its amount, status, bank transaction code and references. Each statement
 * gets a success or error line in a log text, and that text is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.i20022.camt05300104;
using Core.DAL.Repo;
using  Core.DAL.EFTModel;

namespace RtgsFileProcessor.Process
{
    public class ProcessCamt053
    {
        public static string Process(Core.i20022.camt05300104.Document doc)
        {
            string logMessage = "";
            string acct_id = "N/A";
            MessageRepository rp = new MessageRepository();
            AccountStatement4[] stmts = doc.BkToCstmrStmt.Stmt;
            foreach (var stmt in stmts)
            {
                // Each statement is processed inside its own try, so a failure is logged and the
                // remaining statements still run.
                try
                {
                    DateTime creDT = stmt.CreDtTm;
                    // If the account id is not a GenericAccountIdentification1, the as-cast gives
                    // null and the property access throws into the catch. acct_id keeps the
                    // previous statement's value until this line succeeds.
                    acct_id = (stmt.Acct.Id.Item as GenericAccountIdentification1).Id;
                    decimal dSeqNum = stmt.ElctrncSeqNb;
                    string statementId = stmt.Id;
                    // A statement without pagination counts as page 1; otherwise the page number
                    // text is converted to an int.
                    int intPageNo = stmt.StmtPgntn == null ? 1 : Convert.ToInt32(stmt.StmtPgntn.PgNb);

                    decimal? amountCLAV = null,
                        amountCLBD = null,
                        amountPRCD = null,
                        amountRESV = null;
                    bool typeCLAV = false,
                        typeCLBD = false,
                        typePRCD = false,
                        typeRESV = false;
                    DateTime dtTo = DateTime.MinValue;
                    var balances = stmt.Bal;
                    foreach (var bal in balances)
                    {
                        // dtTo ends up as the date of the last balance in the list, and it is used
                        // for the record and for every entry.
                        dtTo = bal.Dt.Item;
                        var tp = bal.Tp.CdOrPrtry.Item;
                        // The balance type item holds either a BalanceType12Code enum value or a
                        // proprietary string, so the runtime type picks the branch. If the same
                        // type appears twice, the later balance overwrites the earlier one.
                        if (tp.GetType() == typeof(BalanceType12Code))
                        {
                            var balanceType = (BalanceType12Code)tp;
                            if (balanceType == BalanceType12Code.CLAV)
                            {
                                amountCLAV = bal.Amt.Value;
                                // Any indicator other than DBIT counts as credit, so true means
                                // credit.
                                typeCLAV = bal.CdtDbtInd != CreditDebitCode.DBIT;
                            }
                            else if (balanceType == BalanceType12Code.CLBD)
                            {
                                amountCLBD = bal.Amt.Value;
                                typeCLBD = bal.CdtDbtInd != CreditDebitCode.DBIT;
                            }
                            else if (balanceType == BalanceType12Code.PRCD)
                            {
                                amountPRCD = bal.Amt.Value;
                                typePRCD = bal.CdtDbtInd != CreditDebitCode.DBIT;
                            }
                        }
                        else
                        {
                            var proprType = (string)tp;
                            if (proprType == "RESV")
                            {
                                amountRESV = bal.Amt.Value;
                                typeRESV = bal.CdtDbtInd != CreditDebitCode.DBIT;
                            }
                        }
                    }

                    // The decimal sequence number is cast to long, which drops any fraction. The
                    // opening and forward balance fields are always stored as empty or false.
                    BankAccountBalance balanceObj = new BankAccountBalance
                    {
                        SeqNum = (long)dSeqNum,
                        AmountCLAV = amountCLAV,
                        AmountCLBD = amountCLBD,
                        AmountPRCD = amountPRCD,
                        AmountRESV = amountRESV,
                        TypeCLAV = typeCLAV,
                        TypeCLBD = typeCLBD,
                        TypePRCD = typePRCD,
                        TypeRESV = typeRESV,
                        TypeOPBD = false,
                        TypeFWAV = false,
                        AmountOPBD = null,
                        DateBalance = dtTo,
                        CreationTime = creDT,
                        StatementId = statementId,
                        PageNo = intPageNo
                    };

                    List<BankAccountEntry> entries = new List<BankAccountEntry>();
                    // A statement with no entries uses an empty array, so the loop is skipped and
                    // only the balance is inserted.
                    ReportEntry4[] ntries = stmt.Ntry ?? new ReportEntry4[] { };
                    foreach (var ent in ntries)
                    {
                        string TxId = "N/A", EndToEndId = "N/A", InstrId="N/A", AccSvcRef="N/A";
                        // References come only from the first transaction of the first
                        // entry-details block. If any part of that path is missing, all four
                        // values stay "N/A".
                        if (ent.NtryDtls?.FirstOrDefault()?.TxDtls?.FirstOrDefault() != null && ent.NtryDtls[0].TxDtls[0].Refs!=null)
                        {
                            var refs = ent.NtryDtls[0].TxDtls[0].Refs;
                            TxId = refs.TxId;
                            EndToEndId = refs.EndToEndId;
                            AccSvcRef = refs.AcctSvcrRef;
                            InstrId = refs.InstrId;
                        }
                        entries.Add(new BankAccountEntry
                        {
                            Amount = ent.Amt.Value,
                            Status = ent.Sts.ToString(),
                            DrCr = ent.CdtDbtInd != CreditDebitCode.DBIT,
                            DateBalance = dtTo,
                            TxCode = ent.BkTxCd.Prtry.Cd,
                            TxId = TxId,
                            EndToEndId = EndToEndId,
                            AccSvcRef=AccSvcRef, InstrId=InstrId
                        });
                    }
                    // Balance and entries are inserted together for the account. The repository
                    // signals failure through IsError rather than an exception.
                    rp.InsertSettlementReport(acct_id, balanceObj, entries);
                    if (rp.IsError)
                    {
                        logMessage += ("Settlement Report Insertion Error for: " + acct_id + " : " + rp.Message + "\r\n");
                    }
                    else
                    {
                        logMessage += ("Settlement Report Inserted for: " + acct_id + "\r\n");
                    }
                }
                catch(Exception ex)
                {
                    logMessage += ("Settlement Report Insertion Error for: " + acct_id + " : " + ex.Message + "\r\n");
                }
            }
            // The log holds one line per statement, each ending in "\r\n".
            return logMessage;
        }
    }
}
