/*
 * Handles each report in a camt.052 account report. It gathers the balances by type and the credit
 * and debit totals, stores them as a BankAccountBalance052 row, and then sets the account balance
 * from the closing booked (CLBD) amount. Each report is handled on its own, and a failure only
 * adds an error line before the loop moves on. The return value is the concatenation of one line
 * per report.
 */
using System;
using Core.i20022;
using Core.DAL.Repo;
using Core.DAL.EFTModel;
using Core.Utilities;
using Core.DAL.Entities;

namespace RtgsFileProcessor.Process
{
    public class ProcessCamt052
    {
        public static string Process(Core.i20022.camt05200104.Document doc)
        {
            string msg = "";
            // Declared outside the loop so the catch block can name the account. A failure before
            // the id is read reports the previous report's id, or N/A for the first report.
            string acId = "N/A";
            MessageRepository mr = new MessageRepository();
            AccountRepository ar = new AccountRepository();

            var reports = doc.BkToCstmrAcctRpt.Rpt;
            foreach (var report in reports)
            {
                try
                {
                    DateTime credt = report.CreDtTm;
                    // The cast accepts only the generic identification form. Any other account id
                    // type throws InvalidCastException, which the per-report catch records.
                    acId = ((Core.i20022.camt05200104.GenericAccountIdentification1)(report.Acct.Id.Item)).Id;
                    decimal eleSeq = report.ElctrncSeqNb;
                    // A null amount means that balance type was absent. Each matching boolean is
                    // true only for a credit balance.
                    decimal? balCLAV = null;
                    decimal? balCLBD = null;
                    decimal? balFWAV = null;
                    decimal? balRESV = null;
                    decimal? balOPBD = null;
                    bool balCLAVType = false;
                    bool balCLBDType = false;
                    bool balPRCDType = false;
                    bool balFWAVType = false;
                    bool balRESVType = false;
                    bool balOPBDType = false;

                    // After the loop this holds the date of the last balance entry. It stays
                    // MinValue when the report has no balances.
                    DateTime dtBal = DateTime.MinValue;

                    var bals = report.Bal;
                    foreach (var bal in bals)
                    {
                        dtBal = bal.Dt.Item;
                        object obj = bal.Tp.CdOrPrtry.Item;

                        // Coded types are matched on the enum, while RESV arrives as a proprietary
                        // string. If a type appears twice, the later entry overwrites the earlier
                        // one, and other codes are ignored.
                        if (obj.GetType() == typeof(Core.i20022.camt05200104.BalanceType12Code))
                        {
                            var code = (Core.i20022.camt05200104.BalanceType12Code)obj;

                            if (code == Core.i20022.camt05200104.BalanceType12Code.CLAV)
                            {
                                balCLAV = bal.Amt.Value;
                                balCLAVType = bal.CdtDbtInd == Core.i20022.camt05200104.CreditDebitCode.CRDT;
                            }
                            else if (code == Core.i20022.camt05200104.BalanceType12Code.CLBD)
                            {
                                balCLBD = bal.Amt.Value;
                                balCLBDType = bal.CdtDbtInd == Core.i20022.camt05200104.CreditDebitCode.CRDT;
                            }
                            else if (code == Core.i20022.camt05200104.BalanceType12Code.FWAV)
                            {
                                balFWAV = bal.Amt.Value;
                                balFWAVType = bal.CdtDbtInd == Core.i20022.camt05200104.CreditDebitCode.CRDT;
                            }
                            else if (code == Core.i20022.camt05200104.BalanceType12Code.OPBD)
                            {
                                balOPBD = bal.Amt.Value;
                                balOPBDType = bal.CdtDbtInd == Core.i20022.camt05200104.CreditDebitCode.CRDT;
                            }
                        }
                        else
                        {
                            var code = (string)obj;
                            if (code == "RESV")
                            {
                                balRESV = bal.Amt.Value;
                                balRESVType = bal.CdtDbtInd == Core.i20022.camt05200104.CreditDebitCode.CRDT;
                            }
                        }
                    }

                    decimal crAmt = 0;
                    decimal drAmt = 0;
                    int crCount = 0;
                    int drCount = 0;

                    if (report.TxsSummry != null)
                    {
                        if (report.TxsSummry.TtlCdtNtries != null)
                        {
                            // TryParse leaves the count at 0 when NbOfNtries is null or not
                            // numeric, so a bad count does not fail the report.
                            Int32.TryParse(report.TxsSummry.TtlCdtNtries.NbOfNtries, out crCount);
                            // A sum is copied only when SumSpecified is true, and otherwise the
                            // amount stays 0.
                            if (report.TxsSummry.TtlCdtNtries.SumSpecified)
                            {
                                crAmt = report.TxsSummry.TtlCdtNtries.Sum;
                            }
                        }

                        if (report.TxsSummry.TtlDbtNtries != null)
                        {
                            Int32.TryParse(report.TxsSummry.TtlDbtNtries.NbOfNtries, out drCount);
                            if (report.TxsSummry.TtlDbtNtries.SumSpecified)
                            {
                                drAmt = report.TxsSummry.TtlDbtNtries.Sum;
                            }
                        }
                    }

                    // The cast to long drops any fractional part of the sequence number.
                    var rep = new BankAccountBalance052()
                    {
                        SeqNum = (long)eleSeq,
                        AmountCLAV = balCLAV,
                        AmountCLBD = balCLBD,
                        AmountFWAV = balFWAV,
                        AmountRESV = balRESV,
                        AmountOPBD = balOPBD,
                        TypeCLAV = balCLAVType,
                        TypeCLBD = balCLBDType,
                        TypePRCD = balPRCDType,
                        TypeFWAV = balFWAVType,
                        TypeRESV = balRESVType,
                        TypeOPBD = balOPBDType,
                        DateBalance = dtBal,
                        CreationTime = credt,
                        CrAmount = crAmt,
                        CrCount = crCount,
                        DrAmount = drAmt,
                        DrCount = drCount
                    };

                    mr.InsertSettlementReport052(acId, rep);

                    // The account balance is changed only after the report row is stored. For
                    // example, a CLBD of 1500.00 marked as a debit becomes -1500.00.
                    if (mr.IsError)
                    {
                        msg += "Settlement Report Insertion Error for: " + acId + " : " + mr.Message + "\r\n";
                    }
                    else
                    {
                        // Without a CLBD balance, the account balance is set to 0; a debit CLBD
                        // is stored as a negative balance.
                        ar.UpdateBalance(acId, balCLBD == null ? 0 : (balCLBDType ? (decimal)balCLBD : -(decimal)balCLBD), String.Empty, DateTime.Now);
                        if (ar.IsError)
                        {
                            msg += "Balance Update Error for: " + acId + " : " + ar.Message + "\r\n";
                        }
                        else
                        {
                            msg += "Settlement Report Inserted & Balance Updated for: " + acId + "\r\n";
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are caught per report, so the reports that follow are still
                    // processed.
                    msg += "Settlement Report Insertion Error for: " + acId + " : " + ex.Message + "\r\n";
                }
            }
            return msg;
        }
    }
}
