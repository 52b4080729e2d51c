/*
 * Starts the form's background jobs by clicking their buttons, then polls log text boxes, files
 * and database rows until the expected result shows up. Each button toggles its job: one click
 * starts it and the next stops it, so tests click in pairs. Dispose also stops every job, in case
 * an assertion failed mid-test. The constructor resets the database and opens a fresh form.
 * CbsName and InLocal are captured before any test changes them and restored afterwards. Private
 * settings and handlers are reached through reflection, and one test runs the processor in a
 * separate AppDomain with a trimmed configuration file.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.DAL.Repo;
using RtgsFileProcessor.Util;
using Xunit;

namespace RtgsFileProcessor.Tests
{
    /// <summary>
    /// Each job started from its button, as the window starts it, for a pass or two.
    /// </summary>
    [Collection("Servers")]
    public class JobTests : IDisposable
    {
        /// <summary>
        /// Captured before any test changes them, and restored in Dispose.
        /// </summary>
        private readonly string cbsName = ProcessConstants.CbsName;
        private readonly string inLocal = ProcessConstants.InLocal;
        private readonly SigningProcessForm form;

        public JobTests()
        {
            TestEnvironment.ResetDatabase();
            form = TestEnvironment.OpenForm();
        }

        public void Dispose()
        {
            // Every job is stopped, including ones this test never started, before the form is
            // disposed.
            form.StopSigner();
            form.StopDownloader();
            form.StopSms();
            form.StopLogParsing();
            form.Dispose();
            ProcessConstants.CbsName = cbsName;
            ProcessConstants.InLocal = inLocal;
        }

        private string Log(string name)
        {
            return TestEnvironment.Control<TextBox>(form, name).Text;
        }

        private void Click(string button)
        {
            TestEnvironment.Control<Button>(form, button).PerformClick();
        }

        /// <summary>
        /// Calls a private instance handler on the form by name. A name with no matching method
        /// fails on a null reference.
        /// </summary>
        private void Invoke(string handler, params object[] arguments)
        {
            form.GetType().GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, arguments);
        }

        /// <summary>
        /// The write time is set one minute in the past, so the file is older than any pass that
        /// starts after it is written.
        /// </summary>
        private static string Drop(string folder, string name, string text)
        {
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            File.SetLastWriteTime(path, DateTime.Now.AddMinutes(-1));
            return path;
        }

        [Fact]
        public void FileProcessingFilesEachMessageIntoItsBackupFolder()
        {
            ProcessConstants.CbsName = "None";
            var inward = ProcessConstants.InwardPath;
            var today = Path.Combine(ProcessConstants.InwardPathBackup, DateTime.Now.ToString("yyyy-MM-dd"));
            // The inward folder is emptied and today's backup tree removed, so the file and
            // Duplicate checks below see only this run's output.
            foreach (var file in Directory.GetFiles(inward)) File.Delete(file);
            if (Directory.Exists(today)) Directory.Delete(today, true);
            Utility.CreateDirectory();
            TestEnvironment.InsertOutward("OUT0003");
            Drop(inward, "camt019.xml", TestEnvironment.Sample("camt019.xml"));
            Drop(inward, "pacs002_escaped.xml", TestEnvironment.Sample("pacs002_escaped.xml"));
            Drop(inward, "others.xml", TestEnvironment.Sample("others.xml"));
            Drop(inward, "old.xml", TestEnvironment.Sample("pacs008.xml").Replace(DateTime.Now.ToString("yyyy-MM-dd") + "<", "2020-01-02<"));
            // An empty copy already in today's camt025 backup folder makes the inward camt025
            // count as already parsed. It is then moved to Duplicate with a four-character prefix
            // after DUP_.
            Drop(Path.Combine(today, "camt025"), "camt025.xml", "");
            Drop(inward, "camt025.xml", TestEnvironment.Sample("camt025.xml"));

            // The first click starts the parser and the second stops it once the inward folder is
            // empty.
            Click("buttonSigner");
            Assert.True(TestEnvironment.WaitFor(() => !Directory.GetFiles(inward).Any()));
            Click("buttonSigner");

            Assert.True(File.Exists(Path.Combine(today, "camt019", "camt019.xml")));
            // Parsing camt019 schedules the CLOSE event at 08:15 today.
            Assert.Equal(DateTime.Today.AddHours(8).AddMinutes(15), TestEnvironment.Scalar("SELECT Scheduled FROM SettEvent WHERE Name = 'CLOSE'"));
            Assert.True(File.Exists(Path.Combine(today, "pacs002", "pacs002_escaped.xml")));
            Assert.Equal(4, TestEnvironment.Scalar("SELECT Status FROM EdrOut WHERE TransactionId = 'OUT0003'"));
            // A message of an unknown type and an old pacs.008 are each filed under an Error
            // folder inside their type's folder.
            Assert.True(File.Exists(Path.Combine(today, "others", "Error", "others.xml")));
            Assert.True(File.Exists(Path.Combine(today, "pacs008", "Error", "old.xml")));
            Assert.Single(Directory.GetFiles(Path.Combine(today, "Duplicate"), "DUP_????_camt025.xml"));
            Assert.True(TestEnvironment.WaitFor(() => Log("textBoxSignerLog").Contains("camt019.xml : Settlement Response Parsed.")));
            Assert.Contains("camt025.xml : Already Parsed", Log("textBoxSignerLog"));
        }

        [Fact]
        public void StopAndStartBeforeTheWorkerPollsAgainKeepsOneWorker()
        {
            Click("buttonSigner");
            Assert.True(TestEnvironment.WaitFor(() => Log("textBoxSignerLog").Contains("Parser Started")));
            // WaitFor with a predicate that is always false only waits out its timeout, which
            // works as a pause.
            TestEnvironment.WaitFor(() => false, 1);
            // Stop followed at once by start, before the worker polls again, must leave the first
            // worker running. Exactly one "Parser Started" and no "Parser Stopped" prove that no
            // second worker was started.
            Click("buttonSigner");
            Click("buttonSigner");
            TestEnvironment.WaitFor(() => false, 2);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(Log("textBoxSignerLog"), "Parser Started"));
            Assert.DoesNotContain("Parser Stopped", Log("textBoxSignerLog"));
            Click("buttonSigner");
            Assert.True(TestEnvironment.WaitFor(() => Log("textBoxSignerLog").Contains("Parser Stopped")));
        }

        [Fact]
        public void ANonNumericMaxfileSettingIsLoggedAndTheJobsKeepTheirLog()
        {
            // The private static maxStr of both processes is replaced with text that is not a
            // number. The finally block restores the original values, so later tests are
            // unaffected.
            var fields = new[] { typeof(RtgsFileProcessor.Process.ParserProcess), typeof(RtgsFileProcessor.Process.DownloadProcess) }
                .Select(a => a.GetField("maxStr", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)).ToArray();
            var values = fields.Select(a => a.GetValue(null)).ToArray();
            try
            {
                foreach (var field in fields) field.SetValue(null, "abc");
                Click("buttonSigner");
                // The parser logs a FormatException, yet the downloader still starts, and both log
                // their stop messages.
                Assert.True(TestEnvironment.WaitFor(() => Log("textBoxSignerLog").Contains("ParserProcess: System.FormatException")));
                Click("buttonDownloader");
                Assert.True(TestEnvironment.WaitFor(() => Log("textBoxDownloadLog").Contains("Downloader Started")));
                Click("buttonSigner");
                Click("buttonDownloader");
                Assert.True(TestEnvironment.WaitFor(() => Log("textBoxSignerLog").Contains("Parser Stopped") && Log("textBoxDownloadLog").Contains("Downloader Stopped")));
            }
            finally
            {
                for (var i = 0; i < fields.Length; i++) fields[i].SetValue(null, values[i]);
            }
        }

        [Fact]
        public void WithoutAMaxfileSettingFileProcessingReadsFiveFilesAPass()
        {
            var config = Path.Combine(Path.GetTempPath(), "rtgs-no-maxfile.config");
            // Drops every line that mentions maxfile and runs a fresh AppDomain with that
            // configuration. The process's static fields are then initialised from it, not reused
            // from this domain.
            File.WriteAllLines(config, File.ReadAllLines(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Where(a => !a.Contains("\"maxfile\"")));
            var domain = AppDomain.CreateDomain("NoMaxfile", null, new AppDomainSetup { ApplicationBase = TestEnvironment.Output, ConfigurationFile = config });
            try
            {
                domain.DoCallBack(ReadMaxFile);
                // With no maxfile setting, the parser reads five files a pass.
                Assert.Equal(5, domain.GetData("maxFile"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Runs inside the new domain. It constructs a ParserProcess so the static maxFile is
        /// initialised, then passes the value back through SetData.
        /// </summary>
        private static void ReadMaxFile()
        {
            new RtgsFileProcessor.Process.ParserProcess();
            AppDomain.CurrentDomain.SetData("maxFile", typeof(RtgsFileProcessor.Process.ParserProcess)
                .GetField("maxFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null));
        }

        [Fact]
        public void DownloadFetchesNewFilesAndMovesServerCopiesAfterAFailedConnection()
        {
            // A temporary folder serves as the FTP root, with inbox and complete subfolders.
            // InLocal is redirected so downloads land in a folder the test owns.
            var ftp = Path.Combine(Path.GetTempPath(), "rtgs-test-ftp");
            ProcessConstants.InLocal = Path.Combine(Path.GetTempPath(), "rtgs-test-inlocal");
            foreach (var dir in new[] { ftp, ProcessConstants.InLocal })
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(Path.Combine(ftp, "inbox"));
            Directory.CreateDirectory(Path.Combine(ftp, "complete"));
            Directory.CreateDirectory(ProcessConstants.InLocal);
            Drop(Path.Combine(ftp, "inbox"), "new.xml", "<new/>");
            Drop(Path.Combine(ftp, "inbox"), "seen.xml", "<server/>");
            // seen.xml already exists locally with different content, to show that a download does
            // not overwrite a local file of the same name.
            Drop(ProcessConstants.InLocal, "seen.xml", "<local/>");

            Click("buttonDownloader");
            // The job is started before any server exists, so it first logs a failed connection
            // and then keeps trying.
            Assert.True(TestEnvironment.WaitFor(() => Log("textBoxDownloadLog").Contains("FTP Connection Failed")));
            // A local FTP server on port 2121 is started over the same root. The wait ends once
            // the inbox has been emptied.
            var server = TestEnvironment.StartServer(2121, "-m pyftpdlib -i 127.0.0.1 -p 2121 -w -d " + ftp + " -u rtgsftp -P ftp-pass");
            try
            {
                Assert.True(TestEnvironment.WaitFor(() => !Directory.GetFiles(Path.Combine(ftp, "inbox")).Any()));
            }
            finally
            {
                Click("buttonDownloader");
                TestEnvironment.Stop(server);
            }
            // new.xml is downloaded, and the local seen.xml keeps its own content. Both server
            // copies are moved to complete.
            Assert.Equal("<new/>", File.ReadAllText(Path.Combine(ProcessConstants.InLocal, "new.xml")));
            Assert.Equal("<local/>", File.ReadAllText(Path.Combine(ProcessConstants.InLocal, "seen.xml")));
            Assert.True(File.Exists(Path.Combine(ftp, "complete", "new.xml")));
            Assert.True(File.Exists(Path.Combine(ftp, "complete", "seen.xml")));
            Assert.True(TestEnvironment.WaitFor(() => Log("textBoxDownloadLog").Contains("Downloaded: new.xml")));
            Assert.Contains(File.ReadAllLines(Path.Combine("log", "Dl_Log_" + DateTime.Now.ToString("yyyyMMdd_HH") + ".txt")), a => a.Contains("Downloaded: new.xml"));
        }

        [Fact]
        public void SmsJobSendsPendingSmsAndStoresEachReply()
        {
            var accounts = new AccountRepository();
            // One SMS has a receiver and one has an empty receiver, and both must reach Status 2.
            accounts.InsertSms("01711000022", "RTGS credit");
            accounts.InsertSms("", "no mobile");

            Click("buttonSms");
            Assert.True(TestEnvironment.WaitFor(() => (long)TestEnvironment.Scalar("SELECT count(*) FROM Sm WHERE Status = 2") == 2));
            Click("buttonSms");

            Assert.StartsWith("SMS", (string)TestEnvironment.Scalar("SELECT ResponseId FROM Sm WHERE Receiver = '01711000022'"));
            Assert.Equal("000|T24", TestEnvironment.Scalar("SELECT ErrorCode || '|' || Channel FROM Sm WHERE Receiver = '01711000022'"));
            // The empty receiver gets error code 999 and ResponseId "N/A", while the sent one gets
            // 000 and an id starting with "SMS".
            Assert.Equal("999|N/A", TestEnvironment.Scalar("SELECT ErrorCode || '|' || ResponseId FROM Sm WHERE Receiver = ''"));
            Assert.True(TestEnvironment.WaitFor(() => Log("textBoxSmsLog").Contains("Pending SMS:2")));
        }

        [Fact]
        public void MonitoringWritesTheLastConnectionStatus()
        {
            var stpLog = System.Configuration.ConfigurationManager.AppSettings["StpLogFile"];
            var output = System.Configuration.ConfigurationManager.AppSettings["StpLogParsingOutput"];
            // The output file is deleted first, so its existence shows that a monitoring pass has
            // run.
            File.Delete(output);
            File.WriteAllLines(stpLog, new[] { "10:00:01|session,reConnectRetries=3", "10:00:02|heartbeat", "10:00:05|session,connect SUCCEEDED" });

            Click("btnLogParse");
            Assert.True(TestEnvironment.WaitFor(() => File.Exists(output)));
            Click("btnLogParse");

            // Of the three log lines, the last connect line supplies the time and result that are
            // written out and logged.
            Assert.Equal("10:00:05 SUCCEEDED", File.ReadAllText(output));
            Assert.True(TestEnvironment.WaitFor(() => Log("textBoxSignerLog").Contains("10:00:05 SUCCEEDED")));
        }

        [Fact]
        public void ClearLogAndTrayMinimiseAndRestore()
        {
            // Clear Log empties the signer log.
            form.WriteSignerLog("line");
            Click("buttonClearLog");
            Assert.Equal("", Log("textBoxSignerLog"));

            // Xvfb has no window manager to minimise the window, so the Resize handler's
            // minimise is called as it calls it.
            Invoke("minimize");
            Assert.False(form.Visible);
            Assert.True(TestEnvironment.Control<NotifyIcon>(form, "notifyIcon2").Visible);
            // The handler takes a sender and event arguments, and both are passed as null.
            // Restoring shows the form again in the Normal window state.
            Invoke("notifyIcon2_MouseDoubleClick", null, null);
            Assert.True(form.Visible);
            Assert.Equal(FormWindowState.Normal, form.WindowState);
        }
    }
}
