// camt.019.001.04 ReturnBusinessDayInformation: the settlement day schedule (system events).
using System;
using System.Xml.Serialization;

namespace Core.i20022.camt01900104
{
    /// <summary>
    /// Maps a camt.019 business day report for XmlSerializer. The path runs Document, RtrBizDayInf,
    /// RptOrErr.Items (one per BizRpt), BizDayOrErr.Item (BizDayInf), then SysDt and one
    /// SystemEvent2CMA per SysInfPerCcy element. Each event carries a proprietary type id in
    /// Tp.Item.Id, plus its scheduled, start and end times.
    /// </summary>
    [XmlType(Namespace = Ns)]
    [XmlRoot("Document", Namespace = Ns, IsNullable = false)]
    public class Document
    {
        internal const string Ns = "urn:iso:std:iso:20022:tech:xsd:camt.019.001.04";

        public ReturnBusinessDayInformationV04 RtrBizDayInf { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class ReturnBusinessDayInformationV04
    {
        public MessageHeader7 MsgHdr { get; set; }
        public BusinessDayReportOrError1CMAChoice RptOrErr { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class MessageHeader7
    {
        public string MsgId { get; set; }
        public DateTime CreDtTm { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class BusinessDayReportOrError1CMAChoice
    {
        /// <summary>
        /// Repeated BizRpt elements are read straight into the array, with no wrapper element.
        /// </summary>
        [XmlElement("BizRpt")]
        public BusinessDay1CMA[] Items { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class BusinessDay1CMA
    {
        public BusinessDayReportOrError2CMAChoice BizDayOrErr { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class BusinessDayReportOrError2CMAChoice
    {
        [XmlElement("BizDayInf")]
        public BusinessDay2CMA Item { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class BusinessDay2CMA
    {
        /// <summary>
        /// Read and written as xs:date, so only the date is written and any time of day is lost.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime SysDt { get; set; }

        [XmlElement("SysInfPerCcy")]
        public SystemEvent2CMA[] SysInfPerCcy { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class SystemEvent2CMA
    {
        public SystemEventType2Choice Tp { get; set; }
        /// <summary>
        /// There is no Specified flag, so the element is always written, and if it is absent on
        /// input the value stays DateTime.MinValue.
        /// </summary>
        public DateTime SchdldTm { get; set; }
        public DateTime StartTm { get; set; }

        /// <summary>
        /// XmlSerializer writes StartTm only while this is true and sets it true when StartTm is
        /// read. False means the element was absent, and StartTm then holds its default.
        /// </summary>
        [XmlIgnore]
        public bool StartTmSpecified { get; set; }

        public DateTime EndTm { get; set; }

        /// <summary>
        /// Same rule as StartTmSpecified, applied to EndTm.
        /// </summary>
        [XmlIgnore]
        public bool EndTmSpecified { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class SystemEventType2Choice
    {
        [XmlElement("Prtry")]
        public GenericIdentification1 Item { get; set; }
    }

    [XmlType(Namespace = Document.Ns)]
    public class GenericIdentification1
    {
        public string Id { get; set; }
    }
}
