/*
 * Holds the application's settings as static fields, each read once from the appSettings section
 * when the class is first used, along with a few writable flags and password fields that start
 * false or empty. Static field initializers run in declaration order, so a field derived from
 * another must stay below it. GetHoParkingAcc and the SignMessage property interpret two of the
 * raw setting strings on each call.
 */
using System;
using System.Configuration;
using System.Linq;

namespace RtgsFileProcessor.Util
{
    public class ProcessConstants
    {
        /// <summary>
        /// True only when the SignMessage setting is exactly the lowercase string "true"; a
        /// missing, empty or "True" value gives false. Because this is a property, it reads
        /// _signMessage on each access, so its place above that field does not matter.
        /// </summary>
        public static bool SignMessage => string.IsNullOrEmpty(_signMessage) || !_signMessage.Equals("true") ? false : true;

        // Required Application Folder
        public static string FileRootDir = ConfigurationManager.AppSettings["fileRootDir"];

        /// <summary>
        /// Writable static switches shared across the process, each starting as false.
        /// </summary>
        public static bool SignerFlag = false;
        public static bool DownloaderFlag = false;
        public static bool SmsFlag = false;
        public static bool LogParseFlag = false;

        private static string _signMessage = ConfigurationManager.AppSettings["SignMessage"];

        // T24 Info
        public static string T_FTUrl = ConfigurationManager.AppSettings["T_FTUrl"];
        public static string T_LoginId = ConfigurationManager.AppSettings["T_LoginId"];
        public static string T_Password = ConfigurationManager.AppSettings["T_Password"];
        /// <summary>
        /// These start empty and, unlike the T24 fields around them, are not read from
        /// configuration.
        /// </summary>
        public static string T_Inputer_Password = "";
        public static string T_Authorizer_Password = "";

        public static string CBS_Inputer_Pass = "CBSInputerPass";
        public static string CBS_Authorizer_Pass = "CBSAuthorizerPass";
        public static byte[] CBS_AES_Key = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        public static byte[] CBS_AES_IV = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        public static string T_RssGetAc = ConfigurationManager.AppSettings["T_RssGetAc"];
        public static string T_GetAcUrl = ConfigurationManager.AppSettings["T_GetAcUrl"];
        public static string T_SmsUrl = ConfigurationManager.AppSettings["T_SmsUrl"];
        public static string T_LoginIdSms = ConfigurationManager.AppSettings["T_LoginIdSms"];
        public static string T_PasswordSms = ConfigurationManager.AppSettings["T_PasswordSms"];
        public static string T_RssI = ConfigurationManager.AppSettings["T_RssI"];
        public static string T_RssA = ConfigurationManager.AppSettings["T_RssA"];
        public static string T_RssR = ConfigurationManager.AppSettings["T_RssR"];
        public static string T_RssD = ConfigurationManager.AppSettings["T_RssD"];

        public static string T_FtVersionZero = ConfigurationManager.AppSettings["T_FtVersionZero"];
        public static string T_FtVersionAuth = ConfigurationManager.AppSettings["T_FtVersionAuth"];
        public static string T_FtTxType = ConfigurationManager.AppSettings["T_FtTxType"];
        public static string T_FtSuccess = ConfigurationManager.AppSettings["T_FtSuccess"];
        public static string T_ErrorToken = ConfigurationManager.AppSettings["T_ErrorToken"];
        public static string T_ErrorParser = ConfigurationManager.AppSettings["T_ErrorParser"];
        public static string T_HOParkingAcc = ConfigurationManager.AppSettings["T_HOParkingAcc"];
        public static string T_LogResponse = ConfigurationManager.AppSettings["T_LogResponse"];

        public static string OwnBankCode = ConfigurationManager.AppSettings["OwnBankCode"];
        public static string BBCode = ConfigurationManager.AppSettings["BBCode"];
        public static string CurrencyList = ConfigurationManager.AppSettings["CurrencyList"];


        public static string CbsName = ConfigurationManager.AppSettings["CbsName"];

        /// <summary>
        /// return HO Parking Account for outward based on currency
        /// </summary>
        public static string GetHoParkingAcc(string currency, string ownCbsId)
        {
            // T_HOParkingAcc is a comma-separated list of account:currency entries, and the first
            // entry ending in ":" plus the currency is taken. For example, "1111:USD,2222:EUR"
            // with "EUR" picks "2222:EUR". A missing setting makes Split throw a
            // NullReferenceException.
            var hoPark = T_HOParkingAcc.Split(new[] {','}).ToList().FirstOrDefault(a => a.EndsWith($":{currency}"));
            // When no entry matches, the result is null, so callers have to check for it.
            if (string.IsNullOrEmpty(hoPark))
            {
                return null;
            }

            // Removing the ":currency" suffix leaves the account number, which is "2222" in the
            // example above.
            return hoPark.Replace($":{currency}", "");
        }

        public static string OutwardPath = ConfigurationManager.AppSettings["OutwardPath"];
        public static string T_BranchId = ConfigurationManager.AppSettings["T_BranchId"];
        public static string DefaultBranchCode = ConfigurationManager.AppSettings["DefaultBranchCode"];

        public static string SmsOut = ConfigurationManager.AppSettings["SmsOut"];
        public static string SmsIn = ConfigurationManager.AppSettings["SmsIn"];
        public static string SmsInRet = ConfigurationManager.AppSettings["SmsInRet"];

        /// <summary>
        /// Convert.ToBoolean returns false for a missing setting and accepts "true" or "false" in
        /// any letter case. Any other text throws a FormatException, which makes the class fail to
        /// initialize.
        /// </summary>
        public static bool AddDateBeforeTxId = Convert.ToBoolean(ConfigurationManager.AppSettings["AddDateBeforeTxId"]);
        public static bool LogDetails = Convert.ToBoolean(ConfigurationManager.AppSettings["LogDetails"]);
        public const string RB_RETURN_CODES = "ExternalReturnReason1Code";


        public static string InLocal = ConfigurationManager.AppSettings["InLocal"];
        public static string InFtp = ConfigurationManager.AppSettings["InFtp"];
        public static string OutFtp = ConfigurationManager.AppSettings["OutFtp"];
        /// <summary>
        /// The value is expected as "ip;user;password", and the three fields below take its parts
        /// by position. A missing setting, or one with fewer than two semicolons, throws while the
        /// class initializes. This field must stay declared above them because static initializers
        /// run in order.
        /// </summary>
        private static string FtpInfo = ConfigurationManager.AppSettings["FtpInfo"];
        public static string FtpIp = FtpInfo.Split(';')[0];
        public static string FtpUser = FtpInfo.Split(';')[1];
        public static string FtpPass = FtpInfo.Split(';')[2];
        public static string InFtpComplete = ConfigurationManager.AppSettings["InFtpComplete"];
        public static string OutLocalComplete = ConfigurationManager.AppSettings["OutLocalComplete"];
        public static string ShowDownload = ConfigurationManager.AppSettings["ShowDownload"];

        public static string InwardPath = ConfigurationManager.AppSettings["InwardPath"];

        public static string InwardPathBackup = ConfigurationManager.AppSettings["InwardPathBackup"];
    }
}
