// camt.052.001.04 BankToCustomerAccountReport: intraday balances of our settlement account.
using System;
using System.Xml.Serialization;

namespace Core.i20022.camt05200104
{
    /// <summary>
    /// Maps a camt.052 account report for XmlSerializer. Each Rpt element becomes an
    /// AccountReport16 with the account id, its balances and its credit and debit totals. A balance
    /// pairs a type (a standard code or proprietary text) with an amount and currency, a credit or
    /// debit sign and a date or date-time. These types mirror same-named ones in the camt.053 and
    /// camt.054 namespaces, but they are distinct C# types.
    /// </summary>
    [XmlType(Namespace = Ns)]
    [XmlRoot("Document", Namespace = Ns, IsNullable = false)]
    public class Document
    {
        internal const string Ns = "urn:iso:std:iso:20022:tech:xsd:camt.052.001.04";

        public BankToCustomerAccountReportV04 BkToCstmrAcctRpt { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class BankToCustomerAccountReportV04
    {
        [XmlElement("Rpt")]
        public AccountReport16[] Rpt { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class AccountReport16
    {
        public string Id { get; set; }
        public decimal ElctrncSeqNb { get; set; }
        public DateTime CreDtTm { get; set; }
        public CashAccount25 Acct { get; set; }

        [XmlElement("Bal")]
        public CashBalance3[] Bal { get; set; }

        public TotalTransactions4 TxsSummry { get; set; }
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
        /// IBAN yields a string and Othr a GenericAccountIdentification1, so the account id is
        /// either Item itself or Item's Id.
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
    public class CashBalance3
    {
        public BalanceType13 Tp { get; set; }
        public ActiveOrHistoricCurrencyAndAmount Amt { get; set; }
        /// <summary>
        /// Non-optional enum: an absent CdtDbtInd reads as CRDT, the first member, and the value is
        /// always written.
        /// </summary>
        public CreditDebitCode CdtDbtInd { get; set; }
        public DateAndDateTimeChoice Dt { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class BalanceType13
    {
        public BalanceType10Choice CdOrPrtry { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class BalanceType10Choice
    {
        /// <summary>
        /// Cd yields a boxed BalanceType12Code and Prtry a string.
        /// </summary>
        [XmlElement("Cd", typeof(BalanceType12Code))]
        [XmlElement("Prtry", typeof(string))]
        public object Item { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public enum BalanceType12Code
    {
        XPCD,
        OPAV,
        ITAV,
        CLAV,
        FWAV,
        CLBD,
        ITBD,
        OPBD,
        PRCD,
        INFO
    }

    [XmlType(Namespace = Document.Ns)]
    public enum CreditDebitCode
    {
        CRDT,
        DBIT
    }

    [XmlType(Namespace = Document.Ns)]
    public class ActiveOrHistoricCurrencyAndAmount
    {
        /// <summary>
        /// Ccy comes from the attribute and Value from the element text, so the text 1500.25 gives
        /// Value 1500.25.
        /// </summary>
        [XmlAttribute]
        public string Ccy { get; set; }

        [XmlText]
        public decimal Value { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class DateAndDateTimeChoice
    {
        /// <summary>
        /// Both branches hold a DateTime. ItemElementName records which element was read, and it
        /// must be set before writing, since it picks Dt (date only) or DtTm.
        /// </summary>
        [XmlElement("Dt", typeof(DateTime), DataType = "date")]
        [XmlElement("DtTm", typeof(DateTime))]
        [XmlChoiceIdentifier("ItemElementName")]
        public DateTime Item { get; set; }

        [XmlIgnore]
        public DateOrDateTimeType ItemElementName { get; set; }
    }

    /// <summary>
    /// IncludeInSchema = false keeps this helper enum out of generated schemas. Its member names
    /// must match the Dt and DtTm element names.
    /// </summary>
    [XmlType(Namespace = Document.Ns, IncludeInSchema = false)]
    public enum DateOrDateTimeType
    {
        Dt,
        DtTm
    }

    [XmlType(Namespace = Document.Ns)]
    public class TotalTransactions4
    {
        public NumberAndSumOfTransactions1 TtlCdtNtries { get; set; }
        public NumberAndSumOfTransactions1 TtlDbtNtries { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class NumberAndSumOfTransactions1
    {
        public string NbOfNtries { get; set; }
        public decimal Sum { get; set; }

        /// <summary>
        /// Sum is written only while this is true, and this is set true when Sum is read.
        /// NbOfNtries stays text.
        /// </summary>
        [XmlIgnore]
        public bool SumSpecified { get; set; }
    }
}
