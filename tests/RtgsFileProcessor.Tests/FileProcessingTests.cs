/*
 * Calls each inward-message handler directly against a freshly reset database and checks both the
 * text it returns and the rows it writes. A CbsName other than the posting one stays in force for
 * the length of each test. Sample messages are loaded by name and varied with string or regex
 * replaces before parsing, so a sample must contain the exact text being replaced. Results are
 * read back through Db, and many queries join several columns with '|' so that one assertion
 * checks several fields at once. Duplicate, unknown-id and malformed variants are parsed after the
 * normal case and depend on the rows that case wrote.
 */
using System;
using RtgsFileProcessor.Process;
using RtgsFileProcessor.Util;
using Xunit;

namespace RtgsFileProcessor.Tests
{
    /// <summary>
    /// Each handler as ParserProcess calls it, with CbsName other than "T24" (no postings).
    /// </summary>
    public class FileProcessingTests : IDisposable
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so this captures the setting as
        /// it was before "None" is assigned, and Dispose puts it back. xUnit creates a new instance
        /// for each test, so this capture and restore happen around every test.
        /// </summary>
        private readonly string cbsName = ProcessConstants.CbsName;

        public FileProcessingTests()
        {
            // Resetting first means that row counts and single-row queries below see only what the
            // current test writes.
            TestEnvironment.ResetDatabase();
            ProcessConstants.CbsName = "None";
        }

        public void Dispose()
        {
            ProcessConstants.CbsName = cbsName;
        }

        /// <summary>
        /// Db returns the value boxed in its provider type. Assert.Equal compares boxed objects, so
        /// the expected literal must have the same type: count(*) comes back as long (1L), Response
        /// as short, and ItemType or Status as int.
        /// </summary>
        private static object Db(string sql, params object[] values)
        {
            return TestEnvironment.Scalar(sql, values);
        }

        [Fact]
        public void AckNakUpdatesTheRequestElseTheOutwardItem()
        {
            // A pending request row with this id lets the ACK match a request, which sets its
            // Response to 1.
            TestEnvironment.Execute("INSERT INTO ReqResponse (RequestId, EventType, RequestTime) VALUES ('REQ0001', 1, now())");
            Assert.Equal("ACK/NAK Parsed (ReqAndResponse)", ProcessAckNak.Parse(TestEnvironment.Sample("ack.xml")));
            Assert.Equal((short)1, Db("SELECT Response FROM ReqResponse WHERE RequestId = 'REQ0001'"));

            // No request carries this NAK's id, so the handler falls through to the outward item
            // and stores the status, code and reason there.
            TestEnvironment.InsertOutward("OUT0008");
            Assert.Equal("ACK/NAK Parsed for Outward for ID: OUT0008", ProcessAckNak.Parse(TestEnvironment.Sample("nak_outward.xml")));
            Assert.Equal("11|E001|Rejected:Invalid BIC", Db("SELECT Status || '|' || StatusCode || '|' || StatusReason FROM EdrOut WHERE TransactionId = 'OUT0008'"));

            // An id found in neither place returns error text rather than throwing.
            var unknown = ProcessAckNak.Parse(TestEnvironment.Sample("nak_outward.xml").Replace("OUT0008", "OUT9999"));
            Assert.StartsWith("ACK/NAK Parse Error: Item Not Found", unknown);
            // The ACK type is matched case-sensitively: a lowercase value is refused, and the
            // returned text ends with the " >> " separator followed by nothing.
            Assert.Equal("ACK/NAK Parse Error: Invalid ACK Type >> ", ProcessAckNak.Parse(TestEnvironment.Sample("ack.xml").Replace(">ACK<", ">ack<")));
        }

        [Fact]
        public void NoticesByCategoryAndProperty()
        {
            // A control-command NAK for an insufficient sub-account balance throws, and its
            // message names the original msgId. The same notice without that wording returns text
            // instead.
            var control = TestEnvironment.Sample("notice_ctrl.xml");
            var ex = Assert.Throws<Exception>(() => ProcessAckNak.ParseNotification(control));
            Assert.Equal("Received Nak for Insufficient Sub account balance - (sent camt.050 with msgId: LIQ0001)", ex.Message);
            Assert.StartsWith("Nak Received for Control Command", ProcessAckNak.ParseNotification(control.Replace("Insufficient", "Sufficient")));

            // A password-change notice stores an AckNak row and schedules a NAK_RESET_PASSWORD
            // task whose Reference is that row's Id as text.
            Assert.Equal("PWD Changed", ProcessAckNak.ParseNotification(TestEnvironment.Sample("notice_pwd.xml")));
            Assert.Equal("Welcome@123", Db("SELECT t.Value FROM ScheduledTask t JOIN AckNak a ON t.Reference = a.Id::text WHERE t.TaskType = 'NAK_RESET_PASSWORD' AND a.OriginalMessageId = 'PWD0001'"));

            // A validity notice returns empty text and stores the RBAC validity timestamp. Parsing
            // it again with a different time adds a row holding the new value.
            Assert.Equal("", ProcessAckNak.ParseNotification(TestEnvironment.Sample("notice_val.xml")));
            Assert.Equal("2026-12-31 11:59:59", Db("SELECT RbacValidity FROM AckNak WHERE Category = 'val'"));
            Assert.Equal("", ProcessAckNak.ParseNotification(TestEnvironment.Sample("notice_val.xml").Replace("11:59:59", "23:59:59")));
            Assert.Equal(1L, Db("SELECT count(*) FROM AckNak WHERE RbacValidity = '2026-12-31 23:59:59'"));
            // A time that is not in hh:mm:ss form fails with FormatException, which is not turned
            // into returned text.
            Assert.Throws<FormatException>(() => ProcessAckNak.ParseNotification(TestEnvironment.Sample("notice_val.xml").Replace("11:59:59", "11.59")));

            Assert.Equal("Control Command Completed Notification Received", ProcessAckNak.ParseNotification(TestEnvironment.Sample("notice_done.xml")));
            // This total pins how many of the notices above leave an AckNak row, including the
            // ones that threw.
            Assert.Equal(4L, Db("SELECT count(*) FROM AckNak"));

            // An unknown category and an unknown property each throw with their own message.
            Assert.Equal("Invalid category 'other'", Assert.Throws<Exception>(() => ProcessAckNak.ParseNotification(TestEnvironment.Sample("notice_done.xml").Replace(">commandcompleted<", ">other<"))).Message);
            Assert.Equal("Invalid Property", Assert.Throws<Exception>(() => ProcessAckNak.ParseNotification(control.Replace(">Control Command</Property>", ">Other</Property>"))).Message);
        }

        [Fact]
        public void Pacs008IsStoredOnceAndOldItemsAreRejected()
        {
            bool isError;
            // pacs.008 results end with CRLF, unlike the pacs.009 results below. The out flag
            // reports failure separately from the text.
            Assert.Equal("Inward Item TX0008 Inserted\r\n", TestEnvironment.Parse(TestEnvironment.Sample("pacs008.xml"), out isError));
            Assert.False(isError);
            // Checks the receiver, amount, other bank and purpose fields mapped from the sample
            // into EdrIn.
            Assert.Equal("1051000000011|Alice Rahman|1500.00|120|120270002|Invoice 42", Db("SELECT ReceiverAccount || '|' || ReceiverName || '|' || Amount || '|' || OtherBank || '|' || OtherRtNo || '|' || Purpose FROM EdrIn WHERE TransactionId = 'TX0008'"));

            // Parsing the same transaction again is reported as a duplicate with isError set, and
            // no second row is written.
            Assert.StartsWith("Credit Confirmation Not Found/ Duplicate", TestEnvironment.Parse(TestEnvironment.Sample("pacs008.xml"), out isError));
            Assert.True(isError);

            // Only today's date directly before a closing tag is replaced, so the sample must
            // carry today's date in yyyy-MM-dd form. The rejection text shows the settlement date
            // as dd-MM-yyyy.
            var old = TestEnvironment.Sample("pacs008.xml").Replace(DateTime.Now.ToString("yyyy-MM-dd") + "<", "2020-01-02<");
            Assert.Equal("Old Item: Date:02-01-2020\r\n", TestEnvironment.Parse(old, out isError));
            Assert.True(isError);
            // Neither the duplicate nor the old item added a row.
            Assert.Equal(1L, Db("SELECT count(*) FROM EdrIn"));
        }

        [Fact]
        public void CreditConfirmationFromCamt054IsCompletedByPacs008()
        {
            bool isError;
            // A camt.054 credit arriving before its pacs.008 creates a placeholder EdrIn row with
            // ItemType 50. A second copy of the same credit is refused.
            Assert.Equal("Credit Confirmation Inserted for: TX0008", TestEnvironment.Parse(TestEnvironment.Sample("camt054_cr.xml"), out isError));
            Assert.Equal(50, Db("SELECT ItemType FROM EdrIn WHERE TransactionId = 'TX0008'"));
            Assert.Equal("Item copy has already been received", TestEnvironment.Parse(TestEnvironment.Sample("camt054_cr.xml"), out isError));

            // The later pacs.008 completes that placeholder instead of inserting, leaving one row
            // with ItemType 0 and the receiver account filled in.
            Assert.Equal("Inward Item TX0008 Completed its Confirmation\r\n", TestEnvironment.Parse(TestEnvironment.Sample("pacs008.xml"), out isError));
            Assert.False(isError);
            Assert.Equal("1|0|1051000000011", Db("SELECT count(*) || '|' || max(ItemType) || '|' || max(ReceiverAccount) FROM EdrIn"));
        }

        [Fact]
        public void Pacs009NetSettlementReturnAndCreditConfirmation()
        {
            bool isError;
            // A net-settlement pacs.009 is stored with its amount, other bank, settlement account
            // and purpose. The same message again is reported as a duplicate.
            Assert.Equal("Inward Item TX0009N Inserted", TestEnvironment.Parse(TestEnvironment.Sample("pacs009_ncls.xml"), out isError));
            Assert.Equal("500.00|001|0105BDT0001|Central Bank Net Settlement", Db("SELECT Amount || '|' || OtherBank || '|' || ReceiverAccount || '|' || Purpose FROM EdrIn WHERE TransactionId = 'TX0009N'"));
            Assert.Equal("Cr/Dr Confirmation Not Found/ Duplicate", TestEnvironment.Parse(TestEnvironment.Sample("pacs009_ncls.xml"), out isError));
            Assert.True(isError);
            // With TxId removed, the item is stored under "NOT PROVIDED". That placeholder then
            // counts as the id, so a second such message is a duplicate.
            var noTxId = TestEnvironment.Sample("pacs009_ncls.xml").Replace("<TxId>TX0009N</TxId>", "");
            Assert.Equal("Inward Item NOT PROVIDED Inserted", TestEnvironment.Parse(noTxId, out isError));
            Assert.Equal("Cr/Dr Confirmation Not Found/ Duplicate", TestEnvironment.Parse(noTxId, out isError));

            // The three replaces swap two BICs through a temporary value, so debtor and creditor
            // change places. This turns the credit into a debit, stored with a negative amount
            // against the other account.
            var debit = TestEnvironment.Sample("pacs009_ncls.xml").Replace("TX0009N", "TX0009D").Replace("<BICFI>CBBKBDDH", "<BICFI>TMPBDDH").Replace("<BICFI>NWFCBDDH", "<BICFI>CBBKBDDH").Replace("<BICFI>TMPBDDH", "<BICFI>NWFCBDDH");
            TestEnvironment.Parse(debit, out isError);
            Assert.Equal("-500.00|0001BDT0001", Db("SELECT Amount || '|' || ReceiverAccount FROM EdrIn WHERE TransactionId = 'TX0009D'"));

            // A pacs.009 return that refers to an existing outward item is written to EdrOut as
            // ItemType 2, carrying the reason code and text, account and amount.
            TestEnvironment.InsertOutward("OUT0001");
            Assert.Equal("Inward Return RET0009R Inserted for Outward Item OUT0001", TestEnvironment.Parse(TestEnvironment.Sample("pacs009_retn.xml"), out isError));
            Assert.Equal("AC04|Contoso Bank|1051000000011|2500.00", Db("SELECT StatusCode || '|' || StatusReason || '|' || ReceiverAccount || '|' || Amount FROM EdrOut WHERE TransactionId = 'RET0009R' AND ItemType = 2"));
            // With no id after the /RETURN/ marker, the return cannot be matched and is refused
            // with a message.
            Assert.Equal("Return Tx Id Not Found", TestEnvironment.Parse(TestEnvironment.Sample("pacs009_retn.xml").Replace("/RETURN/RET0009R", "/RETURN"), out isError));

            // A plain interbank credit stores its service level, purpose and routing number, and a
            // repeat is a duplicate.
            Assert.Equal("Inward Item TX0009C Inserted", TestEnvironment.Parse(TestEnvironment.Sample("pacs009_cr.xml"), out isError));
            Assert.Equal("0011|Interbank funding|120270002", Db("SELECT ServiceLevel || '|' || Purpose || '|' || OtherRtNo FROM EdrIn WHERE TransactionId = 'TX0009C'"));
            Assert.Equal("Credit Confirmation Not Found/ Duplicate", TestEnvironment.Parse(TestEnvironment.Sample("pacs009_cr.xml"), out isError));
        }

        [Fact]
        public void Pacs002StatusGoesToTheOutwardItemElseToTheOutwardReturn()
        {
            bool isError;
            TestEnvironment.InsertOutward("OUT0001");
            // A rejection on a known outward item sets Status 8 and stores the reason code and
            // text.
            Assert.Equal("Outward Item OUT0001 Updated to Rejected :: ", TestEnvironment.Parse(TestEnvironment.Sample("pacs002.xml"), out isError));
            Assert.Equal("8|AC01|Incorrect account number", Db("SELECT Status || '|' || StatusCode || '|' || StatusReason FROM EdrOut WHERE TransactionId = 'OUT0001'"));

            // This seeds an inward item and an outward return that points to it through ParentId,
            // which is the second place a pacs.002 is matched.
            TestEnvironment.Execute("INSERT INTO EdrIn (ItemType, Status, TransactionId, Amount, SettlementDate, CreationDate) VALUES (0, 1, 'IN0001', 10, current_date, now())");
            TestEnvironment.Execute("INSERT INTO EdrIn (ItemType, Status, TransactionId, Amount, SettlementDate, CreationDate, ParentId) SELECT 2, 1, 'RETOUT0001', 10, current_date, now(), EdrInId FROM EdrIn WHERE TransactionId = 'IN0001'");
            // When no outward item has this id, the status goes to the return child of the inward
            // item with that id, setting its Status to 3.
            Assert.Equal("Outward Return of IN0001 Updated to Rejected :: ", TestEnvironment.Parse(TestEnvironment.Sample("pacs002.xml").Replace("OUT0001", "IN0001"), out isError));
            Assert.False(isError);
            Assert.Equal(3, Db("SELECT Status FROM EdrIn WHERE TransactionId = 'RETOUT0001'"));

            // An id that matches neither an outward item nor an outward return gives an error with
            // isError set.
            Assert.StartsWith("Item Not Found: Outward Return of NONE", TestEnvironment.Parse(TestEnvironment.Sample("pacs002.xml").Replace("OUT0001", "NONE"), out isError));
            Assert.True(isError);

            TestEnvironment.InsertOutward("OUT0011");
            // The greedy pattern removes everything from the first opening StsRsnInf tag to the
            // last closing one. Accepted statuses then carry no reason, and "n/a" is stored for
            // both the code and the reason.
            var accepted = System.Text.RegularExpressions.Regex.Replace(TestEnvironment.Sample("pacs002.xml"), "<StsRsnInf>(.|\n)*</StsRsnInf>", "");
            Assert.Equal("Outward Item OUT0011 Updated to Accepted :: ", TestEnvironment.Parse(accepted.Replace("RJCT", "ACCP").Replace("OUT0001", "OUT0011"), out isError));
            Assert.Equal("n/a|n/a", Db("SELECT StatusCode || '|' || StatusReason FROM EdrOut WHERE TransactionId = 'OUT0011'"));
        }

        [Fact]
        public void Pacs004ReturnIsRecordedWithTheReasonFromTheTable()
        {
            bool isError;
            TestEnvironment.InsertOutward("OUT0002");
            // A pacs.004 against a known outward item stores its remittance info and takes the
            // reason text from a lookup on the reason code.
            Assert.Equal("Inward Return RTR0004 Inserted for Outward Item OUT0002", TestEnvironment.Parse(TestEnvironment.Sample("pacs004.xml"), out isError));
            Assert.Equal("AC04|Closed Account Number|Rent December|1051000000011", Db("SELECT StatusCode || '|' || StatusReason || '|' || RemittanceInfo || '|' || ReceiverAccount FROM EdrOut WHERE TransactionId = 'RTR0004'"));

            // When AddtlInf follows the reason, its text is stored in place of the text from the
            // lookup.
            var withText = TestEnvironment.Sample("pacs004.xml").Replace("RTR0004", "RTR0005").Replace("</Rsn>", "</Rsn><AddtlInf>Account closed by customer</AddtlInf>");
            TestEnvironment.Parse(withText, out isError);
            Assert.Equal("Account closed by customer", Db("SELECT StatusReason FROM EdrOut WHERE TransactionId = 'RTR0005'"));

            // The "System.Exception:" prefix shows that the returned text is the whole exception
            // string, not only its message.
            Assert.StartsWith("System.Exception: Item Not Found: Original Outward Item NONE", TestEnvironment.Parse(TestEnvironment.Sample("pacs004.xml").Replace("OUT0002", "NONE"), out isError));
            Assert.True(isError);
        }

        [Fact]
        public void Camt004SetsTheAccountBalance()
        {
            // A camt.004 sets the account balance and balance type.
            Assert.Equal("Balance Updated for: 0105BDT0001", ProcessCamt004.Process(TestEnvironment.Sample("camt004.xml")));
            Assert.Equal("123456.78|SETT", Db("SELECT Balance || '|' || BalanceType FROM BankAccount WHERE Number = '0105BDT0001'"));

            // Line breaks between tags do not change the result, and the new amount replaces the
            // stored balance rather than being added to it.
            Assert.Equal("Balance Updated for: 0105BDT0001", ProcessCamt004.Process(TestEnvironment.Sample("camt004.xml").Replace("><", ">\n<").Replace("123456.78", "99.50")));
            Assert.Equal(99.50m, Db("SELECT Balance FROM BankAccount WHERE Number = '0105BDT0001'"));
        }

        [Fact]
        public void Camt006StoresTheStatusOfTheOutwardItem()
        {
            bool isError;
            TestEnvironment.InsertOutward("OUT0004");
            // A status report maps its status to Status 6 and stores the code and reason on the
            // outward item.
            Assert.Equal("Status Report: Outward Item OUT0004 Updated to AcceptedSettlementCompleted", TestEnvironment.Parse(TestEnvironment.Sample("camt006.xml"), out isError));
            Assert.Equal("6|ACSC|NARR", Db("SELECT Status || '|' || StatusCode || '|' || StatusReason FROM EdrOut WHERE TransactionId = 'OUT0004'"));
            Assert.StartsWith("System.Exception: Item Not Found", TestEnvironment.Parse(TestEnvironment.Sample("camt006.xml").Replace("OUT0004", "NONE"), out isError));
        }

        [Fact]
        public void Camt025ErrcMarksTheOutwardItemError()
        {
            bool isError;
            // Before the outward item exists, the ERRC response is not matched. Once it exists, an
            // ACPT response only reports OK, and only ERRC sets Status 13 with its reason.
            Assert.Equal("Not Outward Item Response (camt.025)", TestEnvironment.Parse(TestEnvironment.Sample("camt025.xml"), out isError));
            TestEnvironment.InsertOutward("OUT0005");
            Assert.Equal("Response Status is 'OK'", TestEnvironment.Parse(TestEnvironment.Sample("camt025.xml").Replace("ERRC", "ACPT"), out isError));
            Assert.Equal("Outward Item OUT0005 Updated to Error", TestEnvironment.Parse(TestEnvironment.Sample("camt025.xml"), out isError));
            Assert.Equal("13|ERRC|Invalid settlement account", Db("SELECT Status || '|' || StatusCode || '|' || StatusReason FROM EdrOut WHERE TransactionId = 'OUT0005'"));
        }

        [Fact]
        public void Camt052StoresTheReportThenTheClosingBalance()
        {
            bool isError;
            // A camt.052 inserts a report row with its sequence number, balances and credit and
            // debit totals, then copies the closing balance to the account.
            Assert.Equal("Settlement Report Inserted & Balance Updated for: 0105BDT0001\r\n", TestEnvironment.Parse(TestEnvironment.Sample("camt052.xml"), out isError));
            Assert.Equal("52|4321.00|1000.00|50.00|3400.00|3|1", Db("SELECT SeqNum || '|' || AmountCLBD || '|' || AmountOPBD || '|' || AmountRESV || '|' || CrAmount || '|' || CrCount || '|' || DrCount FROM BankAccountBalance052"));
            Assert.Equal(4321.00m, Db("SELECT Balance FROM BankAccount WHERE Number = '0105BDT0001'"));
            // The replace depends on the sample's exact line break and indentation after that
            // amount. Flipping that entry from credit to debit stores the closing balance as
            // negative.
            TestEnvironment.Parse(TestEnvironment.Sample("camt052.xml").Replace("4321.00</Amt>\n            <CdtDbtInd>CRDT", "4321.00</Amt>\n            <CdtDbtInd>DBIT"), out isError);
            Assert.Equal(-4321.00m, Db("SELECT Balance FROM BankAccount WHERE Number = '0105BDT0001'"));

            // An unknown account still stores the report, and the failed balance update is folded
            // into the returned text instead of thrown.
            var unknown = TestEnvironment.Parse(TestEnvironment.Sample("camt052.xml").Replace("0105BDT0001", "0999BDT0001"), out isError);
            Assert.Equal("Balance Update Error for: 0999BDT0001 : Item Not Found: Account 0999BDT0001\r\n", unknown);
        }

        [Fact]
        public void Camt053StoresStatementBalancesAndEntries()
        {
            bool isError;
            // A camt.053 stores a statement row with its balances, then one entry for each
            // transaction with its id, debit or credit flag and transaction code.
            Assert.Equal("Settlement Report Inserted for: 0105BDT0001\r\n", TestEnvironment.Parse(TestEnvironment.Sample("camt053.xml"), out isError));
            Assert.Equal("STMT1|1|5000.00|4900.00|4000.00|false|10.00", Db("SELECT StatementId || '|' || PageNo || '|' || AmountCLAV || '|' || AmountCLBD || '|' || AmountPRCD || '|' || TypePRCD || '|' || AmountRESV FROM BankAccountBalance"));
            Assert.Equal("TX0008 true PACS008,TX0053B false PACS009", Db("SELECT string_agg(TxId || ' ' || DrCr || ' ' || TxCode, ',' ORDER BY Id) FROM BankAccountEntry"));

            // The lazy pattern removes each NtryDtls block separately. Entries without details are
            // then stored with TxId "N/A", one for each entry.
            var noDetails = System.Text.RegularExpressions.Regex.Replace(TestEnvironment.Sample("camt053.xml").Replace("STMT1", "STMT2"), "<NtryDtls>(.|\n)*?</NtryDtls>", "");
            Assert.Equal("Settlement Report Inserted for: 0105BDT0001\r\n", TestEnvironment.Parse(noDetails, out isError));
            Assert.Equal(2L, Db("SELECT count(*) FROM BankAccountEntry WHERE TxId = 'N/A'"));
        }

        [Fact]
        public void Camt054DebitConfirmsTheOutwardItemElseRecordsTheDebit()
        {
            bool isError;
            TestEnvironment.InsertOutward("OUT0006");
            // A debit confirmation for a known outward item sets its Status to 7.
            Assert.Equal("Outward Item OUT0006 Updated to SuccessConfirmationReceived", TestEnvironment.Parse(TestEnvironment.Sample("camt054_dr.xml"), out isError));
            Assert.Equal(7, Db("SELECT Status FROM EdrOut WHERE TransactionId = 'OUT0006'"));

            var unknown = TestEnvironment.Sample("camt054_dr.xml").Replace("OUT0006", "DD0001");
            // With no outward match, the debit is recorded as a new inward ItemType 51 row, with
            // the other bank and sender account taken from the message.
            Assert.Equal("Debit Confirmation Inserted for: DD0001", TestEnvironment.Parse(unknown, out isError));
            Assert.Equal("51|120|0105BDT0001", Db("SELECT ItemType || '|' || OtherBank || '|' || SenderAccount FROM EdrIn WHERE TransactionId = 'DD0001'"));

            // An inward row with ItemType 3 and the same id makes the debit a duplicate.
            TestEnvironment.Execute("UPDATE EdrIn SET ItemType = 3 WHERE TransactionId = 'DD0001'");
            Assert.Equal("Duplicate Direct Debit with TxId: DD0001", TestEnvironment.Parse(unknown, out isError));

            // An ItemType 4 row is instead kept as the parent, and the new ItemType 51 row links
            // to it through ParentId.
            TestEnvironment.Execute("UPDATE EdrIn SET ItemType = 4 WHERE TransactionId = 'DD0001'");
            Assert.Equal("Debit Confirmation Inserted for: DD0001", TestEnvironment.Parse(unknown, out isError));
            Assert.Equal(1L, Db("SELECT count(*) FROM EdrIn c JOIN EdrIn p ON c.ParentId = p.EdrInId WHERE p.ItemType = 4 AND c.ItemType = 51"));

            // This seeds an inward return with a child row. A debit confirmation for the parent's
            // id sets the parent to Status 6 and the child to Status 7.
            TestEnvironment.Execute("INSERT INTO EdrIn (ItemType, Status, TransactionId, InstructionId, Amount, SettlementDate, CreationDate) VALUES (2, 1, 'RT0001', 'INSRT0001', 10, current_date, now())");
            TestEnvironment.Execute("INSERT INTO EdrIn (ItemType, Status, TransactionId, Amount, SettlementDate, CreationDate, ParentId) SELECT 2, 1, 'RTC0001', 10, current_date, now(), EdrInId FROM EdrIn WHERE TransactionId = 'RT0001'");
            Assert.StartsWith("Inward Item Id", TestEnvironment.Parse(TestEnvironment.Sample("camt054_dr.xml").Replace("OUT0006", "RT0001"), out isError));
            Assert.Equal("6|7", Db("SELECT p.Status || '|' || c.Status FROM EdrIn c JOIN EdrIn p ON c.ParentId = p.EdrInId WHERE p.ItemType = 2"));
        }

        [Fact]
        public void Camt998TaxNoticeQueuesVatSmsElseStoresTheMessage()
        {
            // The outward item's category purpose and next-agent value are what turn a camt.998
            // into a VAT SMS, and the next-agent value appears in the text as the BIN.
            TestEnvironment.InsertOutward("OUT0007", categoryPurpose: "041", nextAgent: "000123456");
            Assert.Equal("SMS Inserted", ProcessCamt998.Process(TestEnvironment.Sample("camt998.xml")));
            var sms = (string)Db("SELECT Receiver || '|' || Text FROM Sm");
            Assert.StartsWith("01711000011|Dear Sir/Madam, your VAT payment of BDT 2500 has been executed against your VAT BIN No: 000123456 E-Challan no: CH-2026-0001", sms);

            // With a reference that matches no outward item, the message is stored as incoming
            // text. The replaced line break shows that newlines are kept. substr counts from 1, so
            // it skips the first 45 characters.
            Assert.Equal("Incoming Message Inserted", ProcessCamt998.Process(TestEnvironment.Sample("camt998.xml").Replace("OUT0007", "MSG0001").Replace(" today", "\ntoday")));
            Assert.Equal("MSG0|MSG0001|CH-2026-0001\ntoday", Db("SELECT Code || '|' || Reference || '|' || substr(Text, 46) FROM IncomingMessage"));
        }
    }
}
