// camt.054.001.04 BankToCustomerDebitCreditNotification: settlement confirmation of one entry.
using System;
using System.Xml.Serialization;

namespace Core.i20022.camt05400104
{
    /// <summary>
    /// Maps a camt.054 debit or credit notification for XmlSerializer. The path runs Document,
    /// BkToCstmrDbtCdtNtfctn, then GrpHdr.MsgId and one AccountNotification7 per Ntfctn element,
    /// each holding the account and its entries. An entry has a value date and, under NtryDtls and
    /// TxDtls, per-transaction references, amount, sign and related parties. Unlike the camt.053
    /// entry, the amount and sign sit on the transaction, not on the entry.
    /// </summary>
    [XmlType(Namespace = Ns)]
    [XmlRoot("Document", Namespace = Ns, IsNullable = false)]
    public class Document
    {
        internal const string Ns = "urn:iso:std:iso:20022:tech:xsd:camt.054.001.04";

        public BankToCustomerDebitCreditNotificationV04 BkToCstmrDbtCdtNtfctn { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class BankToCustomerDebitCreditNotificationV04
    {
        public GroupHeader58 GrpHdr { get; set; }

        [XmlElement("Ntfctn")]
        public AccountNotification7[] Ntfctn { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class GroupHeader58
    {
        public string MsgId { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class AccountNotification7
    {
        public CashAccount25 Acct { get; set; }

        [XmlElement("Ntry")]
        public ReportEntry4[] Ntry { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class CashAccount25
    {
        public AccountIdentification4Choice Id { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class AccountIdentification4Choice
    {
        /// <summary>
        /// Item is a string for IBAN or a GenericAccountIdentification1 for Othr.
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
    public class ReportEntry4
    {
        public DateAndDateTimeChoice ValDt { get; set; }

        [XmlElement("NtryDtls")]
        public EntryDetails3[] NtryDtls { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class DateAndDateTimeChoice
    {
        /// <summary>
        /// ItemElementName records Dt or DtTm. Dt is read and written as xs:date, while DtTm keeps
        /// the time of day.
        /// </summary>
        [XmlElement("Dt", typeof(DateTime), DataType = "date")]
        [XmlElement("DtTm", typeof(DateTime))]
        [XmlChoiceIdentifier("ItemElementName")]
        public DateTime Item { get; set; }

        [XmlIgnore]
        public DateOrDateTimeType ItemElementName { get; set; }
    }

    [XmlType(Namespace = Document.Ns, IncludeInSchema = false)]
    public enum DateOrDateTimeType
    {
        Dt,
        DtTm
    }

    [XmlType(Namespace = Document.Ns)]
    public class EntryDetails3
    {
        [XmlElement("TxDtls")]
        public EntryTransaction4[] TxDtls { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class EntryTransaction4
    {
        public TransactionReferences3 Refs { get; set; }
        /// <summary>
        /// Ccy comes from the attribute and Value from the element text, parsed
        /// culture-invariantly.
        /// </summary>
        public ActiveOrHistoricCurrencyAndAmount Amt { get; set; }
        /// <summary>
        /// There is no Specified flag, so an absent indicator reads as CRDT.
        /// </summary>
        public CreditDebitCode CdtDbtInd { get; set; }
        public TransactionParties3 RltdPties { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class TransactionReferences3
    {
        /// <summary>
        /// Each reference is text and reads as null when its element is absent.
        /// </summary>
        public string InstrId { get; set; }
        public string EndToEndId { get; set; }
        public string TxId { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class ActiveOrHistoricCurrencyAndAmount
    {
        [XmlAttribute]
        public string Ccy { get; set; }

        [XmlText]
        public decimal Value { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public enum CreditDebitCode
    {
        CRDT,
        DBIT
    }

    [XmlType(Namespace = Document.Ns)]
    public class TransactionParties3
    {
        /// <summary>
        /// Dbtr and Cdtr each identify a party by organisation BIC or by private ids. Either one is
        /// null when its element is absent.
        /// </summary>
        public PartyIdentification43 Dbtr { get; set; }
        public PartyIdentification43 Cdtr { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class PartyIdentification43
    {
        public Party11Choice Id { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class Party11Choice
    {
        /// <summary>
        /// OrgId yields an OrganisationIdentification8 whose AnyBIC holds the BIC. PrvtId yields a
        /// PersonIdentification5 with one Othr id per element. Callers branch on the runtime type
        /// of Item.
        /// </summary>
        [XmlElement("OrgId", typeof(OrganisationIdentification8))]
        [XmlElement("PrvtId", typeof(PersonIdentification5))]
        public object Item { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class OrganisationIdentification8
    {
        public string AnyBIC { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class PersonIdentification5
    {
        /// <summary>
        /// Repeated Othr elements sit directly under PrvtId, with no wrapper.
        /// </summary>
        [XmlElement("Othr")]
        public GenericPersonIdentification1[] Othr { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class GenericPersonIdentification1
    {
        public string Id { get; set; }
    }
}
