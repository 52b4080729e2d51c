// pacs.009.001.04 FinancialInstitutionCreditTransfer: net settlement, return or interbank credit.
using System;
using System.Xml.Serialization;

namespace Core.i20022.pacs00900104
{
    /// <summary>
    /// Root of a pacs.009.001.04 message, mapped by XmlSerializer. The namespace and the full type
    /// name Core.i20022.pacs00900104.Document must stay exactly as they are, because
    /// FullMessageParser builds that name from the MsgDefIdr with its dots removed and finds the
    /// type by reflection.
    /// </summary>
    [XmlType(Namespace = Ns)]
    [XmlRoot("Document", Namespace = Ns, IsNullable = false)]
    public class Document
    {
        /// <summary>
        /// One namespace constant is shared by every XmlType here. XmlSerializer binds child
        /// elements only when their namespace matches, so each type must carry this same value.
        /// </summary>
        internal const string Ns = "urn:iso:std:iso:20022:tech:xsd:pacs.009.001.04";

        public FinancialInstitutionCreditTransferV04 FICdtTrf { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class FinancialInstitutionCreditTransferV04
    {
        public GroupHeader50 GrpHdr { get; set; }

        /// <summary>
        /// XmlElement on an array makes each CdtTrfTxInf element repeat directly under FICdtTrf.
        /// Without it, the array would need a wrapper element around its items.
        /// </summary>
        [XmlElement("CdtTrfTxInf")]
        public CreditTransferTransaction8[] CdtTrfTxInf { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class GroupHeader50
    {
        public string MsgId { get; set; }
        public PaymentTypeInformation21 PmtTpInf { get; set; }
        public BranchAndFinancialInstitutionIdentification5 InstgAgt { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class CreditTransferTransaction8
    {
        public PaymentIdentification3 PmtId { get; set; }
        public PaymentTypeInformation21 PmtTpInf { get; set; }
        public ActiveCurrencyAndAmount IntrBkSttlmAmt { get; set; }

        /// <summary>
        /// DataType "date" reads and writes this value as a calendar date in yyyy-MM-dd form, with
        /// no time of day.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime IntrBkSttlmDt { get; set; }

        public BranchAndFinancialInstitutionIdentification5 Dbtr { get; set; }
        public CashAccount24 DbtrAcct { get; set; }
        public BranchAndFinancialInstitutionIdentification5 Cdtr { get; set; }
        public CashAccount24 CdtrAcct { get; set; }

        /// <summary>
        /// As with CdtTrfTxInf, repeated InstrForNxtAgt elements sit directly under the
        /// transaction.
        /// </summary>
        [XmlElement("InstrForNxtAgt")]
        public InstructionForNextAgent1[] InstrForNxtAgt { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class PaymentIdentification3
    {
        public string InstrId { get; set; }
        public string EndToEndId { get; set; }
        public string TxId { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class PaymentTypeInformation21
    {
        public ServiceLevel8Choice SvcLvl { get; set; }
        public LocalInstrument2Choice LclInstrm { get; set; }
        public CategoryPurpose1Choice CtgyPurp { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class ServiceLevel8Choice
    {
        /// <summary>
        /// Item holds whichever of Cd or Prtry is present. On reading, the element's name is stored
        /// in ItemElementName; on writing, ItemElementName chooses the element to emit. For
        /// example, &lt;Cd&gt;X&lt;/Cd&gt; gives Item "X" and ItemElementName Cd.
        /// </summary>
        [XmlElement("Cd", typeof(string))]
        [XmlElement("Prtry", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }

        /// <summary>
        /// XmlIgnore keeps the identifier out of the XML. Cd is its first enum member and so its
        /// default, which means a new instance writes Cd unless this is set to Prtry.
        /// </summary>
        [XmlIgnore]
        public CodeOrProprietaryType ItemElementName { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class LocalInstrument2Choice
    {
        /// <summary>
        /// Same Cd or Prtry choice as ServiceLevel8Choice, with the element name held in
        /// ItemElementName.
        /// </summary>
        [XmlElement("Cd", typeof(string))]
        [XmlElement("Prtry", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }

        [XmlIgnore]
        public CodeOrProprietaryType ItemElementName { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class CategoryPurpose1Choice
    {
        /// <summary>
        /// Same Cd or Prtry choice, recorded in ItemElementName.
        /// </summary>
        [XmlElement("Cd", typeof(string))]
        [XmlElement("Prtry", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }

        [XmlIgnore]
        public CodeOrProprietaryType ItemElementName { get; set; }
    }

    /// <summary>
    /// XmlChoiceIdentifier matches enum members to element names by name, so these members must be
    /// spelled exactly as the elements are. IncludeInSchema false keeps the enum out of any
    /// generated schema.
    /// </summary>
    [XmlType(Namespace = Document.Ns, IncludeInSchema = false)]
    public enum CodeOrProprietaryType
    {
        Cd,
        Prtry
    }

    [XmlType(Namespace = Document.Ns)]
    public class ActiveCurrencyAndAmount
    {
        /// <summary>
        /// The currency is read from an attribute and the amount from the element's text. For
        /// example, &lt;IntrBkSttlmAmt Ccy="USD"&gt;500.00&lt;/IntrBkSttlmAmt&gt; gives Ccy "USD"
        /// and Value 500.00.
        /// </summary>
        [XmlAttribute]
        public string Ccy { get; set; }

        [XmlText]
        public decimal Value { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class BranchAndFinancialInstitutionIdentification5
    {
        public FinancialInstitutionIdentification8 FinInstnId { get; set; }
        public BranchData2 BrnchId { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class FinancialInstitutionIdentification8
    {
        public string BICFI { get; set; }
        public string Nm { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class BranchData2
    {
        public string Id { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class CashAccount24
    {
        public AccountIdentification4Choice Id { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class AccountIdentification4Choice
    {
        /// <summary>
        /// No choice identifier is used here, so the runtime type of Item decides the element: a
        /// string is IBAN and a GenericAccountIdentification1 is Othr. After reading, callers test
        /// Item's type to learn which one was present.
        /// </summary>
        [XmlElement("IBAN", typeof(string))]
        [XmlElement("Othr", typeof(GenericAccountIdentification1))]
        public object Item { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class GenericAccountIdentification1
    {
        public string Id { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class InstructionForNextAgent1
    {
        public string InstrInf { get; set; }
    }
}
