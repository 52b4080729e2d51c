using System;
using System.Xml;
using System.Xml.Serialization;

namespace Core.xml
{
    /// <summary>
    /// Reads a whole inward file (business application header, then the Document), picks the
    /// message class from the header's MsgDefIdr, e.g. pacs.008.001.04 gives
    /// Core.i20022.pacs00800104.Document, and deserializes the Document element.
    /// </summary>
    public class FullMessageParser
    {
        private readonly string text;

        public bool IsError { get; set; }
        public string Message { get; set; }

        public FullMessageParser(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// The deserialized Document, or null with IsError and Message set.
        /// </summary>
        public object GetDocument()
        {
            try
            {
                IsError = false;
                var xml = new XmlDocument { XmlResolver = null };
                xml.LoadXml(text);

                var idNode = xml.SelectSingleNode("//*[local-name()='MsgDefIdr']");
                var msgDefIdr = idNode == null ? "" : idNode.InnerText.Trim();
                if (Core.main.Utilities.GetMessageCode(msgDefIdr) == "")
                    throw new Exception("Unknown Message Definition Identifier: '" + msgDefIdr + "'");

                var type = typeof(FullMessageParser).Assembly.GetType("Core.i20022." + msgDefIdr.Replace(".", "") + ".Document");
                if (type == null)
                    throw new Exception("Message Not Supported: " + msgDefIdr);

                var docNode = xml.SelectSingleNode("//*[local-name()='Document']");
                if (docNode == null)
                    throw new Exception("Document Not Found");

                using (var reader = new XmlNodeReader(docNode))
                {
                    Message = msgDefIdr;
                    return new XmlSerializer(type).Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                IsError = true;
                Message = "Message Parse Error: " + ex.Message + (ex.InnerException == null ? "" : " >> " + ex.InnerException.Message);
                return null;
            }
        }
    }
}
