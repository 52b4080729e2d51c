/*
 * GetAccResponse, GetSmsResponse and FtResponse are plain result objects for T24 calls.
 * GetSmsResponse has the same fields that AccountRepository.UpdateSms writes into an Sm row.
 */
namespace Core.DAL.Entities.T24Entities
{
    public class GetAccResponse
    {
        public bool Success { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string AccNo { get; set; }
        public string Name { get; set; }
        public string Currency { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// Balance is a string here, unlike the decimal balances of the EFT model; any parsing is
        /// up to the caller.
        /// </summary>
        public string Balance { get; set; }
        public string MobileNo { get; set; }
        public string Email { get; set; }
    }

    public class GetSmsResponse
    {
        public string RequestId { get; set; }
        public string ResponseId { get; set; }
        public string StatusPrime { get; set; }
        public string ErrorCode { get; set; }
        public string Channel { get; set; }
    }

    public class FtResponse
    {
        public bool Success { get; set; }
        public bool BridgeError { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string T24TxId { get; set; }
    }
}
