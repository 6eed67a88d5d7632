/*
 * Holds one alarm row: the probe's serial number, its name, the message text and the owning
 * document GUID. Serial number and GUID are fixed at construction; removal matches rows by serial
 * number, text and name.
 */
using System;
using System.Windows.Threading;

namespace TORLANOR.ThermaDataStudio.AlarmHistory
{
    public class DocumentAlarmStorage
    {
        public string SerialNumber { get; }
        public string ProbeName { get; set; }
        public string AlarmText { get; set; }
        public Guid DocumentGuid { get; }

        public DocumentAlarmStorage(string serialNumber, string probeName, string alarmText, Guid documentGuid)
        {
            ProbeName = probeName;
            AlarmText = alarmText;
            SerialNumber = serialNumber;
            DocumentGuid = documentGuid;
        }
    }
}
