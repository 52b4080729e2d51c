// pacs.002.001.05 FIToFIPaymentStatusReport: the status of an outward payment group.
using System.Xml.Serialization;

namespace Core.i20022.pacs00200105
{
    /// <summary>
    /// Maps a pacs.002 status report for XmlSerializer. OrgnlGrpInfAndSts gives the group status
    /// code and its reasons, and TxInfAndSts lists the original transaction ids the report covers.
    /// A reason is a standard or proprietary code plus free text lines.
    /// </summary>
    [XmlType(Namespace = Ns)]
    [XmlRoot("Document", Namespace = Ns, IsNullable = false)]
    public class Document
    {
        internal const string Ns = "urn:iso:std:iso:20022:tech:xsd:pacs.002.001.05";

        public FIToFIPaymentStatusReportV05 FIToFIPmtStsRpt { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class FIToFIPaymentStatusReportV05
    {
        public OriginalGroupHeader1 OrgnlGrpInfAndSts { get; set; }

        [XmlElement("TxInfAndSts")]
        public PaymentTransaction63[] TxInfAndSts { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class OriginalGroupHeader1
    {
        /// <summary>
        /// Required enum: text outside these names throws on deserializing, and an absent GrpSts
        /// reads as ACTC, the first member.
        /// </summary>
        public TransactionGroupStatus3Code GrpSts { get; set; }

        [XmlElement("StsRsnInf")]
        public StatusReasonInformation9[] StsRsnInf { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public enum TransactionGroupStatus3Code
    {
        ACTC,
        RCVD,
        PART,
        RJCT,
        PDNG,
        ACCP,
        ACSP,
        ACSC,
        ACWC,
        ACWP,
        CANC
    }

    [XmlType(Namespace = Document.Ns)]
    public class StatusReasonInformation9
    {
        public StatusReason6Choice Rsn { get; set; }

        /// <summary>
        /// Each AddtlInf element becomes one array entry, in document order.
        /// </summary>
        [XmlElement("AddtlInf")]
        public string[] AddtlInf { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class StatusReason6Choice
    {
        /// <summary>
        /// Both branches are strings, so only ItemElementName tells a Cd code from a Prtry one.
        /// Leaving it at its default writes Cd.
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
    public class PaymentTransaction63
    {
        public string OrgnlTxId { get; set; }
    }
}
