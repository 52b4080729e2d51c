using System.Linq;

namespace Core.main
{
    public class Utilities
    {
        private static readonly string[] KnownMessages =
        {
            "pacs.008", "pacs.009", "pacs.002", "pacs.004",
            "camt.004", "camt.006", "camt.019", "camt.025", "camt.052", "camt.053", "camt.054", "camt.998"
        };

        /// <summary>
        /// The message code of a message definition identifier, e.g. "pacs.008.001.04" gives
        /// "pacs008"; empty for an empty or unknown identifier.
        /// </summary>
        public static string GetMessageCode(string msgDefIdr)
        {
            if (string.IsNullOrWhiteSpace(msgDefIdr) || msgDefIdr.Length < 8)
                return "";
            var prefix = msgDefIdr.Trim().Substring(0, 8);
            return KnownMessages.Contains(prefix) ? prefix.Replace(".", "") : "";
        }
    }
}
