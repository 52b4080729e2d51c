/*
 * Handles a camt.025 receipt by finding the outward item named in the first receipt detail's
 * original message id, then marking it as Error with the status code and a shortened description
 * when the item has type 0 and the first request status is ERRC. Every other case returns a text
 * and changes nothing. A failed update throws, carrying the repository message.
 */
using System;
using Core.DAL.Repo;
using Core.i20022.camt02500103;
using Core.Utilities;

namespace RtgsFileProcessor.Process
{
    public class ProcessCamt025
    {
        public static string Process(Document doc)
        {
            var repo = new OutwardTransRepo();
            var repoIn = new InwardTransRepo {DB = repo.DB};
            var itemId = doc.Rct.RctDtls[0].OrgnlMsgId.MsgId;
            var code = doc.Rct.RctDtls[0].ReqHdlg[0].StsCd;
            // A null result means no outward item has this id, so the receipt is ignored with a
            // message.
            var item = repo.GetEdrOutByTxId(itemId);
            if (item != null)
            {
                if (item.ItemType == 0)
                {
                    // The match ignores case, so "errc" is handled the same as "ERRC".
                    if (code.Equals("ERRC", StringComparison.InvariantCultureIgnoreCase))
                    {
                        repo.UpdateEdrOutStatusByTxId(itemId,OutItemStatus.Error, code, doc.Rct.RctDtls[0].ReqHdlg[0].Desc.subStringOurs(105));
                        // The repository reports failure through IsError and Message rather than
                        // by throwing, so the check must follow the update.
                        if(repo.IsError)
                            throw new Exception(repo.Message);
                        else 
                            return repo.Message;

                    }else return "Response Status is 'OK'";
                }
                else
                    return "Not Outward Item Response (camt.025)";
            }
            else return "Not Outward Item Response (camt.025)";
        }
    }
}
