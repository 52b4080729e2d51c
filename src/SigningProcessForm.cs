/*
 * Sets up the form when it is constructed: it builds the controls, creates the window handle,
 * reads log4net settings from log4net.config and creates the working directories, disabling the
 * process button if that fails. The download and SMS controls are removed unless
 * ProcessConstants.ShowDownload is exactly "1". Two stored settings are then base64-decoded and
 * AES-decrypted into ProcessConstants, and each falls back to an empty string if any step fails.
 */
using RtgsFileProcessor.Process;
using RtgsFileProcessor.Util;
using System;
using System.IO;
using System.Windows.Forms;

namespace RtgsFileProcessor
{
    public partial class SigningProcessForm : Form
    {
        /// <summary>
        /// Indexes into tabControl1.TabPages as the designer builds them; once the download and SMS
        /// pages are removed only index 0 still exists, and the buttons that use 1 and 2 are hidden
        /// at that point.
        /// </summary>
        private static readonly int SignerTabIndex = 0;
        private static readonly int DownloaderTabIndex = 1;
        private static readonly int SmsTabIndex = 2;

        public SigningProcessForm()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                throw;
            }

            // The log writers marshal through the window handle, so it is made before the
            // startup lines are written.
            CreateHandle();

            log4net.Config.XmlConfigurator.Configure(new FileInfo("log4net.config"));

            Core.main.Utilities.GetMessageCode("");

            try
            {
                Utility.CreateDirectory();
                buttonSigner.Enabled = true;
            }
            catch (Exception e)
            {
                WriteSignerLog("Directory Creation Failed! " + e.FullExceptionMessage());
                buttonSigner.Enabled = false;
            }
            
            // The match is exact: null, blank, "0" and " 1" all hide both features.
            if (String.IsNullOrWhiteSpace(ProcessConstants.ShowDownload) || !ProcessConstants.ShowDownload.Equals("1"))
            {
                buttonDownloader.Visible = false;
                tabControl1.TabPages.Remove(tabPage1);

                buttonSms.Visible = false;
                tabControl1.TabPages.Remove(tabPageSms);
            }

            WriteSignerLog("BD0010001: " + ProcessConstants.GetHoParkingAcc("BDT", "BD0010001"));
            WriteSignerLog("Other: " + ProcessConstants.GetHoParkingAcc("BDT", "Other"));


            Core.DAL.Repo.SettingsRepository settingsRepository = new Core.DAL.Repo.SettingsRepository();


            try
            {
                // A missing setting, bad base64 or a decryption error all land in the catch below,
                // which leaves the value empty instead of stopping startup.
                string en_inputer_pass = settingsRepository.GetSettingsValue(ProcessConstants.CBS_Inputer_Pass);

                var en_inputer_pass_bin = Convert.FromBase64String(en_inputer_pass);

                string org_inputer_pass = AESEncrypter.Decrypt(en_inputer_pass_bin, ProcessConstants.CBS_AES_Key, ProcessConstants.CBS_AES_IV);

                ProcessConstants.T_Inputer_Password = org_inputer_pass;
            }
            catch (Exception ex)
            {
                ProcessConstants.T_Inputer_Password = "";
            }

            try
            {
                // Same decode and decrypt path for the authorizer value, with its own fallback, so
                // a failure here does not clear the inputer value.
                string en_authorizer_pass = settingsRepository.GetSettingsValue(ProcessConstants.CBS_Authorizer_Pass);

                var en_authorizer_pass_bin = Convert.FromBase64String(en_authorizer_pass);

                string org_authorizer_pass = AESEncrypter.Decrypt(en_authorizer_pass_bin, ProcessConstants.CBS_AES_Key, ProcessConstants.CBS_AES_IV);

                ProcessConstants.T_Authorizer_Password = org_authorizer_pass;
            }
            catch (Exception ex)
            {
                ProcessConstants.T_Authorizer_Password = "";
            }
        }
    }
}
