/*
 * Reads the first payment status from a camt.006 transaction report and maps its code to an
 * OutItemStatus. It then updates the outward transaction whose EndToEndId matches. A repository
 * error is thrown, and otherwise the repository's message is returned.
 */
using Core.DAL.Repo;
using Core.i20022.camt00600105;
using Core.Utilities;
using System;

namespace RtgsFileProcessor.Process
{
    public class ProcessCamt006
    {
        public static string Process(Document doc)
        {
            TransactionReport1CMA txRpt = doc.RtrTx.RptOrErr.Item.TxRpt;
            PaymentInstruction1CMA paymentStatus = txRpt.TxOrErr.Item.Pmt;

            //transaction id
            string txId = paymentStatus.EndToEndId;

            // Only the first status entry and its first reason are used. If the code item is not a
            // string, sts is null and no case below matches.
            string sts = (paymentStatus.Sts[0].Cd.Item) as string;
            string rsn = "n/a";

            if (paymentStatus.Sts[0].Rsn != null && paymentStatus.Sts[0].Rsn[0].Item is String)
            {
                rsn = paymentStatus.Sts[0].Rsn[0].Item as String;
            }

            //transaction status
            OutwardTransRepo r = new OutwardTransRepo();
            // An unknown code leaves Invalid, and the raw code is still stored alongside it.
            OutItemStatus status = OutItemStatus.Invalid;

            switch (sts)
            {
                case "PDNG":
                    status = OutItemStatus.Pending; break;
                case "RJCT":
                    status = OutItemStatus.Rejected; break;
                case "ACCP":
                    status = OutItemStatus.Accepted; break;
                case "ACSP":
                    status = OutItemStatus.AcceptedSettlementInProcess; break;
                case "ACSC":
                    status = OutItemStatus.AcceptedSettlementCompleted; break;
            }

            r.UpdateEdrOutStatusByTxId(txId, status, sts, rsn, true);

            if (r.IsError)
            {
                throw new Exception(r.Message);
            }
            return r.Message;
        }
    }
}
