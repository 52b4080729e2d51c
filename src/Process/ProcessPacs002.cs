/*
 * Applies a pacs.002 status report to stored transfers. The status comes from the original group,
 * not from each transaction, and is mapped once per item to an outward status and an inward
 * status. Each transaction's original id is updated with the group's first reason. The outward
 * update is tried first, and only when it reports an error is the inward return updated by parent
 * id instead. Each item's outcome is appended to the result with " :: ", and isError is set only
 * when both updates fail.
 */
using System;
using System.Linq;
using Core.DAL.Repo;
using Core.i20022;
using Core.i20022.pacs00200105;
using Core.Utilities;

namespace RtgsFileProcessor.Process
{
    public class ProcessPacs002
    {
        public static string Process(Document doc, out bool isError)
        {
            var message = "";
            isError = false;
            // A report with no transactions returns "Empty" and leaves isError false.
            if(doc.FIToFIPmtStsRpt.TxInfAndSts.Count() < 1)
                return "Empty";
            var items = doc.FIToFIPmtStsRpt.TxInfAndSts.ToList();
            foreach(var item in items)
            {
                // Fresh repositories are made for each item, with the inward one sharing the
                // outward one's DB, so every item's updates run against the same connection.
                var repo = new OutwardTransRepo();
                var inrepo = new InwardTransRepo { DB = repo.DB };
                // Every item gets the same status here, because it is read from the group block
                // rather than from the item.
                var status = doc.FIToFIPmtStsRpt.OrgnlGrpInfAndSts.GrpSts;
                // Codes not named in the switch keep these defaults, so an unlisted group status
                // writes Init outward and Accepted inward.
                var newStatus = OutItemStatus.Init;
                var newStatusIn = InItemStatus.Accepted;
                switch(status)
                {
                    case TransactionGroupStatus3Code.ACCP:
                        newStatus = OutItemStatus.Accepted;
                        newStatusIn = InItemStatus.Accepted;
                        break;
                    case TransactionGroupStatus3Code.CANC:
                        newStatus = OutItemStatus.Cancelled;
                        newStatusIn = InItemStatus.Cancellation;
                        break;
                    case TransactionGroupStatus3Code.RJCT:
                        newStatus = OutItemStatus.Rejected;
                        newStatusIn = InItemStatus.Rejected;
                        break;
                    case TransactionGroupStatus3Code.ACWC:
                        newStatus = OutItemStatus.NeedNotCancel;
                        newStatusIn = InItemStatus.NeedNotCancel;
                        break;
                    case TransactionGroupStatus3Code.ACWP:
                        newStatus = OutItemStatus.Queued;
                        newStatusIn = InItemStatus.Queued;
                        break;
                }
                var reasonCode = "n/a";
                var reasonName = "n/a";
                // "n/a" stays when no reason is given.
                if (doc.FIToFIPmtStsRpt.OrgnlGrpInfAndSts.StsRsnInf?.FirstOrDefault() != null)
                {
                    // Only the first reason entry is used. Its first additional-info line becomes
                    // the name, so a reason code without text keeps the name "n/a".
                    reasonCode = doc.FIToFIPmtStsRpt.OrgnlGrpInfAndSts.StsRsnInf[0].Rsn.Item;
                    if (doc.FIToFIPmtStsRpt.OrgnlGrpInfAndSts.StsRsnInf[0].AddtlInf != null && doc.FIToFIPmtStsRpt.OrgnlGrpInfAndSts.StsRsnInf[0].AddtlInf.Any())
                        reasonName = doc.FIToFIPmtStsRpt.OrgnlGrpInfAndSts.StsRsnInf[0].AddtlInf[0];
                }
                repo.UpdateEdrOutStatusByTxId(item.OrgnlTxId, newStatus, reasonCode, reasonName);
                // An outward update error is taken to mean the id belongs to an inward item's
                // return, so the inward repository is tried with the same id as parent.
                if (repo.IsError)
                {
                    inrepo.UpdateOutRetStatusByParentTxId(item.OrgnlTxId, newStatusIn, reasonCode, reasonName);
                    // Both branches append the inward message. Only the failing one also flags the
                    // whole report as erroneous.
                    if (inrepo.IsError)
                    {
                        isError = true;
                        message = message + inrepo.Message + " :: ";
                    }
                    else message = message + inrepo.Message + " :: ";
                }
                else message = message + repo.Message + " :: ";
            }
            return message;
        }
    }
}
