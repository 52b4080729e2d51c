/*
 * Polls an inward folder for XML files, works out each file's message type from its text, hands
 * the file to the matching processor and then moves it into a dated backup tree. RunProcess runs
 * the loop while ProcessConstants.SignerFlag stays set and calls ParseDocuments once per cycle.
 * ParseDocuments calls GetFileType and then ProcessAckNak, ProcessCamt998, ProcessCamt004 or
 * XmlParser. The bank list, the per-pass file limit and the signing certificate are static fields,
 * so every instance shares them and the last constructor run decides bankList. WriteLog sends text
 * to the form and to log4net, and does so only when a form was given.
 */
namespace RtgsFileProcessor.Process
{
    using Core.DAL.EFTModel;
    using Core.DAL.Entities;
    using Core.DAL.Entities.T24Entities;
    using Core.DAL.Repo;
    using Core.Mailer;
    using Core.Utilities;
    using RtgsFileProcessor.Parser;
    using RtgsFileProcessor.Util;
    using System;
    using System.Configuration;
    using System.Linq;
    using Core.Builder;
    using System.IO;
    using System.Security.Cryptography.X509Certificates;
    using System.Collections.Generic;
    using log4net;

    public class ParserProcess
    {
        /// <summary>
        /// Each name is also used, through ToString, as the backup subfolder that a file of that
        /// type is moved to, so renaming a member changes where such files land. GetFileType splits
        /// camt.054 into credit and debit entries.
        /// </summary>
        public enum MsgType
        {
            pacs008, pacs009, pacs002, pacs004,
            camt004, camt006, camt019,
            camt025, camt052, camt053, camt054_Cr, camt054_Dr, camt998,
            ack_nak, others
        }

        public static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(ParserProcess));
        /// <summary>
        /// Per-pass file limit as text. It falls back to "5" when the setting is absent, and the
        /// constructors turn it into maxFile.
        /// </summary>
        private static string maxStr = ConfigurationManager.AppSettings["maxfile"] ?? "5";
        /// <summary>
        /// Seconds to wait between passes. A missing setting converts to 0, which leaves only the
        /// random extra delay in RunProcess.
        /// </summary>
        private static int IntervalSecond = Convert.ToInt32(ConfigurationManager.AppSettings["Interval"]);
        private static string OutwardPath = ConfigurationManager.AppSettings["OutwardPath"];
        private static string InwardPathAck = ConfigurationManager.AppSettings["InwardPathAck"];
        private static string InwardPathNak = ConfigurationManager.AppSettings["InwardPathNak"];
        private static string CertCn = ConfigurationManager.AppSettings["CertCn"];
        private static string CertExpiry = ConfigurationManager.AppSettings["CertExpiry"];
        private static int maxFile = 5;
        /// <summary>
        /// Bank details keyed by bank code. ParseDocuments looks up OwnBankCode and
        /// BalanceQueryMessage looks up BBCode and OwnBankCode; a missing key throws
        /// KeyNotFoundException.
        /// </summary>
        private static Dictionary<string, BankDetail> bankList;

        private static X509Certificate2 _certificate;
        /// <summary>
        /// Loaded from the Windows store on first use, by subject name and the expiry setting, and
        /// then cached for the life of the process. It is read only when messages are to be signed.
        /// </summary>
        private static X509Certificate2 Certificate
        {
            get
            {
                if (_certificate == null)
                {
                    _certificate = DALUtilities.GetCertFromWinKeyStore(CertCn,
                        DALUtilities.GetDateFromString(CertExpiry));
                }
                return _certificate;
            }
        }
        private SigningProcessForm form;
        private StreamWriter log;

        /// <summary>
        /// Leaves bankList empty and form null, so an instance built this way writes no log output.
        /// If the limit is not a number, the error is dropped and maxFile keeps its previous value.
        /// </summary>
        public ParserProcess()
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
        /// <summary>
        /// Loads banks through BranchRepo. On any failure, including a bad maxfile value, the error
        /// is logged and an empty bank list is used; files that then reach XmlParser end the pass
        /// in ParseDocuments' outer catch.
        /// </summary>
        public ParserProcess(SigningProcessForm _form)
        {
            try
            {
                form = _form;
                maxFile = Convert.ToInt32(maxStr);
                bankList = new BranchRepo().GetBankDetail();
            }
            catch (Exception ex)
            {
                WriteLog("ParserProcess: " + ex.FullExceptionMessage(), 1);
                bankList = new Dictionary<string, BankDetail>();
            }
        }
        /// <summary>
        /// Handles at most maxFile XML files from the top level of path in one pass. Any exception
        /// not caught locally, including those thrown by the message processors, ends the whole
        /// pass in the outer catch and leaves the current file where it is, so it is read again on
        /// the next pass.
        /// </summary>
        private void ParseDocuments(string path)
        {
            string currentFile = "start";
            try
            {
                // Take is applied before Distinct, so maxFile fixes the batch size, for example 5
                // when the setting is absent.
                var files = Directory.EnumerateFiles(path, "*.xml", SearchOption.TopDirectoryOnly).Take(maxFile)
                    .Distinct().ToList();
                if (ProcessConstants.LogDetails)
                    WriteLog($"Got {files.Count} files", 0);

                foreach (var file in files)
                {
                    var fi = new FileInfo(Path.Combine(path, file));
                    // Files changed within the last five seconds are left for a later pass, so a
                    // file that is still being written is not read part-way.
                    if (fi.LastWriteTime > DateTime.Now.AddSeconds(-5))
                    {
                        if (ProcessConstants.LogDetails)
                            WriteLog($"{file}: Skipped LastWriteTime" + fi.LastWriteTime.ToString("yyyy-MMM-dd HH:mm:ss"), 0);
                        continue;
                    }

                    if (ProcessConstants.LogDetails)
                        WriteLog($"Working with {file}", 0);

                    var fileName = Path.GetFileName(file);
                    var filePath = Path.GetDirectoryName(file);

                    // Backups go under a folder named for today's date in yyyy-MM-dd form, with
                    // one subfolder per message type.
                    var backupPath = Path.Combine(ProcessConstants.InwardPathBackup, DateTime.Now.ToString("yyyy-MM-dd"));
                    bool success = false;

                    var parser = new XmlParser();
                    string message;
                    currentFile = fileName;
                    string xmlText = File.ReadAllText(file);

                    // Some pacs.002 files carry their content escaped. Unescaping every &lt; and
                    // &gt; here lets GetFileType find <MsgDefIdr>pacs.002 and lets the parser read
                    // the elements.
                    if (xmlText.Contains("&lt;MsgDefIdr&gt;pacs.002.001.05&lt;/MsgDefIdr&gt;"))
                    {
                        xmlText = xmlText.Replace("&lt;", "<").Replace("&gt;", ">");
                    }
                    MsgType type = GetFileType(xmlText);

                    var bkMoveFile = Path.Combine(backupPath, type.ToString(), fileName);

                    // A file whose name already exists in today's backup for its type counts as a
                    // repeat. It goes to the Duplicate folder with a DUP_ prefix and a four-digit
                    // random number (42 becomes DUP_0042_name.xml), and break ends the pass,
                    // leaving later files for the next cycle.
                    if (File.Exists(bkMoveFile))
                    {
                        var bkDupFile = Path.Combine(backupPath, "Duplicate", "DUP_" + new Random(DateTime.Now.Millisecond).Next(9999).ToString().PadLeft(4, '0') + "_" + fileName);
                        File.Move(file, bkDupFile);
                        WriteLog(fileName + " : Already Parsed", 1);
                        break;
                    }
                    else
                    {
                        // Files that have a <Category> element go to ParseNotification; other
                        // ack/nak files go to Parse.
                        if (type == MsgType.ack_nak)
                        {
                            message = xmlText.Contains("<Category>") ? ProcessAckNak.ParseNotification(xmlText) : ProcessAckNak.Parse(xmlText);
                        }
                        else if (type == MsgType.camt998)
                        {
                            message = ProcessCamt998.Process(xmlText);
                        }
                        else if (type == MsgType.camt004)
                        {
                            message = ProcessCamt004.Process(xmlText);
                        }
                        else
                        {
                            // An empty camt.019 scheduled time is filled with today's date at
                            // 08:15:00, in the form yyyy-MM-ddT08:15:00, before parsing.
                            if (type == MsgType.camt019)
                            {
                                if (xmlText.Contains("<SchdldTm></SchdldTm>"))
                                    xmlText = xmlText.Replace("<SchdldTm></SchdldTm>", string.Format("<SchdldTm>{0}T08:15:00</SchdldTm>", DateTime.Now.ToString("yyyy-MM-dd")));
                            }
                            // Only this branch sets success. For ack_nak, camt998 and camt004 it
                            // stays false, which selects the first branch of the move below.
                            parser.Parse(xmlText, bankList[ProcessConstants.OwnBankCode], out success);
                            message = parser.Message;
                        }

                        WriteLog(fileName + " : " + message, 0);

                        #region File Move
                        // When success is false the file goes to backupPath/type/fileName, and
                        // when it is true the file goes to backupPath/type/Error/fileName. A
                        // failed move is only logged, so the file stays in the inward folder for
                        // the next pass.
                        if (!success)
                        {
                            try
                            {
                                WriteLog($"Moving File to Backup:{file}", 0);
                                File.Move(file, bkMoveFile);
                            }
                            catch (Exception ex)
                            {
                                WriteLog("FileMoveBackup::" + file + " :: " + ex.FullExceptionMessage(), 1);
                            }
                        }
                        else
                        {

                            try
                            {
                                WriteLog($"Moving File to BackupError:{file}", 0);
                                var bkErrPath = Path.Combine(backupPath, type.ToString(), "Error", fileName);
                                File.Move(file, bkErrPath);
                            }
                            catch (Exception ex)
                            {
                                WriteLog("FileMoveBackupError::" + file + " :: " + ex.FullExceptionMessage(), 1);
                            }
                        }
                        #endregion File Move

                        // Pauses one second after each processed file.
                        System.Threading.Thread.Sleep(1000);
                    }

                }
            }
            catch (Exception ex)
            {
                WriteLog("ParserProcess::"+currentFile + " :: " + ex.FullExceptionMessage(), 1);
            }
        }
        /// <summary>
        /// Picks the type by plain substring checks in a fixed order, so the first match wins. The
        /// MsgDefIdr checks match the prefix only, so every version of a message maps to the same
        /// type. Text that matches none of them gives others, which ParseDocuments passes to
        /// XmlParser.
        /// </summary>
        private MsgType GetFileType(string text)
        {
            if (text.Contains("<ack_nak>") && text.Contains("</ack_nak>"))
                return MsgType.ack_nak;
            else if (text.Contains("<MsgDefIdr>pacs.008"))
                return MsgType.pacs008;
            else if (text.Contains("<MsgDefIdr>pacs.009"))
                return MsgType.pacs009;
            else if (text.Contains("<MsgDefIdr>pacs.002"))
                return MsgType.pacs002;
            else if (text.Contains("<MsgDefIdr>pacs.004"))
                return MsgType.pacs004;
            else if (text.Contains("<MsgDefIdr>camt.004"))
                return MsgType.camt004;
            else if (text.Contains("<MsgDefIdr>camt.006"))
                return MsgType.camt006;
            else if (text.Contains("<MsgDefIdr>camt.019"))
                return MsgType.camt019;
            else if (text.Contains("<MsgDefIdr>camt.025"))
                return MsgType.camt025;
            else if (text.Contains("<MsgDefIdr>camt.052"))
                return MsgType.camt052;
            else if (text.Contains("<MsgDefIdr>camt.053"))
                return MsgType.camt053;
            else if (text.Contains("<MsgDefIdr>camt.054"))
            {
                // A camt.054 counts as credit if a CRDT indicator appears anywhere in its text.
                // Everything else, including a file with no indicator, counts as debit.
                if (text.Contains("<CdtDbtInd>CRDT</CdtDbtInd>"))
                    return MsgType.camt054_Cr;
                else
                    return MsgType.camt054_Dr;

            }
            else if (text.Contains("<MsgDefIdr>camt.998"))
                return MsgType.camt998;
            return MsgType.others;
        }

        /// <summary>
        /// Runs until ProcessConstants.SignerFlag is cleared. Each cycle makes sure the folders
        /// exist, runs one pass over InwardPath and then sleeps.
        /// </summary>
        public void RunProcess()
        {
            WriteLog("T24:" + ProcessConstants.AddDateBeforeTxId, 0);
            WriteLog("Parser Started", 0);
            while (ProcessConstants.SignerFlag)
            {
                if (!ProcessConstants.SignerFlag) break;
                try
                {
                    RtgsFileProcessor.Util.Utility.CreateDirectory();
                    ParseDocuments(ProcessConstants.InwardPath);
                    // The sleep is Interval seconds plus 0 to 199 ms, so Interval 10 gives 10000
                    // to 10199 ms.
                    System.Threading.Thread.Sleep((IntervalSecond) * 1000 + (new Random().Next(200)));
                }
                catch (Exception ex)
                {
                    // ParseDocuments catches its own errors, so only a failure in folder setup or
                    // in the sleep gets here, and it stops the signer through the form.
                    WriteLog("Parser: " + ex.FullExceptionMessage(), 1);
                    if (form != null)
                        form.StopSigner();
                }
            }
            WriteLog("Parser Stopped", 0);
        }

        /// <summary>
        /// Sends one camt.060 balance request per configured currency, and does so only once
        /// BalanceEnquiryInterval seconds have passed since the last recorded request.
        /// </summary>
        private void BalanceQueryMessage()
        {
            try
            {
                var DB = new EFT_NewEntities();
                int timeInt = Convert.ToInt32(DB.EFTSettings.FirstOrDefault(a => a.Name == DALSettings.BalanceEnquiryInterval).Value);
                var messageRepo = new MessageRepository { DB = DB };
                var tranRepo = new OutwardTransRepo { DB = DB };

                var lastTime = messageRepo.GetLastBalanceQueryMessage();
                // With an interval of 300, a last request made 200 seconds ago returns here, while
                // one made 400 seconds ago goes on.
                if (lastTime.AddSeconds(timeInt) > DateTime.Now) return;

                var bbBank = bankList[ProcessConstants.BBCode];
                var ownBank = bankList[ProcessConstants.OwnBankCode];
                var currencies = ProcessConstants.CurrencyList.Split(',').ToList();
                var accounts = DB.BankAccounts.ToList();
                foreach (string curr in currencies)
                {
                    string nextId = tranRepo.GetNextSeq();
                    // The instruction id is the first three characters of the own routing number,
                    // then the date as ddMMyy, then the next sequence value padded to seven
                    // digits. Routing 123456789 and sequence 42 give 123 + ddMMyy + 0000042, which
                    // is 16 characters.
                    var instrId = ownBank.RoutingNo.Substring(0, 3) + DateTime.Now.ToString("ddMMyy") + nextId.PadLeft(7, '0');
                    // Uses the settlement account for the currency. If there is no such account,
                    // FirstOrDefault returns null, .Number throws and the catch ends the loop.
                    var accNumber = accounts.FirstOrDefault(a => a.Currency == curr && a.AcType == Constants.Settlement).Number;
                    var xml = XmlBuilderCamt060.GenerateXml(
                        instrId, curr, accNumber,
                        bbBank, ownBank, ProcessConstants.SignMessage ? Certificate : null
                        );
                    // The request is recorded before the file is written. A repository error
                    // throws and skips the remaining currencies.
                    messageRepo.AddReqResponse(instrId, (short)EventType.BalanceEnquiry);
                    if (messageRepo.IsError)
                        throw new Exception(messageRepo.Message);

                    var xmlFileName = "Camt060_" + curr + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml";
                    File.WriteAllText(Path.Combine(OutwardPath, xmlFileName), xml);
                    WriteLog($"Camt060:: {xmlFileName}", 0);
                }
            }
            catch (Exception ex)
            {
                WriteLog("BalanceQueryMessage:: :: " + ex.FullExceptionMessage(), 1);
            }
        }
        /// <summary>
        /// Writes nothing unless a form is attached. Type 0 logs as Info and any other value as
        /// Error. A failure writing to the form is swallowed, and a log4net failure is reported to
        /// the form instead.
        /// </summary>
        private void WriteLog(string message, int type)
        {
            var msg = $"{DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss")} :: {message}";
            if (form != null)
            {
                try
                {
                    form.WriteSignerLog(msg);
                }
                catch { }
                try
                {
                    if (type == 0) ParserProcess.Logger.Info(msg);
                    else ParserProcess.Logger.Error(msg);
                }
                catch (Exception ex)
                {
                    form.WriteSignerLog(ex.FullExceptionMessage());
                }
            }
        }
    }
}
