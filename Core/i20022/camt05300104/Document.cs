// camt.053.001.04 BankToCustomerStatement: end-of-day statement of our settlement account.
using System;
using System.Xml.Serialization;

namespace Core.i20022.camt05300104
{
    /// <summary>
    /// Maps a camt.053 statement for XmlSerializer. Each Stmt element becomes an AccountStatement4
    /// with a page number, sequence number, account, balances and entries. Each entry carries an
    /// amount, a sign, a booking status, a proprietary bank transaction code, and the references of
    /// its transactions under NtryDtls and TxDtls. Account, balance, amount and date types repeat
    /// camt.052 shapes as separate types of this namespace, so values of one cannot be assigned to
    /// the other.
    /// </summary>
    [XmlType(Namespace = Ns)]
    [XmlRoot("Document", Namespace = Ns, IsNullable = false)]
    public class Document
    {
        internal const string Ns = "urn:iso:std:iso:20022:tech:xsd:camt.053.001.04";

        public BankToCustomerStatementV04 BkToCstmrStmt { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class BankToCustomerStatementV04
    {
        [XmlElement("Stmt")]
        public AccountStatement4[] Stmt { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class AccountStatement4
    {
        public string Id { get; set; }
        /// <summary>
        /// PgNb is text, so page numbers are not range-checked when read.
        /// </summary>
        public Pagination StmtPgntn { get; set; }
        /// <summary>
        /// ElctrncSeqNb and CreDtTm have no Specified flag, so if absent they read as 0 and
        /// DateTime.MinValue.
        /// </summary>
        public decimal ElctrncSeqNb { get; set; }
        public DateTime CreDtTm { get; set; }
        public CashAccount25 Acct { get; set; }

        [XmlElement("Bal")]
        public CashBalance3[] Bal { get; set; }

        [XmlElement("Ntry")]
        public ReportEntry4[] Ntry { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class Pagination
    {
        public string PgNb { get; set; }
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
        /// Item is a string for IBAN or a GenericAccountIdentification1 for Othr, so callers test
        /// its type to read the id.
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
        /// Cd yields a boxed BalanceType12Code and Prtry free text. Code text outside the enum
        /// names makes deserialization throw.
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
        [XmlAttribute]
        public string Ccy { get; set; }

        /// <summary>
        /// Parsed as xs:decimal, so the text must use a dot separator whatever the thread culture,
        /// for example 1500.25.
        /// </summary>
        [XmlText]
        public decimal Value { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class DateAndDateTimeChoice
    {
        /// <summary>
        /// ItemElementName tells whether Item came from Dt (date only) or DtTm. If left unset when
        /// writing, its default Dt drops the time of day.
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
    public class ReportEntry4
    {
        public ActiveOrHistoricCurrencyAndAmount Amt { get; set; }
        public CreditDebitCode CdtDbtInd { get; set; }
        /// <summary>
        /// Sts must be BOOK, PDNG or INFO. Other text makes deserialization throw, and an absent
        /// Sts reads as BOOK.
        /// </summary>
        public EntryStatus2Code Sts { get; set; }
        public BankTransactionCodeStructure4 BkTxCd { get; set; }

        /// <summary>
        /// Each NtryDtls holds TxDtls elements, so one entry can carry the references of several
        /// transactions.
        /// </summary>
        [XmlElement("NtryDtls")]
        public EntryDetails3[] NtryDtls { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public enum EntryStatus2Code
    {
        BOOK,
        PDNG,
        INFO
    }

    [XmlType(Namespace = Document.Ns)]
    public class BankTransactionCodeStructure4
    {
        public ProprietaryBankTransactionCodeStructure1 Prtry { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class ProprietaryBankTransactionCodeStructure1
    {
        public string Cd { get; set; }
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
    }

    [XmlType(Namespace = Document.Ns)]
    public class TransactionReferences3
    {
        /// <summary>
        /// Each reference is text and reads as null when its element is absent.
        /// </summary>
        public string AcctSvcrRef { get; set; }
        public string InstrId { get; set; }
        public string EndToEndId { get; set; }
        public string TxId { get; set; }
    }
}
