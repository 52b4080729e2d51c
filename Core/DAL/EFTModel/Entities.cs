/*
 * Plain entity classes of the EFT model, with keys found by EF Core convention. A property named
 * Id, or the class name plus Id (such as EdrInId or BranchId), is the key, and its int or long
 * value is generated by the store on insert. Bank and AccountMobile take string keys marked with
 * [Key], and EdrOutExtra takes a key the caller must supply. Branch and EdrOut declare navigations
 * through [ForeignKey]; other id columns, such as ParentId or SettResponseId, are plain values
 * with no declared relationship.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Core.DAL.EFTModel
{
    public class EFTSetting
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class BankAccount
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public string Currency { get; set; }
        public string AcType { get; set; }
        /// <summary>
        /// Null until AccountRepository.UpdateBalance sets it, together with BalanceType and
        /// BalanceTime, on the row whose Number matches.
        /// </summary>
        public decimal? Balance { get; set; }
        public string BalanceType { get; set; }
        public DateTime? BalanceTime { get; set; }
    }

    public class Bank
    {
        [Key]
        public string BankCode { get; set; }
        public string BankName { get; set; }
        public string ShortName { get; set; }
        /// <summary>
        /// BankCodeOf in InwardTransRepo resolves a BIC to its BankCode through this column.
        /// </summary>
        public string SwiftCode { get; set; }
    }

    public class Branch
    {
        public int BranchId { get; set; }
        public string BankCode { get; set; }
        public string RoutingNumber { get; set; }
        public string BranchName { get; set; }
        public string BranchIdCbs { get; set; }
        /// <summary>
        /// GetBankDetail and GetDefaultBranch pick a bank's branch by this flag; when a bank has
        /// several default branches, the first one found is used.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// [ForeignKey] names BankCode as the key behind this navigation, which BranchRepo loads
        /// with Include.
        /// </summary>
        [ForeignKey("BankCode")]
        public Bank Bank { get; set; }
    }

    public class EdrIn
    {
        public long EdrInId { get; set; }
        /// <summary>
        /// Holds an EdrItemType value cast to int, or one of the raw values 50 and 51 that
        /// InwardTransRepo uses for credit and debit confirmations.
        /// </summary>
        public int ItemType { get; set; }
        /// <summary>
        /// Holds an InItemStatus value cast to int.
        /// </summary>
        public int Status { get; set; }
        public int? BranchId { get; set; }
        /// <summary>
        /// A bank code resolved from OtherBic, or the BIC itself when no Bank row carries it.
        /// </summary>
        public string OtherBank { get; set; }
        public string OtherBic { get; set; }
        /// <summary>
        /// Filled from the senderBranch argument of UpdateEdrIn.
        /// </summary>
        public string OtherRtNo { get; set; }
        public string ReceiverBranch { get; set; }
        public string MsgId { get; set; }
        public string TransactionId { get; set; }
        public string EndToEndId { get; set; }
        public string InstructionId { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// InwardTransRepo stores only the date part here, and its lookups compare against
        /// settlementDate.Date.
        /// </summary>
        public DateTime SettlementDate { get; set; }
        public DateTime CreationDate { get; set; }
        public string ReceiverAccount { get; set; }
        public string ReceiverName { get; set; }
        public string SenderAccount { get; set; }
        public string SenderName { get; set; }
        public string CategoryPurpose { get; set; }
        /// <summary>
        /// Holds a LocalInstrumentEnum value cast to int.
        /// </summary>
        public int LocalInstrument { get; set; }
        public string ServiceLevel { get; set; }
        public string Purpose { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// UpdateCbsTxId sets this together with CbsTxId; UpdateEdrIn and AddUpdateEdrInReturn also
        /// write it.
        /// </summary>
        public int CbsStatus { get; set; }
        public string CbsTxId { get; set; }
        /// <summary>
        /// ReturnCode and ReturnReason are written by AddUpdateEdrInReturn and
        /// UpdateOutRetStatusByParentTxId; UpdateEdrIn leaves them as they were.
        /// </summary>
        public string ReturnCode { get; set; }
        public string ReturnReason { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// The Id of the EdrIn this row belongs to: a return points to its item, and a debit
        /// confirmation to its inward copy. UpdateOutRetStatusByParentTxId and
        /// UpdateEdrStatusWithReturnChild find children through this value.
        /// </summary>
        public long? ParentId { get; set; }
    }

    public class EdrOut
    {
        public long EdrOutId { get; set; }
        public int ItemType { get; set; }
        public int Status { get; set; }
        public string StatusCode { get; set; }
        public string StatusReason { get; set; }
        public int? BranchId { get; set; }
        public string OtherBranch { get; set; }
        public string MsgId { get; set; }
        public string TransactionId { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiverAccount { get; set; }
        public string SenderName { get; set; }
        public string SenderAccount { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime SettlementDate { get; set; }
        public string CategoryPurpose { get; set; }
        public string InstructionForNextAgent { get; set; }
        public string CbsTxIdParking { get; set; }
        public string RemittanceInfo { get; set; }
        public long? ParentId { get; set; }

        /// <summary>
        /// BranchId is nullable, so this navigation is optional.
        /// </summary>
        [ForeignKey("BranchId")]
        public Branch Branch { get; set; }
    }

    public class EdrOutExtra
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long EdrOutId { get; set; }
        public string SenderEmail { get; set; }
        public string ReceiverEmail { get; set; }
    }

    public class ReqResponse
    {
        public long Id { get; set; }
        public string RequestId { get; set; }
        public short EventType { get; set; }
        public DateTime RequestTime { get; set; }
        /// <summary>
        /// Response and ResponseTime are nullable, so a row can be stored before any response value
        /// is known.
        /// </summary>
        public short? Response { get; set; }
        public string ResponseCode { get; set; }
        public string ResponseReason { get; set; }
        public DateTime? ResponseTime { get; set; }
    }

    public class IncomingMessage
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public string Text { get; set; }
        public string Reference { get; set; }
        public bool IsIncoming { get; set; }
        public DateTime MessageTime { get; set; }
    }

    public class SettResponse
    {
        public long Id { get; set; }
        public string ResponseMsgId { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime SettDate { get; set; }
    }

    public class SettEvent
    {
        public long Id { get; set; }
        public long SettResponseId { get; set; }
        public string Name { get; set; }
        public DateTime Scheduled { get; set; }
        public DateTime? Started { get; set; }
        public DateTime? Ended { get; set; }
    }

    public class BankAccountBalance
    {
        public long Id { get; set; }
        public string AccountNumber { get; set; }
        public long SeqNum { get; set; }
        public string StatementId { get; set; }
        public int PageNo { get; set; }
        public decimal? AmountCLAV { get; set; }
        public decimal? AmountCLBD { get; set; }
        public decimal? AmountPRCD { get; set; }
        public decimal? AmountRESV { get; set; }
        public decimal? AmountOPBD { get; set; }
        public bool TypeCLAV { get; set; }
        public bool TypeCLBD { get; set; }
        public bool TypePRCD { get; set; }
        public bool TypeRESV { get; set; }
        public bool TypeOPBD { get; set; }
        public bool TypeFWAV { get; set; }
        public DateTime DateBalance { get; set; }
        public DateTime CreationTime { get; set; }
    }

    public class BankAccountEntry
    {
        public long Id { get; set; }
        public long BankAccountBalanceId { get; set; }
        public decimal Amount { get; set; }
        public string Status { get; set; }
        public bool DrCr { get; set; }
        public DateTime DateBalance { get; set; }
        public string TxCode { get; set; }
        public string TxId { get; set; }
        public string EndToEndId { get; set; }
        public string AccSvcRef { get; set; }
        public string InstrId { get; set; }
    }

    public class BankAccountBalance052
    {
        public long Id { get; set; }
        public string AccountNumber { get; set; }
        public long SeqNum { get; set; }
        public decimal? AmountCLAV { get; set; }
        public decimal? AmountCLBD { get; set; }
        public decimal? AmountFWAV { get; set; }
        public decimal? AmountRESV { get; set; }
        public decimal? AmountOPBD { get; set; }
        public bool TypeCLAV { get; set; }
        public bool TypeCLBD { get; set; }
        public bool TypePRCD { get; set; }
        public bool TypeFWAV { get; set; }
        public bool TypeRESV { get; set; }
        public bool TypeOPBD { get; set; }
        public DateTime DateBalance { get; set; }
        public DateTime CreationTime { get; set; }
        public decimal CrAmount { get; set; }
        public decimal DrAmount { get; set; }
        public int CrCount { get; set; }
        public int DrCount { get; set; }
    }

    public class Sm
    {
        public long Id { get; set; }
        /// <summary>
        /// Built by AccountRepository.Queue; UpdateSms uses it to find the row.
        /// </summary>
        public string RequestId { get; set; }
        public string Receiver { get; set; }
        public string Account { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// AccountRepository uses 0 for pending and 1 for taken; UpdateSms writes whatever status
        /// its caller passes.
        /// </summary>
        public short Status { get; set; }
        public DateTime CreationTime { get; set; }
        public string ResponseId { get; set; }
        public string StatusPrime { get; set; }
        public string ErrorCode { get; set; }
        public string Channel { get; set; }
        public DateTime? ResponseTime { get; set; }
    }

    /// <summary>
    /// The mobile number registered for SMS on a customer account.
    /// </summary>
    public class AccountMobile
    {
        [Key]
        public string AccountNumber { get; set; }
        public string Mobile { get; set; }
    }

    public class ReturnReason
    {
        public int Id { get; set; }
        /// <summary>
        /// GetReturnReasonsByGroupList selects rows by exact match on this column.
        /// </summary>
        public string GroupName { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }

    public class AckNak
    {
        public long Id { get; set; }
        public string Category { get; set; }
        public string Property { get; set; }
        public string OriginalMessageType { get; set; }
        public string OriginalMessageId { get; set; }
        public string RbacValidity { get; set; }
        /// <summary>
        /// Written from the status argument of AckNakRepo.Insert, not from the notice.
        /// </summary>
        public string Status { get; set; }
        public DateTime ReceivedTime { get; set; }
    }

    public class ScheduledTask
    {
        public long Id { get; set; }
        public string TaskType { get; set; }
        public string Param { get; set; }
        public string Value { get; set; }
        public string Reference { get; set; }
        public DateTime CreationTime { get; set; }
    }
}
