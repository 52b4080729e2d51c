using System;
using System.IO;
using System.Windows.Forms;
using RtgsFileProcessor.Util;
using Xunit;

namespace RtgsFileProcessor.Tests
{
    public class StartupTests : IDisposable
    {
        private readonly string backup = ProcessConstants.InwardPathBackup;
        private readonly string showDownload = ProcessConstants.ShowDownload;

        public StartupTests()
        {
            TestEnvironment.ResetDatabase();
        }

        public void Dispose()
        {
            ProcessConstants.InwardPathBackup = backup;
            ProcessConstants.ShowDownload = showDownload;
        }

        [Fact]
        public void WindowOpensWithBackupFoldersParkingAccountsAndDecryptedPasswords()
        {
            using (var form = TestEnvironment.OpenForm())
            {
                var today = Path.Combine(ProcessConstants.InwardPathBackup, DateTime.Now.ToString("yyyy-MM-dd"));
                Assert.True(Directory.Exists(Path.Combine(today, "pacs008", "Error")));
                Assert.True(Directory.Exists(Path.Combine(today, "others", "Error")));
                Assert.True(TestEnvironment.Control<Button>(form, "buttonSigner").Enabled);
                Assert.True(TestEnvironment.Control<Button>(form, "buttonDownloader").Visible);
                Assert.True(TestEnvironment.Control<Button>(form, "buttonSms").Visible);
                var log = TestEnvironment.Control<TextBox>(form, "textBoxSignerLog").Text;
                Assert.Contains("BD0010001: BDT1050000001", log);
                Assert.Contains("Other: BDT1050000001", log);
                Assert.Equal("inputer-pass", ProcessConstants.T_Inputer_Password);
                Assert.Equal("authorizer-pass", ProcessConstants.T_Authorizer_Password);
            }
        }

        [Fact]
        public void FailedFoldersDisableProcessingAndOtherSettingsHideJobs()
        {
            var blocker = Path.GetTempFileName();
            ProcessConstants.InwardPathBackup = blocker;
            ProcessConstants.ShowDownload = "0";
            TestEnvironment.Execute("UPDATE EFTSetting SET Value = 'not base64' WHERE Name = 'CBSInputerPass'");
            TestEnvironment.Execute("DELETE FROM EFTSetting WHERE Name = 'CBSAuthorizerPass'");
            using (var form = TestEnvironment.OpenForm())
            {
                Assert.False(TestEnvironment.Control<Button>(form, "buttonSigner").Enabled);
                Assert.Contains("Directory Creation Failed!", TestEnvironment.Control<TextBox>(form, "textBoxSignerLog").Text);
                Assert.False(TestEnvironment.Control<Button>(form, "buttonDownloader").Visible);
                Assert.False(TestEnvironment.Control<Button>(form, "buttonSms").Visible);
                Assert.Equal("", ProcessConstants.T_Inputer_Password);
                Assert.Equal("", ProcessConstants.T_Authorizer_Password);
            }
            File.Delete(blocker);
        }
    }
}
