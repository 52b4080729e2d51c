/*
 * Sends SMS messages while ProcessConstants.SmsFlag stays set. Each cycle fetches pending SMS
 * records from AccountRepository (batch argument 5), sends each through T24.SendSms, and stores
 * the response with the GotResponse status. A sleep of the configured seconds plus up to 19 ms
 * separates the cycles. Log lines go to the form and to hourly files only when a form is attached.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Core.DAL.EFTModel;
using Core.DAL.Repo;
using RtgsFileProcessor.Util;
namespace RtgsFileProcessor.Process
{
    public class SmsProcess
    {
        private static string maxStr = ConfigurationManager.AppSettings["maxfile"];
        /// <summary>
        /// A missing Interval key converts to 0, and a non-numeric value makes the type initializer
        /// throw.
        /// </summary>
        private static int IntervalSecond = Convert.ToInt32(ConfigurationManager.AppSettings["Interval"]);

        private SigningProcessForm form;

        /// <summary>
        /// Without a form, WriteLog writes nothing, so this instance runs silently.
        /// </summary>
        public SmsProcess()
        {
        }

        public SmsProcess(SigningProcessForm _form)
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
        public void RunProcess()
        {
            WriteLog("SMS Sending Started", 0);
            while (ProcessConstants.SmsFlag)
            {
                if (!ProcessConstants.SmsFlag) break;

                try
                {
                    SendSms();

                    System.Threading.Thread.Sleep((IntervalSecond * 1000) + new Random().Next(20));
                }
                catch (Exception ex)
                {
                    WriteLog("SmsSender: " + ex.FullExceptionMessage(), 1);
                    // SendSms catches its own exceptions, so this path is reached only by failures
                    // outside it, such as the sleep.
                    if (form != null)
                    {
                        form.StopSms();
                    }
                }
            }
            WriteLog("SmsSender Stopped", 0);
        }

        private void SendSms()
        {
            var ar = new AccountRepository();

            try
            {
                List<Core.DAL.EFTModel.Sm> smsToSend = ar.GetPendingSmsAndUpdateStatus(5);
                WriteLog("Pending SMS:" + smsToSend.Count, 0);

                foreach (Core.DAL.EFTModel.Sm sms in smsToSend)
                {
                    var result = RtgsFileProcessor.Util.T24.SendSms(sms.RequestId, sms.Receiver, sms.Text);
                    // The status is set to GotResponse whatever ErrorCode the send returned. The
                    // error code is stored for later inspection.
                    ar.UpdateSms(sms.RequestId, result.ResponseId, result.StatusPrime, result.ErrorCode, result.Channel, (short)Core.Utilities.SmsStatus.GotResponse);

                    WriteLog(string.Format("Sent {0}:{1}", sms.RequestId, result.ErrorCode), 0);
                }
            }
            catch (Exception ex)
            {
                // An exception here skips the rest of the batch, and it does not stop the loop or
                // the form.
                WriteLog(ex.Message, 1);
            }
        }

        private void WriteLog(string message, int type)
        {
            string logTime = string.Format("{0} :: {1}",
                            DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"), message);
            if (form != null)
            {
                try
                {
                    form.WriteSmsLog(logTime);
                }
                catch (Exception ex)
                {

                }

                // A type of 0 selects the normal file and any other value selects the error file,
                // one per hour, in the relative log folder.
                string fileName = @"log\" + (type == 0 ? "Sms_Log_" : "Sms_Log_Error")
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
                    form.WriteSmsLog(ex.FullExceptionMessage());
                }
            }
        }
    }
}
