/*
 * Turns a camt.019 business-day report into a settlement response header plus a list of settlement
 * events and stores them in one repository call. It reads the message id and creation time from
 * the header and the system date from the business day. Each per-currency system event becomes one
 * event row. A repository error becomes an exception; success returns a fixed text.
 */
using Core.DAL.Repo;
using System;
using System.Collections.Generic;
using Core.i20022.camt01900104;
using Core.DAL.EFTModel;

namespace RtgsFileProcessor.Process
{
    public class ProcessCamt019
    {
        public static string Process(Core.i20022.camt01900104.Document doc)
        {
            SettResponse resp = new SettResponse();
            List<SettEvent> events = new List<SettEvent>();
            MessageRepository rp = new MessageRepository();
            resp.ResponseMsgId = doc.RtrBizDayInf.MsgHdr.MsgId;
            resp.CreationTime = doc.RtrBizDayInf.MsgHdr.CreDtTm;

            BusinessDay1CMA[] rpResp = doc.RtrBizDayInf.RptOrErr.Items;
            // Only the first report item's business day is read, and an empty Items array throws
            // here.
            BusinessDay2CMA oneDay = rpResp[0].BizDayOrErr.Item; //only 1 day
            {
                SystemEvent2CMA[] sysInf = oneDay.SysInfPerCcy;
                resp.SettDate = oneDay.SysDt;
                foreach (var item in sysInf)
                {
                    // Start and end times are kept only when their Specified flags are set;
                    // otherwise they are stored as null.
                    events.Add(new SettEvent
                    {
                        Name = item.Tp.Item.Id,
                        Scheduled = item.SchdldTm,
                        Started = item.StartTmSpecified ? (DateTime?)item.StartTm : null,
                        Ended = item.EndTmSpecified ? (DateTime?)item.EndTm : null,
                    });
                }
            }

            rp.InsertSettlementDayResponse(resp, events);
            // The repository reports failure through IsError and Message instead of throwing, so
            // the exception is raised here.
            if (rp.IsError)
            {
                throw new Exception(rp.Message);
            }
            return "Settlement Response Parsed. ";
        }
    }
}
