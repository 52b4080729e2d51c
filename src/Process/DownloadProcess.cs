/*
 * Polls an FTP inbound folder for .xml files while ProcessConstants.DownloaderFlag stays set, and
 * copies each file into the local inbound directory. After a successful copy it moves the server
 * file to the completed folder. A file that already exists locally is not downloaded again, but it
 * is still moved on the server. Progress and errors go to the attached form and to hourly log
 * files. Without a form, nothing is logged.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Core.DAL.Entities;
using Core.DAL.Repo;
using Core.Utilities;
using RtgsFileProcessor.Util;

namespace RtgsFileProcessor.Process
{
    public class DownloadProcess
    {
        /// <summary>
        /// These static values are read once, when the type is first used, so a configuration
        /// change needs a restart.
        /// </summary>
        private static string maxStr = ConfigurationManager.AppSettings["maxfile"];
        /// <summary>
        /// Convert.ToInt32 returns 0 for a missing key, which leaves only the 0–19 ms jitter
        /// between cycles. A non-numeric value makes the type initializer throw.
        /// </summary>
        private static int IntervalSecond = Convert.ToInt32(ConfigurationManager.AppSettings["Interval"]);
        /// <summary>
        /// This field is static, so it is shared by all instances, and every constructor call
        /// replaces it.
        /// </summary>
        private static Dictionary<string, BankDetail> bankList;

        private static int maxFile = 5;

        /// <summary>
        /// This constructor leaves form null, so WriteLog does nothing for such an instance.
        /// </summary>
        public DownloadProcess()
        {
            try
            {
                maxFile = Convert.ToInt32(maxStr);
                bankList = new Dictionary<string, BankDetail>();
            }
            catch (Exception)
            {
            }
        }

        public DownloadProcess(SigningProcessForm _form)
        {
            try
            {
                form = _form;
                maxFile = Convert.ToInt32(maxStr);
                // If any step throws, including the maxfile conversion before the repository call,
                // the bank list falls back to an empty dictionary.
                bankList = new BranchRepo().GetBankDetail();
            }
            catch (Exception)
            {
                bankList = new Dictionary<string, BankDetail>();
            }
        }

        private SigningProcessForm form;
        private StreamWriter log;

        /// <summary>
        /// Blocks the calling thread until the flag is cleared. The flag is checked before each
        /// cycle, so a cycle that has started always finishes its download and its sleep.
        /// </summary>
        public void RunProcess()
        {
            WriteLog("Downloader Started", 0);
            while (ProcessConstants.DownloaderFlag)
            {
                if (!ProcessConstants.DownloaderFlag) break;

                try
                {
                    Utility.CreateDirectory();

                    DownloadFiles();

                    System.Threading.Thread.Sleep((IntervalSecond * 1000) + new Random().Next(20));
                }
                catch (Exception ex)
                {
                    WriteLog("Downloader: " + ex.FullExceptionMessage(), 1);
                    // On an error the form is asked to stop the downloader. The loop itself keeps
                    // running for as long as the flag stays set.
                    if (form != null)
                    {
                        form.StopDownloader();
                    }
                }
            }
            WriteLog("Downloader Stopped", 0);
        }

        private void DownloadFiles()
        {
            string message;
            // TestFtp returns null when the connection check fails and puts the reason in message,
            // and the cycle then ends here.
            var ftpHelper = DALUtilities.TestFtp(Path.Combine(ProcessConstants.FtpIp, ProcessConstants.InFtp),
                                                  ProcessConstants.FtpUser, ProcessConstants.FtpPass,
                                                  out message);
            if (ftpHelper == null)
            {
                WriteLog(message, 1); return;
            }

            // Only names ending in .xml are listed. An empty list or null ends the cycle quietly.
            List<string> serverFiles = ftpHelper.GetFileList("", ".xml");

            if (serverFiles == null || serverFiles.Count < 1) { return; }

            string fileToCheck = "";

            foreach (string file in serverFiles)
            {
                fileToCheck = ProcessConstants.InLocal + "\\" + file;

                // A local file with the same name is taken as proof of an earlier download.
                if (!File.Exists(fileToCheck))
                {
                    try
                    {
                        var fileDownloaded = ftpHelper.GetFile(file,
                                                               ProcessConstants.InLocal + "\\" + file);
                        if (fileDownloaded)
                        {
                            var local = new FileInfo(ProcessConstants.InLocal + "\\" + file);
                            // The server file is moved only after a download that returns true. A
                            // false result leaves the file on the server, and it is tried again
                            // next cycle.
                            ftpHelper.MoveToBackup(local.Name, ProcessConstants.InFtpComplete);
                            WriteLog("Downloaded: " + local.Name, 0);
                        }
                    }
                    catch (Exception ex)
                    {
                        WriteLog("Downloader: " + file + " :: " + ex.FullExceptionMessage(), 1);
                        // One failing file ends the whole cycle, so the files listed after it wait
                        // for the next poll.
                        return;
                    }
                }
                else
                {
                    // The local copy shows the file was fetched earlier but may not have been
                    // moved, so only the server move is repeated.
                    string fileToCheckBackup = "";
                    if (File.Exists(fileToCheck))
                        fileToCheckBackup = fileToCheck;
                    if (fileToCheckBackup != "")
                    {
                        FileInfo existingFile = new FileInfo(fileToCheckBackup);
                        ftpHelper.MoveToBackup(existingFile.Name, ProcessConstants.InFtpComplete);
                    }
                }
            }
        }

        private void UploadBalanceQueryMessage()
        {

        }

        /// <summary>
        /// A type of 0 writes to the normal log, and any other value writes to the error log. One
        /// file is used per hour, for example Dl_Log_ plus the date plus _14.txt for messages
        /// written at 14:xx.
        /// </summary>
        private void WriteLog(string message, int type)
        {
            string logTime = string.Format("{0} :: {1}",
                            DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"), message);
            if (form != null)
            {
                try
                {
                    form.WriteDownloadLog(logTime);
                }
                catch (Exception ex)
                {

                }

                // The relative log folder is resolved against the process's working directory. The
                // error name has no trailing underscore before the date.
                string fileName = @"log\" + (type == 0 ? "Dl_Log_" : "Dl_Log_Error")
                                                   + DateTime.Now.ToString("yyyyMMdd_HH") + ".txt";

                try
                {
                    if (!File.Exists(fileName))
                    {
                        log = new StreamWriter(fileName);
                    }
                    else
                    {
                        log = File.AppendText(fileName);
                    }
                    log.WriteLine(logTime);
                    log.Close();
                }
                catch (Exception ex)
                {
                    // If writing the file fails, the exception text is shown on the form instead.
                    form.WriteDownloadLog(ex.FullExceptionMessage());
                }
            }
        }
    }
}
