using System;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;

namespace Core.Utilities
{
    public static class DALUtilities
    {
        private static readonly string[] DateFormats = { "yyyy-MM-dd", "dd-MM-yyyy", "dd/MM/yyyy", "yyyyMMdd" };

        /// <summary>
        /// Builds the FTP helper for url (host[:port]/folder, with or without ftp://, '\' or '/')
        /// and checks the connection by listing the folder. On failure it returns null and
        /// message holds the reason.
        /// </summary>
        public static FtpHelper TestFtp(string url, string user, string pass, out string message)
        {
            try
            {
                url = (url ?? "").Trim().Replace('\\', '/');
                if (!url.Contains("://"))
                    url = "ftp://" + url;

                var helper = new FtpHelper(url, user, pass);
                helper.GetFileList("", "");
                message = "";
                return helper;
            }
            catch (Exception ex)
            {
                message = "FTP Connection Failed: " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// The certificate in the current user's, then the local machine's, personal store whose
        /// subject CN is cn and which expires on the date of expiry; null when there is none.
        /// </summary>
        public static X509Certificate2 GetCertFromWinKeyStore(string cn, DateTime expiry)
        {
            if (string.IsNullOrWhiteSpace(cn))
                return null;

            foreach (var location in new[] { StoreLocation.CurrentUser, StoreLocation.LocalMachine })
            {
                try
                {
                    using (var store = new X509Store(StoreName.My, location))
                    {
                        store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
                        foreach (var cert in store.Certificates)
                        {
                            if (string.Equals(cert.GetNameInfo(X509NameType.SimpleName, false), cn, StringComparison.OrdinalIgnoreCase)
                                && cert.NotAfter.Date == expiry.Date)
                                return cert;
                        }
                    }
                }
                catch (Exception)
                {
                    // A store that cannot be opened is skipped.
                }
            }
            return null;
        }

        /// <summary>
        /// Parses yyyy-MM-dd, dd-MM-yyyy, dd/MM/yyyy or yyyyMMdd; DateTime.MinValue otherwise.
        /// </summary>
        public static DateTime GetDateFromString(string value)
        {
            DateTime date;
            if (!string.IsNullOrWhiteSpace(value)
                && DateTime.TryParseExact(value.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            return DateTime.MinValue;
        }
    }
}
