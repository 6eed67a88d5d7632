using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.Win32;

namespace TORLANOR.ThermaDataStudio.EmailAlerts
{
    /// <summary>
    /// Which alarm changes of one probe send an e-mail, and how long to wait first. Kept per serial
    /// number under Email\Filters as "EnterHigh|EnterLow|LeaveHigh|LeaveLow|Delay"; a probe with
    /// no stored value sends on all four with no delay.
    /// </summary>
    public class EmailFilterItem : INotifyPropertyChanged
    {
        private const string FiltersKey = @"Software\TORLANOR Ltd\ThermaData Studio\Email\Filters";
        private bool enterHighLimit;
        private bool enterLowLimit;
        private bool leaveHighLimit;
        private bool leaveLowLimit;
        private TimeSpan delayAlarmBy;

        public EmailFilterItem(string serialNumber, string probeTypeName, string name)
        {
            SerialNumber = serialNumber;
            ProbeTypeName = probeTypeName;
            Name = string.IsNullOrEmpty(name) ? serialNumber : name;
            UpdateFromRegistry();
        }

        public string SerialNumber { get; }

        public string ProbeTypeName { get; }

        public string Name { get; }

        /// <summary>WiFi loggers' alarms are sent by the auto-archive, which sets their delays itself.</summary>
        public bool IsManagedByAutoArchive => ProbeTypeName != null && ProbeTypeName.IndexOf("WiFi", StringComparison.OrdinalIgnoreCase) >= 0;

        public bool DisplayDelayDisabled => IsManagedByAutoArchive;

        public bool EnterHighLimit { get => enterHighLimit; set { enterHighLimit = value; OnPropertyChanged(); } }

        public bool EnterLowLimit { get => enterLowLimit; set { enterLowLimit = value; OnPropertyChanged(); } }

        public bool LeaveHighLimit { get => leaveHighLimit; set { leaveHighLimit = value; OnPropertyChanged(); } }

        public bool LeaveLowLimit { get => leaveLowLimit; set { leaveLowLimit = value; OnPropertyChanged(); } }

        public TimeSpan DelayAlarmBy { get => delayAlarmBy; set { delayAlarmBy = value; OnPropertyChanged(); OnPropertyChanged(nameof(Delay)); } }

        /// <summary>The delay as the filter page's Delay column shows and edits it.</summary>
        public TimeSpan Delay { get => DelayAlarmBy; set => DelayAlarmBy = value; }

        public void UpdateFromRegistry()
        {
            string settings;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(FiltersKey))
            {
                settings = (string)key.GetValue(SerialNumber, string.Empty);
            }
            string[] values = settings.Split('|');
            EnterHighLimit = values.Length < 4 || ParseAndDefaultToTrue(values[0]);
            EnterLowLimit = values.Length < 4 || ParseAndDefaultToTrue(values[1]);
            LeaveHighLimit = values.Length < 4 || ParseAndDefaultToTrue(values[2]);
            LeaveLowLimit = values.Length < 4 || ParseAndDefaultToTrue(values[3]);
            DelayAlarmBy = values.Length >= 5 && !string.IsNullOrEmpty(values[4]) ? System.Xml.XmlConvert.ToTimeSpan(values[4]) : TimeSpan.Zero;
        }

        public void Save()
        {
            var sb = new StringBuilder();
            sb.Append(EnterHighLimit).Append('|').Append(EnterLowLimit).Append('|').Append(LeaveHighLimit).Append('|').Append(LeaveLowLimit).Append('|').Append(System.Xml.XmlConvert.ToString(DelayAlarmBy));
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(FiltersKey))
            {
                key.SetValue(SerialNumber, sb.ToString());
            }
        }

        private static bool ParseAndDefaultToTrue(string value)
        {
            return !bool.TryParse(value, out bool result) || result;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
