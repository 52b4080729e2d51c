/*
 * Reads an ack/nak notification and acts on it by its Category and Property, both matched
 * case-insensitively. Deserialize keeps the raw text on the notice so that IsExist can search it
 * for command markers and codes. A nak for a password change schedules a reset task, val and
 * commandcompleted notices are stored through AckNakRepo, and every other combination throws. The
 * exceptions are left to the caller, and the returned string is the status text that the caller
 * logs.
 */
namespace RtgsFileProcessor.Process
{
    using Core.DAL.Repo;
    using Core.Utilities;
    using RtgsFileProcessor.Util;
    using Core.i20022.ack_nak;
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;

    public partial class ProcessAckNak
    {

        public static string ParseNotification(string xmlText)
        {

            #region XML Parse
            // The repositories below are built on this repository's DB, so their work shares one
            // context.
            var accRepo = new AccountRepository();
            var ackNakRepo = new AckNakRepo();
            var droutRepo = new OutwardTransRepo
            {
                DB = accRepo.DB
            };

            var droutRtgsTran = new OutwardTransRepo
            {
                DB = accRepo.DB
            };
            var dinRepo = new InwardTransRepo
            {
                DB = accRepo.DB
            };
            var DB = droutRepo.DB;
            #endregion XML Parse

            var xmlDoc = Deserialize(xmlText);

            if (string.IsNullOrEmpty(xmlDoc.Category))
                throw new Exception("No Category");

            switch (xmlDoc.Category.ToLower())
            {
                case "nak":
                    {
                        if (string.IsNullOrEmpty(xmlDoc.Property))
                            throw new Exception("No Property");
                        switch (xmlDoc.Property.ToLower())
                        {
                            case "control command":
                                // This throws only when the text holds both the Control Command
                                // marker and the insufficient-balance phrase. Any other control
                                // command nak yields the Nak Received message.
                                return IsExist(xmlDoc, "<Command>Control Command</Command>", ">Insufficient Sub account balance", () =>
                                {
                                    throw new Exception("Received Nak for Insufficient Sub account balance - (sent " + xmlDoc.OriginalMessageType + " with msgId: " + xmlDoc.OriginalMessageId + ")");
                                });
                            case "pwd change command":
                                {
                                    // Code 01560 together with the PWD Change marker stores the
                                    // notice and reads the ResetPasswordDefault setting; First
                                    // throws if that setting is missing. It then schedules
                                    // NAK_RESET_PASSWORD with that value and the id of the stored
                                    // row.
                                    return IsExist(xmlDoc, "<Command>PWD Change Command</Command>", "01560",
                                        () =>
                                        {
                                            var bkId = ackNakRepo.Insert(xmlDoc, "0");
                                            if (ackNakRepo.IsError) throw new Exception(ackNakRepo.Message);
                                            var psw = DB.EFTSettings.First(a => a.Name.ToLower() == PolicyType.ResetPasswordDefault.ToLowerInvariant()).Value;
                                            SchedulerRepo.InsertTask(Constants.NAK_RESET_PASSWORD, "", psw, bkId.ToString());

                                            return "PWD Changed";
                                        });
                                }
                            default:
                                throw new Exception("Invalid Property");
                        }
                    }
                case "ack":
                    {
                        if (string.IsNullOrEmpty(xmlDoc.Property))
                            throw new Exception("No Property");
                        // No ack property is handled, so every ack notice throws; control command
                        // gets its own message.
                        switch (xmlDoc.Property.ToLower())
                        {
                            case "control command":
                                throw new Exception("Invalid Property 'control command'");
                            default:
                                throw new Exception("Invalid Property");
                        }
                    }
                case "val":
                    {
                        if (string.IsNullOrEmpty(xmlDoc.RbacValidity))
                            throw new Exception("RBAC Validity not found");

                        // Parsing only validates the format, with a 24-hour hour field; a bad
                        // value throws before the row is inserted.
                        var rbacValidity = DateTime.ParseExact(xmlDoc.RbacValidity, "yyyy-MM-dd HH:mm:ss", null);

                        // Stored with the same "0" flag as the other inserts. The empty return
                        // makes the caller log only the file name.
                        ackNakRepo.Insert(xmlDoc, "0");
                        if (ackNakRepo.IsError) throw new Exception(ackNakRepo.Message);
                        return "";
                    }
                case "commandcompleted":
                    {
                        // Completion notices are stored without checking Property.
                        ackNakRepo.Insert(xmlDoc, "0");
                        if (ackNakRepo.IsError) throw new Exception(ackNakRepo.Message);
                        return "Control Command Completed Notification Received";
                    }
                default:
                    throw new Exception("Invalid category '" + xmlDoc.Category + "'");
            }
        }

        /// <summary>
        /// Reads a notice; the file's text is kept with it for IsExist.
        /// </summary>
        private static ack_nak Deserialize(string xmlText)
        {
            var ser = new XmlSerializer(typeof(ack_nak));
            using (var r = new StringReader(xmlText))
            using (var xr = XmlReader.Create(r, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                var notice = (ack_nak)ser.Deserialize(xr);
                notice.Text = xmlText;
                return notice;
            }
        }

        /// <summary>
        /// Runs onFound when the notice's text holds both the command marker and the text looked
        /// for; otherwise the notice is only reported.
        /// </summary>
        private static string IsExist(ack_nak notice, string marker, string text, Func<string> onFound)
        {
            // Contains is case-sensitive, so the marker must match the casing shown, even though
            // Property was matched case-insensitively.
            if (notice.Text.Contains(marker) && notice.Text.Contains(text))
                return onFound();
            return "Nak Received for " + notice.Property + " (sent " + notice.OriginalMessageType + " with msgId: " + notice.OriginalMessageId + ")";
        }

    }
}
