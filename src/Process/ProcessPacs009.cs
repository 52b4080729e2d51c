/*
 * Processes an incoming pacs.009 financial-institution credit transfer in one of three ways. A
 * group-level "RTGS_NCLS" local instrument marks a net-settlement item. The transaction in which
 * this bank is creditor or debtor is then stored as an inward record, with a signed amount.
 * Otherwise only the first transaction is read. An "RTGS_RETN" instrument records an inward return
 * from ids carried in the instructions for the next agent. Anything else is stored as an inward
 * credit confirmation. All repositories share the DB object of the outward repository. Every error
 * is caught: isError is set to true and the exception message is returned instead of being thrown.
 */
using RtgsFileProcessor.Util;
using System;
using System.Linq;
using RtgsFileProcessor.Process;
using Core.i20022.pacs00900104;
using Core.DAL.Repo;
using Core.DAL.EFTModel;
using Core.Utilities;
using Core.DAL.Entities;

namespace RtgsFileProcessor.Process
{
    public class ProcessPacs009
    {
        public static string Process(Document doc, BankDetail own, out bool isError)
        {
            OutwardTransRepo outw = new OutwardTransRepo();
            isError = false;
            bool isPacs002Needed = false;
            try
            {
                // Any failure in this check, such as a null step in the path or an item that is
                // not a string, falls back to false. The comparison ignores case.
                isPacs002Needed = (doc.FICdtTrf.GrpHdr.PmtTpInf.LclInstrm.Item as string).Equals("RTGS_NCLS", StringComparison.CurrentCultureIgnoreCase);
            }
            catch (Exception)
            {
                isPacs002Needed = false;
            }
            if (isPacs002Needed)
            {
                try
                {
                    CreditTransferTransaction8 txa = null;
                    bool isCredit = true;
                    string imad = "", omad = "", dr_acc = "", cr_acc = "";
                    // The first transaction in which this bank's BIC is the creditor or the debtor
                    // wins. The counterparty's BIC goes into imad.
                    foreach (var item in doc.FICdtTrf.CdtTrfTxInf.ToList())
                    {
                        if (item.Cdtr.FinInstnId.BICFI.Equals(own.SwiftCode))
                        {
                            txa = item;
                            isCredit = true;
                            imad = item.Dbtr.FinInstnId.BICFI;
                            cr_acc = (txa.CdtrAcct.Id.Item as GenericAccountIdentification1).Id;
                            dr_acc = (txa.DbtrAcct.Id.Item as GenericAccountIdentification1).Id;
                            break;
                        }
                        else if (item.Dbtr.FinInstnId.BICFI.Equals(own.SwiftCode))
                        {
                            txa = item;
                            isCredit = false;
                            imad = item.Cdtr.FinInstnId.BICFI;
                            // For a debit, the debtor and creditor accounts are swapped so that
                            // cr_acc always holds this bank's own account.
                            cr_acc = (txa.DbtrAcct.Id.Item as GenericAccountIdentification1).Id;
                            dr_acc = (txa.CdtrAcct.Id.Item as GenericAccountIdentification1).Id;
                            break;
                        }
                    }
                    if (txa == null)
                    {
                        throw new Exception("Net Settlement Item Not Found for " + own.SwiftCode);
                    }

                    InwardTransRepo ib = new InwardTransRepo();
                    ib.DB = outw.DB;
                    BranchRepo branchRepo = new BranchRepo { DB = ib.DB };
                    Core.DAL.EFTModel.Branch own_branch = branchRepo.GetDefaultBranch(ProcessConstants.OwnBankCode);
                    // An existing inward record with the same TxId and settlement date is allowed
                    // only for VAT or customs payments; any other type is treated as a duplicate.
                    // A missing TxId is looked up as the NotProvided constant.
                    EdrIn in_item = ib.GetEdrInByTxIdAndDate(txa.PmtId.TxId ?? Core.Utilities.Constants.NotProvided, txa.IntrBkSttlmDt);
                    if (in_item != null)
                    {
                        if (in_item.ItemType != (int)TransactionCodeRtgs.VatPayment && in_item.ItemType != (int)TransactionCodeRtgs.CustomsPayment)
                        {
                            throw new Exception("Cr/Dr Confirmation Not Found/ Duplicate");
                        }
                    }
                    // The sender name comes from the instructing agent and has special characters
                    // removed before it is stored.
                    string pname = doc.FICdtTrf.GrpHdr.InstgAgt.FinInstnId.Nm;
                    pname = Utility.RemoveSpecialChar(pname);
                    // A debit is stored as a negative amount; for example, 1000 becomes -1000. The
                    // category, instrument and service level are fixed values here, and the
                    // existing record is passed in, possibly null.
                    ib.UpdateEdrIn(own_branch, imad, doc.FICdtTrf.GrpHdr.MsgId, txa.PmtId.TxId ?? Core.Utilities.Constants.NotProvided, txa.PmtId.EndToEndId, txa.PmtId.InstrId ?? Core.Utilities.Constants.NotProvided, txa.IntrBkSttlmAmt.Value * (isCredit ? 1 : -1), txa.IntrBkSttlmAmt.Ccy, txa.IntrBkSttlmDt, DateTime.Now, cr_acc, "N/A", dr_acc, "N/A", "001", LocalInstrumentEnum.CSTD, "0011", in_item, "Process", "", null, 1, pname);
                    if (ib.IsError)
                    {
                        throw new Exception(ib.Message);
                    }
                    return ib.Message;
                }
                catch (Exception ex)
                {
                    isError = true;
                    return ex.Message;
                }
            }
            else
            {
                //if reversal
                try
                {
                    // Only the first transaction is read on this path. An empty list throws and
                    // is caught below like any other error.
                    CreditTransferTransaction8 tx = doc.FICdtTrf.CdtTrfTxInf[0];
                    // This check is case-sensitive, unlike the RTGS_NCLS check above.
                    if (tx.PmtTpInf.LclInstrm.Item.Equals("RTGS_RETN"))
                    {
                        if (tx.InstrForNxtAgt == null)
                        {
                            throw new Exception("InstrForNxtAgt Null");
                        }
                        // Entries 1 to 3 are read below, so at least four instructions are
                        // required.
                        if (tx.InstrForNxtAgt.Count() < 4)
                        {
                            throw new Exception("InstrForNxtAgt Count=" + tx.InstrForNxtAgt.Count());
                        }
                        // Entry 1 is split on '/'. For example, "a/b/c" gives "b" as the sender of
                        // the return and "c" as the initiator; with no third part the initiator
                        // stays "N/A". Text without any '/' throws here and is caught below.
                        string[] parent = tx.InstrForNxtAgt[1].InstrInf.Split('/');
                        string returnofsender = parent[1];
                        string initatorofreturn = "N/A";
                        if (parent.Count() > 2)
                        {
                            initatorofreturn = parent[2];
                        }
                        string parenttxIdinfo = "";
                        // The parent transaction id is the third '/'-separated part of entry 2.
                        // The return's own transaction id is taken the same way from entry 3, and
                        // each must not be blank.
                        parent = tx.InstrForNxtAgt[2].InstrInf.Split('/');
                        if (parent.Count() > 2)
                        {
                            parenttxIdinfo = parent[2];
                        }
                        if (string.IsNullOrWhiteSpace(parenttxIdinfo))
                        {
                            throw new Exception("Parent Tx Id Not Found");
                        }
                        string current_tx_Id_info = "";
                        parent = tx.InstrForNxtAgt[3].InstrInf.Split('/');
                        if (parent.Count() > 2)
                        {
                            current_tx_Id_info = parent[2];
                        }
                        if (string.IsNullOrWhiteSpace(current_tx_Id_info))
                        {
                            throw new Exception("Return Tx Id Not Found");
                        }
                        // The return is recorded against the parent transaction together with the
                        // group message id.
                        outw.InsertInwardReturn(parenttxIdinfo, tx.IntrBkSttlmDt, returnofsender, initatorofreturn, current_tx_Id_info, doc.FICdtTrf.GrpHdr.MsgId, null);
                        if (outw.IsError)
                        {
                            throw new Exception(outw.Message);
                        }
                        return outw.Message;
                    }
                    //else credit confirmation
                    else
                    {
                        InwardTransRepo ib = new InwardTransRepo();
                        ib.DB = outw.DB;
                        BranchRepo branchRepo = new BranchRepo { DB = ib.DB };
                        Core.DAL.EFTModel.Branch own_branch = branchRepo.GetDefaultBranch(ProcessConstants.OwnBankCode);
                        // On this path the existing record is looked up by TxId and InstrId, and
                        // only VAT payments may already exist.
                        EdrIn in_item = ib.GetEdrInByTxIdAndInsId(tx.PmtId.TxId ?? Core.Utilities.Constants.NotProvided, tx.PmtId.InstrId);
                        if (in_item != null)
                        {
                            if (in_item.ItemType != (int)TransactionCodeRtgs.VatPayment)
                            {
                                throw new Exception("Credit Confirmation Not Found/ Duplicate");
                            }
                        }
                        string newsvc = "";
                        // Text from the first instruction, if there is one, goes into the final
                        // argument of UpdateEdrIn. On the net-settlement path that argument holds
                        // the sender name.
                        if (tx.InstrForNxtAgt != null && tx.InstrForNxtAgt.Count()>0)
                        {
                            newsvc = tx.InstrForNxtAgt[0].InstrInf;
                        }
                        // A missing creditor account is stored as "N/A", and a missing service
                        // level falls back to "0011". The category purpose, debtor branch id and
                        // amount come from the message unchanged.
                        ib.UpdateEdrIn(own_branch, tx.Dbtr.FinInstnId.BICFI, doc.FICdtTrf.GrpHdr.MsgId, tx.PmtId.TxId ?? Core.Utilities.Constants.NotProvided, tx.PmtId.EndToEndId, tx.PmtId.InstrId, tx.IntrBkSttlmAmt.Value, tx.IntrBkSttlmAmt.Ccy, tx.IntrBkSttlmDt, DateTime.Now, tx.CdtrAcct == null ? "N/A" : (tx.CdtrAcct.Id.Item as GenericAccountIdentification1).Id, "N/A", (tx.DbtrAcct.Id.Item as GenericAccountIdentification1).Id, "N/A", tx.PmtTpInf.CtgyPurp.Item, LocalInstrumentEnum.CSTD, tx.PmtTpInf.SvcLvl == null ? "0011" : tx.PmtTpInf.SvcLvl.Item, in_item, "Process", "", tx.Dbtr.BrnchId.Id,1,newsvc);
                        if (ib.IsError)
                        {
                            throw new Exception(ib.Message);
                        }
                        return ib.Message;
                    }
                }
                catch (Exception ex)
                {
                    // Failures are reported to the caller only through isError and the returned
                    // text.
                    isError = true;
                    return ex.Message;
                }
            }
        }
    }
}
