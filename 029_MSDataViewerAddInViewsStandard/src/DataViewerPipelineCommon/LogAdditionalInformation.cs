using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DataViewerPipelineCommon
{
    /// <summary>
    /// Details of how a log was acquired, kept with the document as XML (the oldest format,
    /// root element LogAdditionalInformation).
    /// </summary>
    public class LogAdditionalInformation
    {
        public LogAdditionalInformation()
        {
            HighLimits = new SerializableConcurrentDictionary<int, decimal>();
            LowLimits = new SerializableConcurrentDictionary<int, decimal>();
            readingTrims = new SerializableConcurrentDictionary<int, decimal>();
            readingTrimsSetAt = new SerializableConcurrentDictionary<int, DateTime>();
        }

        /// <summary>
        /// Reads this format's XML; throws when the text is not in this format.
        /// </summary>
        public LogAdditionalInformation(string settings) : this()
        {
            CopyFrom(Deserialize(settings, typeof(LogAdditionalInformation)));
        }

        [XmlIgnore]
        public DateTimeOffset AcquisitionTime { get; set; }

        /// <summary>
        /// XmlSerializer writes no DateTimeOffset, so AcquisitionTime is stored through this text.
        /// </summary>
        [XmlElement("AcquisitionTime"), EditorBrowsable(EditorBrowsableState.Never)]
        public string AcquisitionTimeXml
        {
            get { return XmlConvert.ToString(AcquisitionTime); }
            set { AcquisitionTime = XmlConvert.ToDateTimeOffset(value); }
        }

        [XmlIgnore]
        public DateTimeOffset LoggerInternalClockAtAcquisition { get; set; }

        [XmlElement("LoggerInternalClockAtAcquisition"), EditorBrowsable(EditorBrowsableState.Never)]
        public string LoggerInternalClockAtAcquisitionXml
        {
            get { return XmlConvert.ToString(LoggerInternalClockAtAcquisition); }
            set { LoggerInternalClockAtAcquisition = XmlConvert.ToDateTimeOffset(value); }
        }

        public string LoggerSerialNumber { get; set; }

        public string LoggerType { get; set; }

        public string Notes { get; set; }

        public LogAdditionalInformationAcquiredIn LogAcquiredByDeviceIn { get; set; }

        /// <summary>
        /// High alarm limits in °C by probe.
        /// </summary>
        public SerializableConcurrentDictionary<int, decimal> HighLimits { get; set; }

        /// <summary>
        /// Low alarm limits in °C by probe.
        /// </summary>
        public SerializableConcurrentDictionary<int, decimal> LowLimits { get; set; }

        /// <summary>
        /// Trims in °C by probe.
        /// </summary>
        public SerializableConcurrentDictionary<int, decimal> readingTrims { get; set; }

        /// <summary>
        /// When each probe's trim was set.
        /// </summary>
        public SerializableConcurrentDictionary<int, DateTime> readingTrimsSetAt { get; set; }

        internal static object Deserialize(string settings, Type type)
        {
            using (var stringReader = new StringReader(settings))
            {
                return new XmlSerializer(type).Deserialize(stringReader);
            }
        }

        /// <summary>
        /// Takes every settable property of <paramref name="source"/>'s type.
        /// </summary>
        protected void CopyFrom(object source)
        {
            foreach (var property in source.GetType().GetProperties())
            {
                if (property.CanWrite && property.CanRead && property.GetIndexParameters().Length == 0)
                    property.SetValue(this, property.GetValue(source, null), null);
            }
        }
    }
}
