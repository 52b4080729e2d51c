/*
 * Every configured number of minutes, copies the STP log file and scans the lines added since the
 * last pass. It picks the latest line containing "reConnectRetries" or "SUCCEEDED", then writes
 * that line's timestamp and status to the output file, replacing its contents. The scan position
 * is static, so it is shared by all instances, and it resets when the log gets shorter. Log
 * messages go to the form only.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using Core.DAL.EFTModel;
using Core.Utilities;
using RtgsFileProcessor.Util;

namespace RtgsFileProcessor.Process
{
    public class StpLogParsingProcess
    {
        private static string StpLogFileMain = ConfigurationManager.AppSettings["StpLogFile"];
        /// <summary>
        /// The log is read from this copy. File.Copy overwrites the copy on each pass.
        /// </summary>
        private static string StpLogFileCopy = StpLogFileMain + ".copy";
        private static string StpLogParsingOutput = ConfigurationManager.AppSettings["StpLogParsingOutput"];
        /// <summary>
        /// The interval is in minutes, and a missing key converts to 0.
        /// </summary>
        private static int IntervalMinute = Convert.ToInt32(ConfigurationManager.AppSettings["LogParseIntervalMinute"]);


        private SigningProcessForm form;

        public StpLogParsingProcess()
        {
        }

        public StpLogParsingProcess(SigningProcessForm _form)
        {
            try
            {
                form = _form;
            }
            catch (Exception)
            {
            }
        }

        private StreamWriter log;

        /// <summary>
        /// After a pass this holds the index of the last line read, not of the next unread line.
        /// The next pass therefore scans that line again, and a value of 0 is treated as a first
        /// run.
        /// </summary>
        private static int lastLineProcessed = 0;//0-based index

        public void RunProcess()
        {
            // ParseLog catches its own exceptions, so the catch below only sees failures such as
            // the sleep. No start or stop messages are logged.
            while (ProcessConstants.LogParseFlag)
            {
                if (!ProcessConstants.LogParseFlag) return;

                try
                {
                    ParseLog();
                    Thread.Sleep((IntervalMinute * 60 * 1000) + new Random().Next(20));
                }
                catch (Exception ex)
                {
                    if (form != null)
                    {
                        form.StopLogParsing();
                    }
                }
            }
        }

        private void ParseLog()
        {
            try
            {
                File.Copy(StpLogFileMain, StpLogFileCopy, true);
                string[] linesInStpLogFile = File.ReadAllLines(StpLogFileCopy);

                if (lastLineProcessed == 0 && File.Exists(StpLogFileCopy))
                {
                    // The output is deleted whenever the position is 0, which means on the first
                    // pass and also when a log of one line or less leaves the position at 0.
                    File.Delete(StpLogParsingOutput);//delete existing file if exists, and this is the first run of this instance of the app
                }

                if (linesInStpLogFile.Length < lastLineProcessed)
                {
                    // For example, if the position was 120 and the copied file now has 80 lines,
                    // scanning restarts from the top.
                    lastLineProcessed = 0; //file has likely been rolled over
                    if (File.Exists(StpLogFileCopy))//delete existing file if exists
                    {
                        File.Delete(StpLogParsingOutput);
                    }
                }

                int selectedRowIndex = -1;
                // Later matches overwrite earlier ones, so only the last matching line in the new
                // range is reported.
                for (int i = lastLineProcessed; i < linesInStpLogFile.Length; i++)
                {
                    if (linesInStpLogFile[i].Contains("reConnectRetries") || linesInStpLogFile[i].Contains("SUCCEEDED"))
                    {
                        selectedRowIndex = i;
                    }
                    lastLineProcessed = i;
                }

                if (selectedRowIndex > -1)
                {
                    bool isSuccess = false;
                    // The status is the text after the last comma, and the timestamp is the text
                    // before the first '|'. For example, "ts|a,reConnectRetries=3" gives "ts
                    // reConnectRetries=3".
                    string statusMessage = linesInStpLogFile[selectedRowIndex].Split(',').Last();

                    if (statusMessage.Contains("SUCCEEDED"))
                        isSuccess = true;

                    string timestamp = linesInStpLogFile[selectedRowIndex].Split('|').First();
                    string result = timestamp + " " + (isSuccess ? "SUCCEEDED" : statusMessage);

                    // The whole file is replaced, so it only ever holds the latest result.
                    File.WriteAllText(StpLogParsingOutput, result);

                    WriteLog(string.Format("{0}\r\n", result), 1);
                }

                WriteLog("Log parsing done.", 0);
            }
            catch (Exception ex)
            {
                WriteLog(ex.FullMessage(), 1);
            }
        }

        /// <summary>
        /// The type argument is not used. Messages go only to the form's signer log, and only when
        /// a form is attached.
        /// </summary>
        private void WriteLog(string message, int type)
        {
            string logTime = string.Format("{0} :: {1}",
                            DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"), message);
            if (form != null)
            {
                try
                {
                    form.WriteSignerLog(logTime);
                }
                catch (Exception ex)
                {
                }
            }
        }
    }
}
