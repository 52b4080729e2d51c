/*
 * Appends an error line with a timestamp, the caller's label and the full exception text to a
 * per-day file named yyyy-MM-dd_log.txt in the current working directory.
 */
namespace RtgsFileProcessor.Process
{
    using System;
    using System.IO;

    using System.Data.OleDb;
    using System.Xml.Serialization;
    using Core.DAL.EFTModel;
    using Core.DAL.Repo;
    using Core.Mailer;
    using Core.Utilities;
    using Core.Builder;
    using RtgsFileProcessor.Util;

    public class Util
    {
        public static void AddLog(string where, Exception ex)
        {
            var now = DateTime.Now;
            File.AppendAllLines(now.ToString("yyyy-MM-dd") + "_log.txt", new[] { DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " :: " + where + " :: " + ex.FullExceptionMessage() + "\r\n" });
        }
    }
}
