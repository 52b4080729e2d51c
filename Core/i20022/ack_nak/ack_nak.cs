// ack_nak: the gateway's ACK/NAK of a sent file (type, Data) and its notices (Category, Property, ...).
using System.Xml.Serialization;

namespace Core.i20022.ack_nak
{
    /// <summary>
    /// Maps the unqualified ack_nak root element onto properties named exactly like its child
    /// elements, so matches are case-sensitive, for example type and Data. XmlSerializer needs the
    /// public parameterless constructor.
    /// </summary>
    [XmlRoot("ack_nak", Namespace = "", IsNullable = false)]
    public class ack_nak
    {
        public ack_nak()
        {
        }

        public string type { get; set; }
        public ack_nakData Data { get; set; }
        public string Category { get; set; }
        public string Property { get; set; }
        public string OriginalMessageType { get; set; }
        public string OriginalMessageId { get; set; }
        public string RbacValidity { get; set; }

        /// <summary>
        /// Excluded from XML reading and writing, so it holds only what code assigns after
        /// deserializing.
        /// </summary>
        [XmlIgnore]
        public string Text { get; set; }
    }

    public class ack_nakData
    {
        public string REF { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Info { get; set; }
    }
}
