/*
 * Deserializes an ack_nak XML message and records its result. It first records it against
 * request/response records through MessageRepository. If that lookup reports the item as not
 * found, it records it against the outward transaction with the same reference. The method returns
 * a status string in every case, and errors become an "ACK/NAK Parse Error" text instead of an
 * exception.
 */
using Core.DAL.Repo;
using Core.i20022.ack_nak;
using Core.Utilities;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace RtgsFileProcessor.Process
{
    public partial class ProcessAckNak
    {
        public static string Parse(string xmlDocumentText)
        {
            try
            {
                var mr = new MessageRepository();
                // The outward repository reuses the message repository's DB object, so both
                // updates go through the same data context.
                OutwardTransRepo or = new OutwardTransRepo { DB = mr.DB };

                var ser = new XmlSerializer(typeof(ack_nak));
                using (var r = new StringReader(xmlDocumentText))
                using (var xr = XmlReader.Create(r, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    ack_nak acknak = (ack_nak)ser.Deserialize(xr);

                    // The comparison is exact and case-sensitive, so a type such as "ack" is
                    // rejected.
                    if (acknak.type != "ACK" && acknak.type != "NAK") { throw new Exception("Invalid ACK Type"); }

                    if (acknak.type == "ACK")
                        mr.UpdateReqResponse(acknak.Data.REF, "N/A", "N/A", (short)InwardResponse.ACK);
                    else if (acknak.type == "NAK")
                    {
                        // The reason joins the two fields with a colon. For example, Description
                        // "X" and Info "Y" give "X:Y".
                        string reason = acknak.Data.Description + ":" + acknak.Data.Info;
                        mr.UpdateReqResponse(acknak.Data.REF, acknak.Data.Code, reason, (short)InwardResponse.NAK);
                    }

                    if (!mr.IsError)
                    {
                        return "ACK/NAK Parsed (ReqAndResponse)";
                    }
                    else if (mr.IsError && mr.Message.Contains(DALSettings.Item_Not_Found))
                    {
                        if (acknak.type == "ACK")
                            or.UpdateEdrOutStatusByTxId(acknak.Data.REF, OutItemStatus.OutgoingAck);
                        else if (acknak.type == "NAK")
                        {
                            string reason = acknak.Data.Description + ":" + acknak.Data.Info;
                            or.UpdateEdrOutStatusByTxId(acknak.Data.REF, OutItemStatus.OutboundTxUnsuccessfulByBench,
                                                        acknak.Data.Code, reason, false);
                        }

                        if (or.IsError)
                        {
                            throw new Exception(or.Message);
                        }
                        else
                        {
                            return "ACK/NAK Parsed for Outward for ID: " + acknak.Data.REF;
                        }

                    }
                    else
                    {
                        throw new Exception(mr.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch also covers deserialization failures, which therefore return the same
                // error prefix.
                return "ACK/NAK Parse Error: " + ex.GetMessage();
            }
        }
    }
}
