using System;
using System.Linq;
using RtgsFileProcessor.Util;
using Xunit;

namespace RtgsFileProcessor.Tests
{
    /// <summary>
    /// The postings under CbsName "T24", against the T24 stand-in and the SMTP server.
    /// </summary>
    [Collection("Servers")]
    public class PostingTests : IDisposable
    {
        private readonly ServersFixture servers;
        /// <summary>
        /// Saved because one test points the FT URL at a dead port. Dispose restores it.
        /// </summary>
        private readonly string ftUrl = ProcessConstants.T_FTUrl;

        public PostingTests(ServersFixture servers)
        {
            this.servers = servers;
            TestEnvironment.ResetDatabase();
            // Postings run only under T24. This also checks that JobTests restored the setting it
            // changes.
            Assert.Equal("T24", ProcessConstants.CbsName);
        }

        public void Dispose()
        {
            ProcessConstants.T_FTUrl = ftUrl;
        }

        private static decimal Balance(string account)
        {
            return decimal.Parse(T24.GetAccount(account).Balance);
        }

        private int MailsTo(string address)
        {
            // The SMTP server keeps mails across tests, so callers compare counts taken before and
            // after.
            return servers.Mails().Count(a => a.Contains("To: " + address));
        }

        [Fact]
        public void Pacs008IsPostedFromTheParkingAccountWithSmsAndMail()
        {
            var before = Balance("1051000000011");
            var parking = Balance("BDT1050000001");
            var mails = MailsTo("alice@example.com");
            bool isError;
            var message = TestEnvironment.Parse(TestEnvironment.Sample("pacs008.xml"), out isError);
            Assert.StartsWith("Inward Item TX0008 Inserted with T24 Transaction:FT", message);
            Assert.False(isError);
            // 1500 must move from the parking account to the customer account.
            Assert.Equal(before + 1500, Balance("1051000000011"));
            Assert.Equal(parking - 1500, Balance("BDT1050000001"));
            // CbsStatus 10 and the FT reference taken from the returned message, trimmed.
            Assert.Equal("10|" + message.Substring(message.IndexOf("FT")).Trim(), TestEnvironment.Scalar("SELECT CbsStatus || '|' || CbsTxId FROM EdrIn WHERE TransactionId = 'TX0008'"));
            // "#.##" drops trailing zeros, so a balance of 2500 prints as "2500" and 2500.5 as
            // "2500.5".
            Assert.Equal("01711000011|Your A/C *********0011 is credited BDT 1500 on " + DateTime.Now.ToString("dd/MM/yy") + " by RTGS. Balance BDT " + (before + 1500).ToString("#.##") + ".",
                TestEnvironment.Scalar("SELECT Receiver || '|' || Text FROM Sm"));
            Assert.Equal(mails + 1, MailsTo("alice@example.com"));
        }

        [Fact]
        public void PostingFailuresDishonourTheItemOrMarkBridgeError()
        {
            bool isError;
            // An account number unknown to T24 must dishonour the item with status 9 and return
            // code AC01.
            var unknown = TestEnvironment.Sample("pacs008.xml").Replace("1051000000011", "1059999999999");
            Assert.EndsWith("Inward Item TX0008 Inserted and Marked as dishonored\r\n", TestEnvironment.Parse(unknown, out isError));
            Assert.Equal("9|AC01", TestEnvironment.Scalar("SELECT Status || '|' || ReturnCode FROM EdrIn WHERE TransactionId = 'TX0008'"));

            // Nothing listens on port 1, so the FT call fails. The item is then marked 8 with
            // BridgeError remarks.
            ProcessConstants.T_FTUrl = "http://127.0.0.1:1/t24/ft";
            TestEnvironment.Parse(TestEnvironment.Sample("pacs008.xml").Replace("TX0008", "TX0018"), out isError);
            Assert.StartsWith("8|BridgeError", (string)TestEnvironment.Scalar("SELECT Status || '|' || Remarks FROM EdrIn WHERE TransactionId = 'TX0018'"));

            TestEnvironment.InsertOutward("OUT0002");
            // With the FT URL still failing, the return is recorded with status 14.
            Assert.Contains("and Marked as OutItemStatus.BridgeError", TestEnvironment.Parse(TestEnvironment.Sample("pacs004.xml"), out isError));
            Assert.Equal(14, TestEnvironment.Scalar("SELECT Status FROM EdrOut WHERE TransactionId = 'RTR0004'"));
        }

        [Fact]
        public void Pacs004ReturnIsPostedBackToTheOriginalSender()
        {
            TestEnvironment.InsertOutward("OUT0002");
            var before = Balance("1051000000011");
            var mails = MailsTo("alice@example.com");
            bool isError;
            var message = TestEnvironment.Parse(TestEnvironment.Sample("pacs004.xml"), out isError);
            Assert.Contains(":: Inward Return RTR0004 Inserted for Outward Item OUT0002 with T24 Transaction:FT", message);
            Assert.Equal(before + 2500, Balance("1051000000011"));
            Assert.StartsWith("FT", (string)TestEnvironment.Scalar("SELECT CbsTxIdParking FROM EdrOut WHERE TransactionId = 'RTR0004'"));
            Assert.StartsWith("01711000011|Your A/C *********0011 is credited BDT 2500 on", (string)TestEnvironment.Scalar("SELECT Receiver || '|' || Text FROM Sm"));
            Assert.Contains("by RTGS return", (string)TestEnvironment.Scalar("SELECT Text FROM Sm"));
            Assert.Equal(mails + 1, MailsTo("alice@example.com"));

            // A routing number of a known bank that has no branch row.
            TestEnvironment.InsertOutward("OUT0012");
            TestEnvironment.Execute("UPDATE EdrOut SET OtherBranch = '120279999' WHERE TransactionId = 'OUT0012'");
            message = TestEnvironment.Parse(TestEnvironment.Sample("pacs004.xml").Replace("OUT0002", "OUT0012").Replace("RTR0004", "RTR0012"), out isError);
            Assert.Contains(":: Inward Return RTR0012 Inserted for Outward Item OUT0012 with T24 Transaction:FT", message);
        }

        [Fact]
        public void Camt054DebitConfirmsMailsBothSidesAndQueuesSmsUnlessLvp()
        {
            TestEnvironment.InsertOutward("OUT0006");
            // The receiver address in EdrOutExtra makes the confirmation mail go to both sides.
            TestEnvironment.Execute("INSERT INTO EdrOutExtra (EdrOutId, ReceiverEmail) SELECT EdrOutId, 'contoso.customer@example.com' FROM EdrOut WHERE TransactionId = 'OUT0006'");
            var sender = MailsTo("alice@example.com");
            var receiver = MailsTo("contoso.customer@example.com");
            bool isError;
            Assert.Equal("Outward Item OUT0006 Updated to SuccessConfirmationReceived. SMS OK", TestEnvironment.Parse(TestEnvironment.Sample("camt054_dr.xml"), out isError));
            Assert.Equal(7, TestEnvironment.Scalar("SELECT Status FROM EdrOut WHERE TransactionId = 'OUT0006'"));
            Assert.StartsWith("01711000011|Your A/C *********0011 is debited BDT 2500 on", (string)TestEnvironment.Scalar("SELECT Receiver || '|' || Text FROM Sm"));
            Assert.Equal(sender + 1, MailsTo("alice@example.com"));
            Assert.Equal(receiver + 1, MailsTo("contoso.customer@example.com"));

            // Category purpose 060 needs no SMS, so the Sm table keeps only the row from the first
            // item.
            TestEnvironment.InsertOutward("OUT0016", categoryPurpose: "060");
            Assert.Equal("Outward Item OUT0016 Updated to SuccessConfirmationReceived. SMS Not needed", TestEnvironment.Parse(TestEnvironment.Sample("camt054_dr.xml").Replace("OUT0006", "OUT0016"), out isError));
            Assert.Equal(1L, TestEnvironment.Scalar("SELECT count(*) FROM Sm"));
        }
    }
}
