namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common
{
    /// <summary>
    /// A "No Alarms" report: FileName is relative to StorageDirectory.
    /// </summary>
    public class PDFNoAlarmReportArgs
    {
        public string StorageDirectory;
        public string FileName;
        public string FilterString;
    }
}
