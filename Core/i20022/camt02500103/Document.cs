// camt.025.001.03 Receipt: the handling status of one of our outward requests.
using System.Xml.Serialization;

namespace Core.i20022.camt02500103
{
    /// <summary>
    /// Maps a camt.025 receipt for XmlSerializer. Rct holds the header MsgId and one Receipt1 per
    /// RctDtls element. Each Receipt1 ties OrgnlMsgId.MsgId, the request being answered, to its
    /// ReqHdlg status codes and descriptions.
    /// </summary>
    [XmlType(Namespace = Ns)]
    [XmlRoot("Document", Namespace = Ns, IsNullable = false)]
    public class Document
    {
        internal const string Ns = "urn:iso:std:iso:20022:tech:xsd:camt.025.001.03";

        public ReceiptV03 Rct { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class ReceiptV03
    {
        public MessageHeader9 MsgHdr { get; set; }

        [XmlElement("RctDtls")]
        public Receipt1[] RctDtls { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class MessageHeader9
    {
        public string MsgId { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class Receipt1
    {
        public MessageReference1 OrgnlMsgId { get; set; }

        [XmlElement("ReqHdlg")]
        public RequestHandling[] ReqHdlg { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class MessageReference1
    {
        public string MsgId { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class RequestHandling
    {
        /// <summary>
        /// StsCd is plain text, so any code deserializes without an enum check.
        /// </summary>
        public string StsCd { get; set; }
        public string Desc { get; set; }
    }
}
