/*
 * Click handlers on this form start and stop four background workers (signer, downloader, SMS and
 * log monitoring) by setting static flags in ProcessConstants, which the Stop methods only clear.
 * Each Start method creates a new background thread only when no earlier thread for that worker is
 * still alive. The Write*Log methods can be called from any thread and queue text onto the UI
 * thread. The remaining handlers move the window to and from the tray icon and ask for
 * confirmation before closing.
 */
using RtgsFileProcessor.Process;
using RtgsFileProcessor.Util;
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace RtgsFileProcessor
{
    public partial class SigningProcessForm : Form
    {
        /// <summary>
        /// Switches to the signer log tab, then toggles on ProcessConstants.SignerFlag rather than
        /// on thread state, so after a stop the button reads Start Process at once even while the
        /// worker thread may still be running; if StartSigner returns false the button keeps its
        /// start label and image.
        /// </summary>
        private void buttonSigner_Click(object sender, EventArgs e)
        {
            tabControl1.SelectedIndex = SignerTabIndex;
            if (ProcessConstants.SignerFlag)
            {
                StopSigner();
                buttonSigner.Text = "Start Process";
                buttonSigner.Image = Properties.Resources.start;
            }
            else
            {
                if (StartSigner())
                {
                    buttonSigner.Text = "Stop Process";
                    buttonSigner.Image = Properties.Resources.stop;
                }
            }
        }

        /// <summary>
        /// The last thread created for each worker, kept so the Start methods can Join it to decide
        /// whether a new thread is needed; null until the first start.
        /// </summary>
        private Thread signerThread, downloaderThread, smsThread, logParsingThread;

        /// <summary>
        /// The flag is set before the thread starts so the worker sees it as running from its first
        /// check, and it is cleared again if the thread cannot be created. Stopping only clears the
        /// flag; the worker is expected to poll it and exit on its own. A worker that has not yet
        /// seen a stop runs on under the flag set again, so no second worker is started; one that
        /// is already ending is given a moment to end.
        /// </summary>
        public bool StartSigner()
        {
            ProcessConstants.SignerFlag = true;
            // Trace: on the first start signerThread is null, so a thread is created; after a stop
            // whose worker has exited, Join returns true at once and a new ParserProcess thread
            // replaces the old one.
            if (signerThread != null && !signerThread.Join(100)) return true;
            try
            {
                // A new ParserProcess is built for each thread and given this form, so instance
                // state in an earlier ParserProcess is not reused.
                signerThread = new Thread(new ParserProcess(this).RunProcess);
                // IsBackground lets the process end when the form closes without waiting for this
                // thread.
                signerThread.IsBackground = true;
                signerThread.Start();
                return true;
            }
            catch (Exception e)
            {
                ProcessConstants.SignerFlag = false;
                WriteSignerLog("Thread Creation Failed: " + e.GetMessage());
                return false;
            }
        }

        /// <summary>
        /// Only the flag is cleared; the thread reference is kept so the next start can Join it.
        /// </summary>
        public void StopSigner()
        {
            ProcessConstants.SignerFlag = false;
        }

        /// <summary>
        /// Same start rule as StartSigner for the download worker under DownloaderFlag; a thread
        /// creation failure is written to the signer log, not the download log.
        /// </summary>
        public bool StartDownloader()
        {
            ProcessConstants.DownloaderFlag = true;
            if (downloaderThread != null && !downloaderThread.Join(100)) return true;
            try
            {
                downloaderThread = new Thread(new DownloadProcess(this).RunProcess);
                downloaderThread.IsBackground = true;
                downloaderThread.Start();
                return true;
            }
            catch (Exception e)
            {
                ProcessConstants.DownloaderFlag = false;
                WriteSignerLog("Thread Creation Failed: " + e.GetMessage());
                return false;
            }
        }

        public void StopDownloader()
        {
            ProcessConstants.DownloaderFlag = false;
        }

        /// <summary>
        /// Same start rule for the SMS worker under SmsFlag; failures also go to the signer log.
        /// </summary>
        public bool StartSms()
        {
            ProcessConstants.SmsFlag = true;
            if (smsThread != null && !smsThread.Join(100)) return true;
            try
            {
                smsThread = new Thread(new SmsProcess(this).RunProcess);
                smsThread.IsBackground = true;
                smsThread.Start();
                return true;
            }
            catch (Exception e)
            {
                ProcessConstants.SmsFlag = false;
                WriteSignerLog("Thread Creation Failed: " + e.GetMessage());
                return false;
            }
        }

        public void StopSms()
        {
            ProcessConstants.SmsFlag = false;
        }

        /// <summary>
        /// Same start rule for StpLogParsingProcess under LogParseFlag; on failure the flag is
        /// reset and false is returned with nothing logged.
        /// </summary>
        public bool StartLogParsing()
        {
            ProcessConstants.LogParseFlag = true;
            if (logParsingThread != null && !logParsingThread.Join(100)) return true;
            try
            {
                logParsingThread = new Thread(new StpLogParsingProcess(this).RunProcess);
                logParsingThread.IsBackground = true;
                logParsingThread.Start();
                return true;
            }
            catch (Exception e)
            {
                ProcessConstants.LogParseFlag = false;
                return false;
            }
        }

        public void StopLogParsing()
        {
            ProcessConstants.LogParseFlag = false;
        }

        /// <summary>
        /// Matches UpdateTextBox so it can be handed to BeginInvoke with the text and the target
        /// box as its arguments.
        /// </summary>
        public delegate void UpdateTextCallback(string message, TextBox textBox);

        /// <summary>
        /// Runs on the UI thread once BeginInvoke dispatches it, and passes the text to the box's
        /// addLog extension.
        /// </summary>
        private void UpdateTextBox(string text, TextBox textBox)
        {
            textBox.addLog(text);
        }

        /// <summary>
        /// Callable from any thread: BeginInvoke queues UpdateTextBox onto the thread that owns
        /// textBoxSignerLog and returns without waiting, so lines sent from one thread keep their
        /// order but appear later. Any exception from BeginInvoke, such as when no window handle
        /// exists, is dropped and that line is lost.
        /// </summary>
        public void WriteSignerLog(string text)
        {
            try
            {
                textBoxSignerLog.BeginInvoke(new UpdateTextCallback(this.UpdateTextBox), new object[] { text, textBoxSignerLog });
            }
            catch
            {

            }
        }

        /// <summary>
        /// Same queuing as WriteSignerLog, into the download log box.
        /// </summary>
        public void WriteDownloadLog(string text)
        {
            try
            {
                textBoxDownloadLog.BeginInvoke(new UpdateTextCallback(this.UpdateTextBox), new object[] { text, textBoxDownloadLog });
            }
            catch
            {

            }
        }

        /// <summary>
        /// Same queuing as WriteSignerLog, into the SMS log box.
        /// </summary>
        public void WriteSmsLog(string text)
        {
            try
            {
                textBoxSmsLog.BeginInvoke(new UpdateTextCallback(this.UpdateTextBox), new object[] { text, textBoxSmsLog });
            }
            catch
            {

            }
        }

        /// <summary>
        /// Clears all three boxes at once, whichever tab is showing; the workers keep running.
        /// </summary>
        private void buttonClearLog_Click(object sender, EventArgs e)
        {
            textBoxSignerLog.Text = "";
            textBoxDownloadLog.Text = "";
            textBoxSmsLog.Text = "";
        }

        /// <summary>
        /// Maximizing hides the tray icon and minimizing sends the form to the tray; a return to
        /// Normal changes nothing here.
        /// </summary>
        private void SigningProcessForm_Resize(object sender, EventArgs e)
        {
            if (FormWindowState.Maximized == this.WindowState)
            {
                notifyIcon2.Visible = false;
            }
            else if (FormWindowState.Minimized == this.WindowState)
            {
                minimize();
            }
        }

        /// <summary>
        /// Shows the tray icon and a balloon with a 500 ms timeout before hiding the form, so the
        /// window leaves the screen and is brought back by double-clicking the icon.
        /// </summary>
        private void minimize()
        {
            notifyIcon2.Visible = true;

            notifyIcon2.ShowBalloonTip(500);

            this.Hide();
        }

        /// <summary>
        /// The icon is hidden first, then the form is shown and set to Normal, which raises Resize
        /// without entering either branch there.
        /// </summary>
        private void SigningProcessForm_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            notifyIcon2.Visible = false;

            Show();

            this.WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Unlike the double-click handlers, this leaves the tray icon's visibility as it is.
        /// </summary>
        private void restoreToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Show();

            this.WindowState = FormWindowState.Normal;
        }

        private void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
            notifyIcon2.Visible = false;

            Show();

            this.WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Yes lets the close go ahead and No cancels it, leaving the form and its workers running.
        /// </summary>
        private void SigningProcessForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            DialogResult dialogResult = MessageBox.Show("Are you sure to close the application?", "Exit Application", MessageBoxButtons.YesNo);

            if (dialogResult == DialogResult.Yes)
            {
                // Mono's NotifyIcon does not join its container, so dispose it here; left to the
                // finalizer, removing the tray icon hangs and the process never ends.
                notifyIcon2.Dispose();
                return;
            }
            else if (dialogResult == DialogResult.No)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The box keeps its text if the dialog is cancelled; on OK it receives the full selected
        /// folder path.
        /// </summary>
        private void SetFtpPath(TextBox textBox)
        {
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                textBox.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        /// <summary>
        /// Same toggle as buttonSigner_Click for the download worker, after selecting the download
        /// tab.
        /// </summary>
        private void buttonDownloader_Click(object sender, EventArgs e)
        {
            tabControl1.SelectedIndex = DownloaderTabIndex;
            if (ProcessConstants.DownloaderFlag)
            {
                StopDownloader();
                buttonDownloader.Text = "Start Download";
                buttonDownloader.Image = Properties.Resources.start;
            }
            else
            {
                if (StartDownloader())
                {
                    buttonDownloader.Text = "Stop Download";
                    buttonDownloader.Image = Properties.Resources.stop;
                }
            }
        }

        /// <summary>
        /// Same toggle as buttonSigner_Click for the SMS worker, after selecting the SMS tab.
        /// </summary>
        private void buttonSms_Click(object sender, EventArgs e)
        {
            tabControl1.SelectedIndex = SmsTabIndex;
            if (ProcessConstants.SmsFlag)
            {
                StopSms();
                buttonSms.Text = "Start SMS";
                buttonSms.Image = Properties.Resources.start;
            }
            else
            {
                if (StartSms())
                {
                    buttonSms.Text = "Stop SMS";
                    buttonSms.Image = Properties.Resources.stop;
                }
            }
        }

        private void notifyIcon2_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            notifyIcon2.Visible = false;

            Show();

            this.WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Toggles log monitoring like the other buttons but leaves the selected tab unchanged.
        /// </summary>
        private void btnLogParse_Click(object sender, EventArgs e)
        {
            if (ProcessConstants.LogParseFlag)
            {
                StopLogParsing();
                btnLogParse.Text = "Start Monitoring";
                btnLogParse.Image = Properties.Resources.start;
            }
            else
            {
                if (StartLogParsing())
                {
                    btnLogParse.Text = "Stop Monitoring";
                    btnLogParse.Image = Properties.Resources.stop;
                }
            }
        }
    }
}
