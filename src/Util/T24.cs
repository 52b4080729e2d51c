/*
 * Calls an HTTP bridge with WebClient GET requests, passing every parameter in the query string,
 * to look up an account, send an SMS, and input, authorise, reverse or delete fund transfers. The
 * account and transfer calls send the same login parameters from ProcessConstants, check the reply
 * for a configured error token first, and then split the plain-text reply on '~' or on ',' and
 * '/'. ProcessInward and ProcessInwardReturn run FundTransfer twice, with ftMode "0" and then "1",
 * record the result through the repositories they are given, and then use GetAccount for the
 * balance shown in a queued SMS. Most failures come back as response objects or status strings.
 * The exceptions are the FATAL errors raised when an outcome cannot be saved. When enabled, Log
 * appends each query, with its secrets masked, and each reply to a daily file.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Core.DAL.EFTModel;
using Core.DAL.Entities.T24Entities;
using Core.DAL.Repo;
using Core.Utilities;

namespace RtgsFileProcessor.Util
{
    /// <summary>
    /// Holds only static members and no shared state. Each call opens its own WebClient and reads
    /// its settings from ProcessConstants.
    /// </summary>
    public class T24
    {
        #region Account

        /// <summary>
        /// Any failure, including a network error, an empty reply or a reply with too few '~'
        /// fields, comes back as Success = false with the exception message instead of being
        /// thrown.
        /// </summary>
        public static GetAccResponse GetAccount(string accNo)
        {
            try
            {
                string result;
                using (var webClient = new WebClient())
                {
                    webClient.QueryString.Add("loginId", ProcessConstants.T_LoginId);
                    webClient.QueryString.Add("password", ProcessConstants.T_Password);
                    webClient.QueryString.Add("rss", ProcessConstants.T_Inputer_Password);
                    webClient.QueryString.Add("routineId", "rtgs_ac");
                    webClient.QueryString.Add("routineParam", accNo);

                    result = webClient.DownloadString(ProcessConstants.T_GetAcUrl);

                    // An empty or whitespace-only reply is rejected before Log runs, so such
                    // replies never reach the log file.
                    if (string.IsNullOrEmpty(result.Trim()))
                        throw new Exception("Empty Response: Invalid Account");
                    Log(result, webClient.QueryString);
                }
                // An error reply keeps its whole text as ErrorMessage. ErrorCode is the piece
                // after the first T_ErrorParser, or "N/A" when the parser text does not occur.
                if (result.Contains(ProcessConstants.T_ErrorToken))
                {
                    string[] split = result.Split(new string[] { ProcessConstants.T_ErrorParser }, StringSplitOptions.None);
                    return new GetAccResponse { Success = false, ErrorCode = split.Count() > 1 ? split[1] : "N/A", ErrorMessage = result };
                }
                // Fields 0 and 2 to 5 are read by position and field 1 is skipped. MobileNo and
                // Email are read from the end, so extra fields in the middle do not shift them. A
                // reply with fewer than six fields throws IndexOutOfRangeException, and the catch
                // below turns it into a failed response.
                string[] parts = result.Split('~');

                return new GetAccResponse
                {
                    Success = true,
                    AccNo = parts[0],
                    Name = parts[2],
                    Currency = parts[3],
                    Address = parts[4],
                    Balance = parts[5],
                    MobileNo = parts[parts.Length - 2],
                    Email = parts[parts.Length - 1]
                };
            }
            catch (Exception e)
            {
                return new GetAccResponse { Success = false, ErrorMessage = e.Message };
            }
        }
        #endregion

        #region SMS
        /// <summary>
        /// Returns the provider's response id, status, error code and channel from fields 1 to 4 of
        /// the '~'-separated reply. Field 0 is not read.
        /// </summary>
        public static GetSmsResponse SendSms(string requestId, string mobileNo, string text)
        {
            try
            {
                using (var webClient = new WebClient())
                {
                    webClient.QueryString.Add("requestId", requestId);
                    webClient.QueryString.Add("mobile", mobileNo);
                    webClient.QueryString.Add("user", ProcessConstants.T_LoginIdSms);
                    webClient.QueryString.Add("pass", ProcessConstants.T_PasswordSms);
                    // The text is escaped here, '&' and '#' included, as WebClient puts the query
                    // values into the URL as they are.
                    webClient.QueryString.Add("txt", Uri.EscapeDataString(text));

                    var result = webClient.DownloadString(ProcessConstants.T_SmsUrl);

                    // An empty reply is turned into an exception, so it ends in the same "999"
                    // response as a network failure.
                    if (string.IsNullOrEmpty(result.Trim()))
                        throw new Exception("Empty Response: sms sending failed");
                    Log(result, webClient.QueryString);
                    // A reply with fewer than five '~' fields throws here, and the catch returns
                    // the "999" response.
                    var parts = result.Split('~');
                    return new GetSmsResponse
                    {
                        RequestId = requestId,
                        ResponseId = parts[1],
                        StatusPrime = parts[2],
                        ErrorCode = parts[3],
                        Channel = parts[4],
                    };
                }
            }
            catch (Exception)
            {
                // Every failure gives this fixed response. Callers can tell it from a real reply
                // by ErrorCode "999" and ResponseId "N/A".
                return new GetSmsResponse
                {
                    RequestId = requestId,
                    ErrorCode = "999",
                    ResponseId = "N/A",
                    StatusPrime = "999",
                    Channel = "999",
                };
            }
        }

        #endregion

        #region FT

        /// <param name="ftMode">0 or 1</param>
        public static FtResponse FundTransfer(string ftVersion, string ftMode, string drAcc, string crAcc, string txId, string cbsBranchId, string currency,
            string amount, string details, string t24TxId, string traceNo, string bankname, string otherBranch, string account, string name)
        {
            // Removes each run of the characters / \ ~ ! @ # $ % ^ & * ( ) ; : . , ' | - _ + =
            // from the values it is applied to. For example, "AB/12-3" becomes "AB123".
            var cleanRegEx = new Regex("[/\\\\~!@#$%^&*();:.,'|\\-_+=]+", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.Compiled);
            //requestId, ftFunction, ftVersion, transactionType,
            //requestId, ftCompanyId, debitAccount, debitCurrency, creditAccount, amount, debitNarration, creditNarration, paymentDetails, txnId
            try
            {
                // traceNo and name are trimmed, passed through subStringOurs(35) and then cleaned.
                // bankname and otherBranch are trimmed and passed through subStringOurs(35) only.
                traceNo = cleanRegEx.Replace(traceNo.Trim().subStringOurs(35), "");
                bankname = bankname.Trim().subStringOurs(35);
                otherBranch = otherBranch.Trim().subStringOurs(35);
                name = cleanRegEx.Replace(name.Trim().subStringOurs(35), "");
                using (var client = new WebClient())
                {
                    client.QueryString.Add("loginId", ProcessConstants.T_LoginId);
                    client.QueryString.Add("password", ProcessConstants.T_Password);
                    client.QueryString.Add("rss", ProcessConstants.T_Inputer_Password);
                    client.QueryString.Add("ftVersion", ftVersion);
                    client.QueryString.Add("ftFunction", "I");
                    client.QueryString.Add("ftMode", ftMode);
                    client.QueryString.Add("requestId", cleanRegEx.Replace(txId, ""));
                    client.QueryString.Add("transactionType", ProcessConstants.T_FtTxType);
                    client.QueryString.Add("ftCompanyId", cleanRegEx.Replace(cbsBranchId, ""));
                    client.QueryString.Add("debitAccount", cleanRegEx.Replace(drAcc.Trim(), ""));
                    client.QueryString.Add("debitCurrency", currency);
                    client.QueryString.Add("creditAccount", cleanRegEx.Replace(crAcc.Trim(), ""));
                    client.QueryString.Add("amount", amount);
                    client.QueryString.Add("debitNarration", cleanRegEx.Replace(details, ""));
                    client.QueryString.Add("creditNarration", cleanRegEx.Replace(details, ""));
                    // The four values are joined with '~'. The cleaning regex removes any '~' from
                    // name and traceNo.
                    client.QueryString.Add("paymentDetails", $"{name}~{bankname}~{otherBranch}~{traceNo}");
                    // ProcessInward and ProcessInwardReturn pass null here, so their requests
                    // carry no txnId.
                    if (!string.IsNullOrEmpty(t24TxId))
                    {
                        client.QueryString.Add("txnId", t24TxId);
                    }
                    // The query is logged before the call as well as after it, so a request that
                    // throws still leaves a log entry.
                    Log($"Calling:{ProcessConstants.T_FTUrl}", client.QueryString);
                    var result = client.DownloadString(ProcessConstants.T_FTUrl);

                    Log(result, client.QueryString);
                    // An error-token reply and any exception both set BridgeError = true. A reply
                    // that parses but has a non-success status sets BridgeError = false.
                    // ProcessInward uses this flag to choose the item status.
                    if (result.Contains(ProcessConstants.T_ErrorToken))
                    {
                        string[] split = result.Split(new string[] { ProcessConstants.T_ErrorParser }, StringSplitOptions.None);
                        return new FtResponse { Success = false, BridgeError = true, ErrorCode = split.Count() > 1 ? split[1] : "N/A", ErrorMessage = result };
                    }
                    // The reply is read as "id/x/status,message". For example, "FT1/x/OK,done"
                    // gives idParts = ["FT1","x","OK"]. When "OK" equals T_FtSuccess, T24TxId is
                    // "FT1". A reply with fewer than three '/' parts throws, and the catch reports
                    // it as a bridge error.
                    string[] parts = result.Split(',');
                    string[] idParts = parts[0].Split('/');
                    if (idParts[2] == ProcessConstants.T_FtSuccess)
                    {
                        return new FtResponse
                        {
                            BridgeError = false,
                            Success = true,
                            T24TxId = idParts[0]

                        };
                    }
                    // A failure that the bridge answered takes its status as ErrorCode and the
                    // text after the first comma as ErrorMessage. If the reply has no comma,
                    // reading parts[1] throws and the catch reports it instead.
                    return new FtResponse { BridgeError = false, Success = false, ErrorCode = idParts[2], ErrorMessage = parts[1] };
                }
            }
            catch (Exception e)
            {
                return new FtResponse { BridgeError = true, Success = false, ErrorMessage = e.Message };
            }
        }

        /// <param name="ftFunction">A-R-D</param>
        public static FtResponse DelRevAuth(string ftFunction, string txId, string cbsBranchId, string t24TxId)
        { //rss, ftVersion, ftFunction, ftCompanyId, txnId
            try
            {
                // "I", the input function that FundTransfer sends, is refused here. This method
                // only acts on an existing transaction, identified by its t24TxId.
                if (ftFunction == "I") throw new Exception("Invalid FtFunction Value (A-R-D)");
                if (string.IsNullOrEmpty(t24TxId)) throw new Exception("Empty txnId");
                using (var client = new WebClient())
                {
                    client.QueryString.Add("loginId", ProcessConstants.T_LoginId);
                    client.QueryString.Add("password", ProcessConstants.T_Password);
                    // "A", "R" and "D" all use the authorizer password. For any other value,
                    // neither rss nor ftVersion is added to the query.
                    switch (ftFunction)
                    {
                        case "A":
                        case "R":
                        case "D":
                            client.QueryString.Add("rss", ProcessConstants.T_Authorizer_Password);
                            break;
                    }
                    // Authorise and delete use T_FtVersionAuth, and reverse uses T_FtVersionZero.
                    switch (ftFunction)
                    {
                        case "A":
                            client.QueryString.Add("ftVersion", ProcessConstants.T_FtVersionAuth);
                            break;
                        case "R":
                            client.QueryString.Add("ftVersion", ProcessConstants.T_FtVersionZero);
                            break;
                        case "D":
                            client.QueryString.Add("ftVersion", ProcessConstants.T_FtVersionAuth);
                            break;
                    }
                    client.QueryString.Add("ftFunction", ftFunction);
                    client.QueryString.Add("ftCompanyId", cbsBranchId);
                    client.QueryString.Add("txnId", t24TxId);
                    client.QueryString.Add("requestId", txId);
                    var result = client.DownloadString(ProcessConstants.T_FTUrl);

                    Log(result, client.QueryString);
                    // Error replies and successful replies are parsed the same way as in
                    // FundTransfer. BridgeError is not set in any response this method builds.
                    if (result.Contains(ProcessConstants.T_ErrorToken))
                    {
                        string[] split = result.Split(new string[] { ProcessConstants.T_ErrorParser }, StringSplitOptions.None);
                        return new FtResponse { Success = false, ErrorCode = split.Count() > 1 ? split[1] : "N/A", ErrorMessage = result };
                    }
                    string[] parts = result.Split(',');
                    string[] idParts = parts[0].Split('/');
                    if (idParts[2] == ProcessConstants.T_FtSuccess)
                    {
                        return new FtResponse
                        {
                            Success = true,
                            T24TxId = idParts[0]
                        };
                    }
                    return new FtResponse { Success = false, ErrorCode = idParts[2], ErrorMessage = parts[1] };

                }
            }
            catch (Exception e)
            {
                return new FtResponse { Success = false, ErrorMessage = e.Message };
            }
        }

        /// <summary>
        /// Credits an inward item from the HO parking account for its currency to the receiver
        /// account. It calls FundTransfer with ftMode "0", and only if that succeeds calls it again
        /// with ftMode "1". It then saves the T24 id and queues an SMS. It returns repo.Message
        /// with a suffix describing the outcome. Persistence failures are thrown as FATAL
        /// exceptions.
        /// </summary>
        public static string ProcessInward(EdrIn itemIn, InwardTransRepo repo, Branch ownBranch, AccountRepository accRepo, BranchRepo branchRepo, out bool isCBSSuccess)
        {
            isCBSSuccess = false;
            var prevMessage = repo.Message;
            // Starting with BridgeError = true means that a failure before any transfer call, such
            // as a missing parking account or bank, is recorded as InItemStatus.BridgeError rather
            // than Dishonored.
            var cbsResponse = new FtResponse { BridgeError = true, Success = false };
            try
            {
                var parkingAccount = ProcessConstants.GetHoParkingAcc(itemIn.Currency, ProcessConstants.T_BranchId);
                if (parkingAccount == null)
                    throw new Exception($"HO Parking Account not found for {itemIn.Currency}");
                if (string.IsNullOrWhiteSpace(ProcessConstants.T_BranchId))
                    throw new Exception($"T24 Branch ID not found for {itemIn.Currency}");
                // The first three characters of OtherBank are the bank code. A shorter value makes
                // Substring throw, and the item is recorded as a bridge error.
                var otherBank = branchRepo.GetAllBanks().FirstOrDefault(a => a.BankCode == itemIn.OtherBank.Substring(0, 3));
                if (otherBank == null) throw new Exception($"Other Bank not found: {itemIn.OtherBank.Substring(0, 3)}");
                var otherBranch = branchRepo.GetOtherBranchByRt(itemIn.OtherRtNo);
                if (otherBranch == null) throw new Exception($"Other Branch not found: {itemIn.OtherRtNo}");
                // When AddDateBeforeTxId is set, the request id is the settlement date in yyyyMMdd
                // form followed by TransactionId. Otherwise it is TransactionId alone.
                var cbsTxId = ProcessConstants.AddDateBeforeTxId ? $"{itemIn.SettlementDate.ToString("yyyyMMdd")}{itemIn.TransactionId}" : itemIn.TransactionId;
                // Both calls send identical arguments except ftMode. An empty Purpose becomes
                // "RTGS Tx". Amount is sent with exactly two decimals, so 1234.5 becomes
                // "1234.50".
                cbsResponse = FundTransfer(
                    ftVersion: ProcessConstants.T_FtVersionZero,
                    ftMode: "0",
                    drAcc: parkingAccount,
                    crAcc: itemIn.ReceiverAccount,
                    txId: cbsTxId,
                    cbsBranchId: ProcessConstants.T_BranchId,
                    currency: itemIn.Currency,
                    amount: itemIn.Amount.ToString("0.00"),
                    details: string.IsNullOrWhiteSpace(itemIn.Purpose) ? "RTGS Tx" : itemIn.Purpose.subStringOurs(16),
                    t24TxId: null,
                    traceNo: itemIn.TransactionId,

                    bankname: otherBank.ShortName,

                    otherBranch: otherBranch.BranchName,

                    account: itemIn.SenderAccount,
                    name: itemIn.SenderName
                    );
                if (!cbsResponse.Success)
                    throw new Exception($"Tx(0) Failed: {cbsResponse.ErrorMessage}");
                cbsResponse = FundTransfer(
                    ftVersion: ProcessConstants.T_FtVersionZero,
                    ftMode: "1",
                    drAcc: parkingAccount,
                    crAcc: itemIn.ReceiverAccount,
                    txId: cbsTxId,
                    cbsBranchId: ProcessConstants.T_BranchId,
                    currency: itemIn.Currency,
                    amount: itemIn.Amount.ToString("0.00"),
                    details: string.IsNullOrWhiteSpace(itemIn.Purpose) ? "RTGS Tx" : itemIn.Purpose.subStringOurs(16),
                    t24TxId: null,
                    traceNo: itemIn.TransactionId,

                    bankname: otherBank.ShortName,

                    otherBranch: otherBranch.BranchName,

                    account: itemIn.SenderAccount,
                    name: itemIn.SenderName
                    );
                if (!cbsResponse.Success)
                    throw new Exception($"Tx(1) Failed: {cbsResponse.ErrorMessage}");
                isCBSSuccess = true;
                //CBS Success
            }
            catch (Exception e)
            {
                // Every failure is stored with return code "AC01". The status and the
                // "BridgeError" prefix on the reason both come from cbsResponse.BridgeError, which
                // is taken from the last transfer attempt.
                isCBSSuccess = false;
                //CBS Failure
                repo.AddUpdateEdrInReturn(itemIn.EdrInId, cbsResponse.BridgeError ? InItemStatus.BridgeError : InItemStatus.Dishonored, "AC01", "AC01 : IncorrectAccountNumber", "Process",
                    $"{ (cbsResponse.BridgeError ? "BridgeError" : "")}{e.Message}" , 1);
                // If the failure itself cannot be recorded, the item would be left without a
                // status, so processing is stopped with a FATAL exception.
                if (repo.IsError)
                    throw new Exception("FATAL: Could not mark itam as dishonored. Id:" + itemIn.EdrInId);
                return $"{prevMessage} and Marked as dishonored";
            }

            // Any exception in this block, including the empty one raised when UpdateCbsTxId
            // fails, is rethrown as a FATAL error that carries the T24 id. This keeps a posted
            // transfer that was not recorded from passing silently.
            try
            {
                repo.UpdateCbsTxId(itemIn.EdrInId, cbsResponse.T24TxId, 10);

                if (repo.IsError)
                    throw new Exception();
                // A failed lookup or SMS insert does not undo the transfer. It only changes the
                // returned message.
                var ac = GetAccount(itemIn.ReceiverAccount);
                if (!ac.Success)
                    return $"{prevMessage} with T24 Transaction:{cbsResponse.T24TxId}: GetAcc Failed";
                // If Balance does not parse, bal stays 0. With "#.##", a zero formats as an empty
                // string, and 1234.5 formats as "1234.5".
                decimal bal = 0;
                decimal.TryParse(ac.Balance, out bal);
                var sms = string.Format(ProcessConstants.SmsIn, itemIn.Currency, itemIn.Amount.ToString("#.##"),
                    itemIn.ReceiverAccount.MaskAccNo(), DateTime.Now.ToString("dd/MM/yy"), bal.ToString("#.##"));
                accRepo.InsertSms(ac.MobileNo, sms);
                if (accRepo.IsError)
                    return $"{prevMessage} with T24 Transaction:{cbsResponse.T24TxId}: SMS Failed";
                return $"{prevMessage} with T24 Transaction:{cbsResponse.T24TxId}";
            }
            catch (Exception)
            {
                throw new Exception(
                    $"FATAL: Could Not Save T24 FT ID: {cbsResponse.T24TxId} for TxId:{itemIn.EdrInId}");
            }
        }

        /// <summary>
        /// Applies the same two-step transfer to a returned outward item. It debits the parking
        /// account chosen by the item's branch BranchIdCbs and uses that branch as ftCompanyId. The
        /// same request id is sent to both calls. Any failure marks the item
        /// OutItemStatus.BridgeError, whatever kind of failure it was.
        /// </summary>
        public static string ProcessInwardReturn(EdrOut child, OutwardTransRepo repo, string retMessage, AccountRepository accRepo, string otherBank, string otherBranch, out bool isSuccess)
        {
            isSuccess = false;
            var prevMessage = repo.Message;
            var cbsResponse = new FtResponse { BridgeError = true, Success = false };
            try
            {
                // Only the presence of T_BranchId is checked here. The transfer itself is booked
                // under the child branch's BranchIdCbs.
                if (string.IsNullOrWhiteSpace(ProcessConstants.T_BranchId))
                    throw new Exception("T24 Branch ID not found for " + child.Currency);
                if (child.Branch.BranchIdCbs == null)
                    throw new Exception("BranchIdCbs not found");
                var parkingAccount = ProcessConstants.GetHoParkingAcc(child.Currency, child.Branch.BranchIdCbs);
                if (parkingAccount == null)
                    throw new Exception("HO Parking Account not found for " + child.Currency);
                cbsResponse = FundTransfer(
                    ftVersion: ProcessConstants.T_FtVersionZero,
                    ftMode: "0",
                    drAcc: parkingAccount,
                    crAcc: child.ReceiverAccount,
                    txId: child.TransactionId,
                    cbsBranchId: child.Branch.BranchIdCbs,
                    currency: child.Currency,
                    amount: child.Amount.ToString("0.00"),
                    details: "RTGS Reverse Tx",
                    t24TxId: null,
                    traceNo: child.TransactionId,

                    bankname: otherBank,

                    otherBranch: otherBranch,

                    account: child.SenderAccount,
                    name: child.SenderName
                    );
                if (!cbsResponse.Success)
                    throw new Exception("Tx(0) Failed: " + cbsResponse.ErrorMessage);
                cbsResponse = FundTransfer(
                    ftVersion: ProcessConstants.T_FtVersionZero,
                    ftMode: "1",
                    drAcc: parkingAccount,
                    crAcc: child.ReceiverAccount,
                    txId: child.TransactionId,
                    cbsBranchId: child.Branch.BranchIdCbs,
                    currency: child.Currency,
                    amount: child.Amount.ToString("0.00"),
                    details: "RTGS Reverse Tx",
                    t24TxId: null,
                    traceNo: child.TransactionId,

                    bankname: otherBank,

                    otherBranch: otherBranch,

                    account: child.SenderAccount,
                    name: child.SenderName
                    );
                if (!cbsResponse.Success)
                    throw new Exception("Tx(1) Failed: " + cbsResponse.ErrorMessage);
                isSuccess = true;
                //CBS Success
            }
            catch (Exception e)
            {
                // Unlike ProcessInward, every failure gets the single status BridgeError, and the
                // reason is only included in the returned message.
                isSuccess = false;
                //CBS Failure
                repo.UpdateEdrOutStatusById(child.EdrOutId, OutItemStatus.BridgeError);
                if (repo.IsError)
                    throw new Exception($"FATAL: Could not mark itam(IR) as OutItemStatus.BridgeError. Id:{child.EdrOutId} for {e.Message}");
                return $"{prevMessage} and Marked as OutItemStatus.BridgeError: {e.Message}";
            }

            // Follows the same save-then-notify order as ProcessInward, storing the id through
            // UpdateEdrOutCbsTxIdParking and using the SmsInRet template. Any exception here
            // becomes a FATAL error that carries the T24 id.
            try
            {
                repo.UpdateEdrOutCbsTxIdParking(child.EdrOutId, cbsResponse.T24TxId);

                if (repo.IsError)
                    throw new Exception();
                var ac = GetAccount(child.ReceiverAccount);
                if (!ac.Success)
                    return $"{prevMessage} with T24 Transaction:{cbsResponse.T24TxId}: GetAcc Failed";
                decimal bal = 0;
                decimal.TryParse(ac.Balance, out bal);
                var sms = string.Format(ProcessConstants.SmsInRet, child.Currency, child.Amount.ToString("#.##"),
                    child.ReceiverAccount.MaskAccNo(), DateTime.Now.ToString("dd/MM/yy"), bal.ToString("#.##"));
                accRepo.InsertSms(ac.MobileNo, sms);
                if (accRepo.IsError)
                    return $"{prevMessage} with T24 Transaction:{cbsResponse.T24TxId}: SMS Failed";
                return $"{prevMessage} with T24 Transaction:{cbsResponse.T24TxId}";
            }
            catch (Exception)
            {
                throw new Exception(
                    $"FATAL: Could Not Save T24 FT ID: {cbsResponse.T24TxId} for TxId:{child.EdrOutId}");
            }
        }

        /// <summary>
        /// Runs only when T_LogResponse is "1". It appends a timestamp, the query as key=value&amp;
        /// pairs and the reply to T24Log_Process&lt;yyyyMMdd&gt;.txt under OutwardPath. File errors
        /// are swallowed so that logging cannot fail a transfer.
        /// </summary>
        private static void Log(string result, System.Collections.Specialized.NameValueCollection queryString)
        {
            if (ProcessConstants.T_LogResponse.Equals("1"))
            {
                try
                {
                    // Values whose key IsSecretKey matches are written as "****". For example,
                    // loginId=u&password=****&.
                    System.IO.File.AppendAllText(
                        System.IO.Path.Combine(ProcessConstants.OutwardPath,
                            $"T24Log_Process{DateTime.Now.ToString("yyyyMMdd")}.txt"),
                        DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss ::") + queryString.Cast<string>().Aggregate("", (current, key) => current + $"{key}={(IsSecretKey(key) ? "****" : queryString[key])}&") + "\r\n" +
                        result + "\r\n");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Marks the query keys whose values Log must not write: the bridge and inputer/authorizer
        /// passwords and the SMS password.
        /// </summary>
        private static bool IsSecretKey(string key)
        {
            return key == "password" || key == "rss" || key == "pass";
        }

        /// <summary>
        /// Writes free text under the same switch and to the same daily file as the query overload.
        /// It also swallows file errors.
        /// </summary>
        private static void Log(string text)
        {
            if (ProcessConstants.T_LogResponse.Equals("1"))
            {
                try
                {
                    System.IO.File.AppendAllText(
                        System.IO.Path.Combine(ProcessConstants.OutwardPath,
                            $"T24Log_Process{DateTime.Now.ToString("yyyyMMdd")}.txt"),
                        DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss ::") + text + "\r\n");
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion
    }
}
