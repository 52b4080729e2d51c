// camt.006.001.05 ReturnTransaction: the settlement status of one outward payment.
using System.Xml.Serialization;

namespace Core.i20022.camt00600105
{
    /// <summary>
    /// Maps a camt.006 document onto XmlSerializer classes that all share one namespace, so every
    /// element must carry it. Reading goes Document, RtrTx, RptOrErr.Item (BizRpt), TxRpt,
    /// TxOrErr.Item (Tx), then Pmt, where EndToEndId identifies the payment and each Sts holds a
    /// status code and its reasons. Choice elements become object properties whose runtime type
    /// shows which branch was present.
    /// </summary>
    [XmlType(Namespace = Ns)]
    [XmlRoot("Document", Namespace = Ns, IsNullable = false)]
    public class Document
    {
        /// <summary>
        /// Every XmlType here shares this value through Document.Ns. A file whose root is in
        /// another namespace does not match the root, and Deserialize throws.
        /// </summary>
        internal const string Ns = "urn:iso:std:iso:20022:tech:xsd:camt.006.001.05";

        public ReturnTransactionV05 RtrTx { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class ReturnTransactionV05
    {
        public MessageHeader8 MsgHdr { get; set; }
        public TransactionReportOrError1CMAChoice RptOrErr { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class MessageHeader8
    {
        public string MsgId { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class TransactionReportOrError1CMAChoice
    {
        /// <summary>
        /// Only the BizRpt branch is mapped. An element of another name under RptOrErr is skipped,
        /// and Item stays null.
        /// </summary>
        [XmlElement("BizRpt")]
        public Transactions1CMA Item { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class Transactions1CMA
    {
        public TransactionReport1CMA TxRpt { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class TransactionReport1CMA
    {
        public TransactionOrError1CMAChoice TxOrErr { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class TransactionOrError1CMAChoice
    {
        [XmlElement("Tx")]
        public Transaction1CMA Item { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class Transaction1CMA
    {
        public PaymentInstruction1CMA Pmt { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class PaymentInstruction1CMA
    {
        [XmlElement("Sts")]
        public PaymentStatus4[] Sts { get; set; }

        public string EndToEndId { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class PaymentStatus4
    {
        public PaymentStatusCode5Choice Cd { get; set; }

        [XmlElement("Rsn")]
        public PaymentStatusReason1Choice[] Rsn { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class PaymentStatusCode5Choice
    {
        /// <summary>
        /// Pdg yields a boxed PendingStatus4Code, Fnl a FinalStatusCode and Prtry a string, so
        /// callers test the runtime type. On writing, the type of the value chooses the element
        /// name.
        /// </summary>
        [XmlElement("Pdg", typeof(PendingStatus4Code))]
        [XmlElement("Fnl", typeof(FinalStatusCode))]
        [XmlElement("Prtry", typeof(string))]
        public object Item { get; set; }
    }

    /// <summary>
    /// Element text must equal one of these names exactly, or deserialization throws.
    /// </summary>
    [XmlType(Namespace = Document.Ns)]
    public enum PendingStatus4Code
    {
        ACPD,
        VALD,
        MATD,
        AUTD,
        INVD,
        UMAC,
        STLE,
        STLM,
        SSPD,
        PCAN,
        PSTL,
        PFST
    }

    [XmlType(Namespace = Document.Ns)]
    public enum FinalStatusCode
    {
        STLD,
        RJTD,
        CAND,
        FNLD
    }

    [XmlType(Namespace = Document.Ns)]
    public class PaymentStatusReason1Choice
    {
        /// <summary>
        /// PrtryRjctn yields a ProprietaryStatusJustification2 that holds a reason code and reason
        /// text. Prtry yields a plain string.
        /// </summary>
        [XmlElement("PrtryRjctn", typeof(ProprietaryStatusJustification2))]
        [XmlElement("Prtry", typeof(string))]
        public object Item { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class ProprietaryStatusJustification2
    {
        public string PrtryStsRsn { get; set; }
        public string Rsn { get; set; }
    }
}
