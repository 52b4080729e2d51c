namespace RtgsFileProcessor.Process
{
    using Core.DAL.Repo;
    using Core.Utilities;
    using RtgsFileProcessor.Util;
    using System;
    using System.Linq;

    public partial class ProcessAckNak
    {

        /// <summary>
        /// Dispatches ack/nak/val/commandcompleted notices by category and property, both compared
        /// case-insensitively. Unknown values throw, and ParseDocuments logs the exception.
        /// </summary>
        public static string Parse(string xmlText)
        {

            #region XML Parse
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
                                // A control command nak is only reported, as an exception, when
                                // the insufficient sub account balance text is present.
                                return IsExist(xmlDoc, "<Command>Control Command</Command>", ">Insufficient Sub account balance", () =>
                                {
                                    throw new Exception("Received Nak for Insufficient Sub account balance - (sent " + xmlDoc.OriginalMessageType + " with msgId: " + xmlDoc.OriginalMessageId + ")");
                                });
                            case "pwd change command":
                                {
                                    return IsExist(xmlDoc, "<Command>PWD Change Command</Command>", "01560",
                                        () =>
                                        {
                                            // The nak row is stored first so its id can go with
                                            // the scheduled password reset task, which uses the
                                            // default password setting.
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

                        // Parsing only validates the format, with a 12-hour hour field; a bad
                        // value throws before the row is inserted.
                        var rbacValidity = DateTime.ParseExact(xmlDoc.RbacValidity, "yyyy-MM-dd hh:mm:ss", null);

                        ackNakRepo.Insert(xmlDoc, "0");
                        if (ackNakRepo.IsError) throw new Exception(ackNakRepo.Message);
                        return "";
                    }
                case "commandcompleted":
                    {
                        ackNakRepo.Insert(xmlDoc, "0");
                        if (ackNakRepo.IsError) throw new Exception(ackNakRepo.Message);
                        return "Control Command Completed Notification Received";
                    }
                default:
                    throw new Exception("Invalid category '" + xmlDoc.Category + "'");
            }
        }

    }
}
