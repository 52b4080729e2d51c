// pacs.004.001.04 PaymentReturn: an inward return of one of our outward payments.
using System;
using System.Xml.Serialization;

namespace Core.i20022.pacs00400104
{
    /// <summary>
    /// Maps a pacs.004 payment return for XmlSerializer. GrpHdr.MsgId names the return message, and
    /// OrgnlGrpInf points to the original message and carries the return reasons. Each TxInf
    /// element gives a return id, the original transaction id, the settlement date and the
    /// unstructured remittance lines of the original.
    /// </summary>
    [XmlType(Namespace = Ns)]
    [XmlRoot("Document", Namespace = Ns, IsNullable = false)]
    public class Document
    {
        internal const string Ns = "urn:iso:std:iso:20022:tech:xsd:pacs.004.001.04";

        public PaymentReturnV04 PmtRtr { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class PaymentReturnV04
    {
        public GroupHeader54 GrpHdr { get; set; }
        public OriginalGroupHeader2 OrgnlGrpInf { get; set; }

        [XmlElement("TxInf")]
        public PaymentTransaction51[] TxInf { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class GroupHeader54
    {
        public string MsgId { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class OriginalGroupHeader2
    {
        public string OrgnlMsgId { get; set; }

        [XmlElement("RtrRsnInf")]
        public PaymentReturnReason1[] RtrRsnInf { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class PaymentReturnReason1
    {
        public ReturnReason5Choice Rsn { get; set; }

        [XmlElement("AddtlInf")]
        public string[] AddtlInf { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class ReturnReason5Choice
    {
        /// <summary>
        /// Cd and Prtry are both strings, so ItemElementName is the only record of which element
        /// held the reason.
        /// </summary>
        [XmlElement("Cd", typeof(string))]
        [XmlElement("Prtry", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }

        [XmlIgnore]
        public CodeOrProprietaryType ItemElementName { get; set; }
    }

    [XmlType(Namespace = Document.Ns, IncludeInSchema = false)]
    public enum CodeOrProprietaryType
    {
        Cd,
        Prtry
    }

    [XmlType(Namespace = Document.Ns)]
    public class PaymentTransaction51
    {
        public string RtrId { get; set; }
        public string OrgnlTxId { get; set; }

        /// <summary>
        /// Read as xs:date. IntrBkSttlmDtSpecified is set when the element is present and controls
        /// whether it is written. When that flag is false, the value is DateTime.MinValue.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime IntrBkSttlmDt { get; set; }

        [XmlIgnore]
        public bool IntrBkSttlmDtSpecified { get; set; }

        public OriginalTransactionReference16 OrgnlTxRef { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class OriginalTransactionReference16
    {
        public RemittanceInformation7 RmtInf { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class RemittanceInformation7
    {
        /// <summary>
        /// Each Ustrd element becomes one entry, in document order, with no wrapper element.
        /// </summary>
        [XmlElement("Ustrd")]
        public string[] Ustrd { get; set; }
    }
}
