using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using DataViewerPipelineCommon;

namespace TORLANOR.ThermaDataStudio
{
    /// <summary>
    /// Version 2 of the log details (root element LogAdditionalInformation2): adds the time zone,
    /// alarm switches, inputs and battery state to the oldest format.
    /// </summary>
    public class LogAdditionalInformation2 : LogAdditionalInformation
    {
        public LogAdditionalInformation2()
        {
            AlarmDisabled = new SerializableConcurrentDictionary<int, bool>();
            HighAlarmDisabled = new SerializableConcurrentDictionary<int, bool>();
            LowAlarmDisabled = new SerializableConcurrentDictionary<int, bool>();
            InputNames = new SerializableConcurrentDictionary<int, string>();
        }

        /// <summary>
        /// Reads the version 2 XML; throws when the text is not in this format.
        /// </summary>
        public LogAdditionalInformation2(string settings) : this()
        {
            CopyFrom(Deserialize(settings, typeof(LogAdditionalInformation2)));
        }

        [XmlIgnore]
        public TimeSpan AcquisitionTimeZoneOffset { get; set; }

        /// <summary>
        /// XmlSerializer writes no TimeSpan, so AcquisitionTimeZoneOffset is stored through this text.
        /// </summary>
        [XmlElement("AcquisitionTimeZoneOffset"), EditorBrowsable(EditorBrowsableState.Never)]
        public string AcquisitionTimeZoneOffsetXml
        {
            get { return XmlConvert.ToString(AcquisitionTimeZoneOffset); }
            set { AcquisitionTimeZoneOffset = XmlConvert.ToTimeSpan(value); }
        }

        public SerializableConcurrentDictionary<int, bool> AlarmDisabled { get; set; }

        public SerializableConcurrentDictionary<int, bool> HighAlarmDisabled { get; set; }

        public SerializableConcurrentDictionary<int, bool> LowAlarmDisabled { get; set; }

        public int Input1Type { get; set; }

        public int Input2Type { get; set; }

        public SerializableConcurrentDictionary<int, string> InputNames { get; set; }

        public bool LogStoppedDueToFlatBattery { get; set; }

        public bool ShowLegacyLoggerSaveAsDialog { get; set; }
    }
}
