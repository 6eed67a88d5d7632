/*
 * Log metadata that adds a recording interval in seconds to LogAdditionalInformation2 and can be
 * built from a settings string. The string constructor tries three parsers in turn: XML for this
 * type, then the LogAdditionalInformation2 string constructor, then the
 * DataViewerPipelineCommon.LogAdditionalInformation one. It stops at the first that yields an
 * object. It then copies each public property value from that object onto this one by reflection.
 * Serialize writes the XML form that the first attempt reads back.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace TORLANOR.ThermaDataStudio
{
    public class LogAdditionalInformation3 : LogAdditionalInformation2
    {
        public LogAdditionalInformation3() {
        }

        public LogAdditionalInformation3(string settings) {
            // A null or empty string leaves every property at its default.
            if (string.IsNullOrEmpty(settings)) {
                return;
            }

            using (var stringReader = new StringReader(settings)) {
                DataViewerPipelineCommon.LogAdditionalInformation logAdditionalInformation = null;
                var serializer = new XmlSerializer(typeof(LogAdditionalInformation3));
                try {
                    // A wrong root element or a failed cast throws, is swallowed, and leaves the
                    // result null.
                    logAdditionalInformation = (LogAdditionalInformation3)serializer.Deserialize(stringReader);
                }
                catch (Exception) {
                }

                if (logAdditionalInformation == null) {
                    try {
                        logAdditionalInformation = new LogAdditionalInformation2(settings);
                    }
                    catch (Exception) {
                        logAdditionalInformation = null;
                    }

                    // The fallbacks take the raw settings string, not the reader.
                    if (logAdditionalInformation == null) {
                        try {
                            logAdditionalInformation = new DataViewerPipelineCommon.LogAdditionalInformation(settings);
                        }
                        catch (Exception) {
                        }
                    }
                }

                if (logAdditionalInformation != null) {
                    // Properties come from the runtime type. So when the source is an older type,
                    // reading RecordingIntervalInSeconds from it throws and the value stays 0.
                    foreach (var type in GetType().GetProperties()) {
                        try {
                            type.SetValue(this, type.GetValue(logAdditionalInformation, null), null);
                        }
                        catch {
                            //Ignore the exception as it can arise when old format log files are opened
                        }
                    }
                }
            }
        }

        public UInt32 RecordingIntervalInSeconds {
            get;
            set;
        }

        public string Serialize() {
            using (var stringWriter = new StringWriter()) {
                var serializer = new XmlSerializer(typeof(LogAdditionalInformation3));
                serializer.Serialize(stringWriter, this);
                return stringWriter.GetStringBuilder().ToString();
            }
        }
    }
}
