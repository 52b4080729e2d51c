/*
 * Formats an exception as its type and message, plus the first inner exception's message.
 */
using System;

namespace RtgsFileProcessor.Util
{
    static class Extensions
    {
        public static string FullExceptionMessage(this Exception e)
        {
            return $"{e.GetType()}: {e.Message}{(e.InnerException == null ? "" : "\n" + e.InnerException.Message)}";
        }
    }
}
