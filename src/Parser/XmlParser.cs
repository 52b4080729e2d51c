/*
 * Turns the text of an ISO 20022 XML message into a typed document object and hands it to the
 * handler that matches the document's exact runtime type. The handler's result text is stored in
 * Message. Parser errors, handler exceptions and handlers that report failure set isError. A
 * document type with no handler is not treated as an error, and its type name becomes the message.
 */
using System;

using Core.i20022.camt00600105;
using Core.i20022.camt02500103;
using Core.i20022.camt05200104;
using Core.i20022.camt05300104;
using Core.i20022.camt05400104;
using Core.i20022.pacs00200105;
using Core.i20022.pacs00400104;
using Core.i20022.pacs00800104;
using Core.i20022.pacs00900104;

using Core.xml;

using RtgsFileProcessor.Process;
using Core.DAL.Entities;

using RtgsFileProcessor.Util;

namespace RtgsFileProcessor.Parser
{
    public class XmlParser
    {
        /// <summary>
        /// Holds the result text or error text of the most recent Parse call, so callers read it
        /// after Parse returns.
        /// </summary>
        public string Message { get; set; }
        public void Parse(string text, BankDetail ownBank, out bool isError)
        {
            try
            {
                // Handlers that take no isError argument leave it false, so those message types
                // count as failures only when they throw.
                isError = false;

                Core.xml.FullMessageParser p = new Core.xml.FullMessageParser(text);
                var doc = p.GetDocument();
                // The parser reports failure through IsError instead of throwing, so the failure
                // is turned into an exception here and recorded by the catch block.
                if (p.IsError)
                    throw new Exception(p.Message);

                // The check is an exact GetType equality, so an object of a derived type would not
                // match any branch and would fall through to the final else.
                if (doc.GetType() == typeof(Core.i20022.camt05400104.Document)) //CAMT.054
                {
                    Message = ProcessCamt054.Process((Core.i20022.camt05400104.Document)doc);
                }
                else if (doc.GetType() == typeof(Core.i20022.pacs00800104.Document))
                {
                    Message = ProcessPacs008.Process((Core.i20022.pacs00800104.Document)doc, out isError);
                }
                else if (doc.GetType() == typeof(Core.i20022.camt00600105.Document)) //CAMT.006
                {
                    Message = ProcessCamt006.Process((Core.i20022.camt00600105.Document)doc);
                }
                else if (doc.GetType() == typeof(Core.i20022.pacs00900104.Document))
                {
                    // Only the pacs.009 handler receives ownBank.
                    Message = ProcessPacs009.Process((Core.i20022.pacs00900104.Document)doc, ownBank, out isError);
                }
                else if (doc.GetType() == typeof(Core.i20022.pacs00200105.Document))
                {
                    Message = ProcessPacs002.Process((Core.i20022.pacs00200105.Document)doc, out isError);
                }
                else if (doc.GetType() == typeof(Core.i20022.camt02500103.Document)) //CAMT.025
                {
                    Message = ProcessCamt025.Process((Core.i20022.camt02500103.Document)doc);
                }
                else if (doc.GetType() == typeof(Core.i20022.pacs00400104.Document)) //PACS.004
                {
                    Message = ProcessPacs004.Process((Core.i20022.pacs00400104.Document)doc);
                }
                else if (doc.GetType() == typeof(Core.i20022.camt01900104.Document)) //CAMT.019
                {
                    Message = ProcessCamt019.Process((Core.i20022.camt01900104.Document)doc);
                }
                else if (doc.GetType() == typeof(Core.i20022.camt05300104.Document)) //CAMT.053
                {
                    Message = ProcessCamt053.Process((Core.i20022.camt05300104.Document)doc);
                }
                else if (doc.GetType() == typeof(Core.i20022.camt05200104.Document)) //CAMT.052
                {
                    Message = ProcessCamt052.Process((Core.i20022.camt05200104.Document)doc);
                }
                else
                {
                    // Unrecognised document types return their type name as the message, and
                    // isError stays false.
                    Message = doc.GetType().ToString();
                }
            }
            catch (Exception ex)
            {
                // Every exception from parsing or from a handler ends here, so Parse itself never
                // throws to its caller.
                Message = ex.FullExceptionMessage();
                isError = true;
            }
        }
    }
}
