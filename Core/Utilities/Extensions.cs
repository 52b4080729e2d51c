using System;

namespace Core.Utilities
{
    public static class Extensions
    {
        /// <summary>
        /// The exception's type and message with every inner exception's message.
        /// </summary>
        public static string FullMessage(this Exception ex)
        {
            var message = ex.GetType() + ": " + ex.Message;
            for (var inner = ex.InnerException; inner != null; inner = inner.InnerException)
                message += " >> " + inner.Message;
            return message;
        }

        /// <summary>
        /// At most the first length characters; null stays null.
        /// </summary>
        public static string subStringOurs(this string text, int length)
        {
            if (text == null || text.Length <= length) return text;
            return text.Substring(0, length);
        }

        /// <summary>
        /// Shows only the last four characters of an account number, e.g. "******0011".
        /// </summary>
        public static string MaskAccNo(this string accNo)
        {
            if (string.IsNullOrEmpty(accNo) || accNo.Length <= 4) return accNo;
            return new string('*', accNo.Length - 4) + accNo.Substring(accNo.Length - 4);
        }
    }
}
