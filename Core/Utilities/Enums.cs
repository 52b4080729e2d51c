namespace Core.Utilities
{
    /// <summary>
    /// Status of an outward item (EdrOut.Status).
    /// </summary>
    public enum OutItemStatus
    {
        Init = 0,
        Queued = 1,
        OutgoingAck = 2,
        Pending = 3,
        Accepted = 4,
        AcceptedSettlementInProcess = 5,
        AcceptedSettlementCompleted = 6,
        SuccessConfirmationReceived = 7,
        Rejected = 8,
        Cancelled = 9,
        NeedNotCancel = 10,
        OutboundTxUnsuccessfulByBench = 11,
        Invalid = 12,
        Error = 13,
        BridgeError = 14
    }

    /// <summary>
    /// Status of an inward item (EdrIn.Status).
    /// </summary>
    public enum InItemStatus
    {
        Accepted = 1,
        Queued = 2,
        Rejected = 3,
        Cancellation = 4,
        NeedNotCancel = 5,
        SuccessConfirmationReceived = 6,
        ReturnOKConfirmReceived = 7,
        BridgeError = 8,
        Dishonored = 9
    }

    /// <summary>
    /// Kind of answer stored on a request (ReqResponse.Response).
    /// </summary>
    public enum InwardResponse
    {
        ACK = 1,
        NAK = 2
    }

    public enum SmsStatus
    {
        GotResponse = 2
    }

    public enum EventType
    {
        BalanceEnquiry = 1
    }

    /// <summary>
    /// Category purpose codes; stored as text padded to three digits.
    /// </summary>
    public enum TransactionCodeRtgs
    {
        TaxPayment = 41,
        VatPayment = 42,
        CustomsPayment = 43,
        LVP = 60
    }

    /// <summary>
    /// EdrIn.ItemType and EdrOut.ItemType. A credit confirmation that waits for its pacs.008 is
    /// stored with ItemType 50.
    /// </summary>
    public enum EdrItemType
    {
        RegularPayment = 0,
        RegularInvestment = 1,
        Return = 2,
        DirectDebit = 3,
        IncomingLowValuePayment = 4,
        ILF = 5
    }

    public enum LocalInstrumentEnum
    {
        NotSet = 0,
        CSTD = 1
    }
}
