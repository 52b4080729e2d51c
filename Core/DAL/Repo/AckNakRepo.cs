/*
 * Copies five fields of an ack_nak notice, the caller's status and the local receipt time into a
 * new AckNak row.
 */
using System;
using Core.DAL.EFTModel;

namespace Core.DAL.Repo
{
    public class AckNakRepo : RepositoryBase
    {
        /// <summary>
        /// Stores a notice; returns the new row's id, 0 on failure.
        /// </summary>
        public long Insert(Core.i20022.ack_nak.ack_nak notice, string status)
        {
            try
            {
                // A null notice throws on the first field read, and the catch below then returns
                // 0.
                var row = new AckNak
                {
                    Category = notice.Category,
                    Property = notice.Property,
                    OriginalMessageType = notice.OriginalMessageType,
                    OriginalMessageId = notice.OriginalMessageId,
                    RbacValidity = notice.RbacValidity,
                    Status = status,
                    ReceivedTime = DateTime.Now
                };
                DB.AckNaks.Add(row);
                DB.SaveChanges();
                SetSuccess("Notice Stored: " + row.Id);
                // Id is the store-generated key, filled in by SaveChanges; the catch returns 0
                // instead.
                return row.Id;
            }
            catch (Exception ex)
            {
                SetError(ex);
                return 0;
            }
        }
    }
}
