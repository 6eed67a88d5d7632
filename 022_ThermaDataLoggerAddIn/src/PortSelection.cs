/*
 * Lists candidate serial ports for a data logger and keeps the user's choice in the current user's
 * registry. On load, COM ports reported by WMI are collected first, then USBXpress devices that
 * match two fixed vendor/product pairs are appended, and the last saved port is reselected from
 * the settings key. SelectedPort and SaveSelectedPort raise PropertyChanged for binding, and the
 * _old fields keep the loaded values so SelectionChanged can detect edits. Static helpers read and
 * write the same two registry values, letting other code use the stored choice without the
 * control.
 */
namespace ThermaDataLoggerAddIn
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Management;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using Microsoft.Win32;

    using MSDataSource.AddInViews;

    using ThermaDataLoggerAddIn.Properties;

    public partial class PortSelection : INotifyPropertyChanged
    {
        private readonly IMSDataSourceHost _host;
        private ObservableCollection<PortInfo> _ports;

        /// <summary>
        /// Snapshot of the selection and save flag as loaded from the registry, compared against
        /// the live values by SelectionChanged.
        /// </summary>
        private PortInfo _oldSelectedPort;
        private bool _oldSaveSelectedPort;

        private PortInfo _selectedPort;
        private bool _saveSelectedPort;

        public PortSelection()
        {
            this.IsOptionsPage = false;
            this.InitializeComponent();
        }

        public PortSelection(IMSDataSourceHost host)
        {
            this._host = host;
            this.IsOptionsPage = false;
            this.InitializeComponent();
        }

        public PortSelection(IMSDataSourceHost host, bool isOptionsPage)
        {
            this._host = host;
            this.IsOptionsPage = isOptionsPage;
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Populate combobox
            this.Ports = GetComPortNames();
            // Ports is replaced by a new collection before the USB names are added, so
            // PropertyChanged fires once for the new list; USB entries get an empty description.
            foreach (var portName in GetPortNames())
            {
                this.Ports.Add(new PortInfo(portName, string.Empty));
            }

            // Select last used... if its there
            var registryKey = Registry.CurrentUser.OpenSubKey(Properties.Resources.RegistrySubKey_Settings);
            // A missing settings key leaves nothing selected and SaveSelectedPort at its default
            // of false.
            if (registryKey != null)
            {
                var savedPort = registryKey.GetValue("Default COM Port") as string;
                // Matching is by exact, case-sensitive name; a missing value leaves SelectedPort
                // null.
                foreach (var portInfo in this._ports.Where(portInfo => portInfo.Name == savedPort))
                {
                    this.SelectedPort = portInfo;
                    this._oldSelectedPort = this.SelectedPort;
                    break; // Should only be 1 anyway!
                }

                var saveSelectedPortString = registryKey.GetValue("Show COM Port Selection", "YES") as string;
                // SelectedPort must be set first, because the SaveSelectedPort setter forces false
                // when no port is selected, so a stored "NO" only sticks if the saved port was
                // found. The stored value is inverted: "NO" means the choice is saved.
                this.SaveSelectedPort = saveSelectedPortString == "NO";
                this._oldSaveSelectedPort = this.SaveSelectedPort;
                registryKey.Close();
            }
        }

        public bool IsOptionsPage { get; set; }

        public ObservableCollection<PortInfo> Ports 
        { 
            get { return this._ports; }
            set 
            { 
                this._ports = value;
                this.OnPropertyChanged("Ports");
            }
        }

        public bool SelectionChanged
        {
            get
            {
                // With no loaded port, only whether a port is now chosen counts and the save flag
                // is ignored; for example, nothing stored and COM3 picked gives true.
                if (this._oldSelectedPort == null)
                {
                    return this._selectedPort != null;
                }

                // Otherwise a cleared selection, a different port name or a toggled save flag
                // counts as a change; ports are compared by name, so an equal-named PortInfo
                // counts as unchanged.
                return (this._selectedPort == null) || (this._oldSelectedPort.Name != this._selectedPort.Name) || (this._oldSaveSelectedPort != this._saveSelectedPort);
            }
        }

        public PortInfo SelectedPort 
        { 
            get { return this._selectedPort; }
            set 
            {
                this._selectedPort = value;
                this.OnPropertyChanged("SelectedPort");
            }
        }

        public bool SaveSelectedPort 
        { 
            get { return this._saveSelectedPort; }
            set 
            {
                this._saveSelectedPort = value;
                // A save flag with no port selected is reset to false, yet PropertyChanged still
                // fires so that a bound checkbox reverts.
                if (this._selectedPort == null)
                {
                    this._saveSelectedPort = false;
                }

                this.OnPropertyChanged("SaveSelectedPort");
            }
        }

        public static ObservableCollection<PortInfo> GetComPortNames()
        {
            var result = new ObservableCollection<PortInfo>();
            try
            {
                // Walks every Plug and Play device that WMI reports and keeps those whose caption
                // contains a "(COM" marker.
                var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity");
                    
                foreach (var hit in searcher.Get())
                {
                    try
                    {
                        // Get the "Caption" object.
                        var captionObject = hit["Caption"];
                        if (captionObject != null)
                        {
                            // Try parsing the caption.
                            var caption = captionObject.ToString().ToLowerInvariant();
                            if (caption.Contains("(com"))
                            {
                                // Example: "USB Serial Port (COM3)" lowers to "usb serial port
                                // (com3)"; startIndex skips the "(", stopIndex finds ")", and the
                                // substring "com3" is upper-cased to "COM3".
                                var startIndex = caption.IndexOf("(com") + 1;
                                var stopIndex = caption.IndexOf(")", startIndex);
                                var portName = caption.Substring(startIndex, stopIndex - startIndex).ToUpperInvariant();
                                // A caption with no closing parenthesis, or a device without a
                                // Description, throws here; the inner catch logs it and skips only
                                // that device.
                                result.Add(new PortInfo(portName, hit["Description"].ToString()));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Debug.WriteLine("Exception occurred in GetComPortNames().hitsloop");
                        System.Diagnostics.Debug.WriteLine(ex);
                        System.Diagnostics.Debug.WriteLine(ex.StackTrace);
                    }
                }
            }
            catch (ManagementException ex)
            {
                // Exception from WMI.
                System.Diagnostics.Debug.WriteLine("Exception occurred in GetComPortNames().WMI");
                System.Diagnostics.Debug.WriteLine(ex.Message);
                System.Diagnostics.Debug.WriteLine(ex.StackTrace);
            }
            catch (Exception ex)
            {
                // Simply return an empty array of item on all exceptions.
                System.Diagnostics.Debug.WriteLine("Exception occurred in GetComPortNames()");
                System.Diagnostics.Debug.WriteLine(ex);
                System.Diagnostics.Debug.WriteLine(ex.StackTrace);
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
                
            // Errors only reach debug output, so after a failure the caller gets whatever ports
            // were gathered before it, possibly none.
            return result;
        }

        public static IEnumerable<string> GetPortNames()
        {
            var resultList = new List<string>();

            var numDevices = 0;
            // The count starts at 0, so no devices are scanned unless this call sets a count.
            USBXpress.GetNumberOfDevices(ref numDevices);

            for (var deviceNdx = 0; deviceNdx < numDevices; deviceNdx++)
            {
                var productString = new System.Text.StringBuilder();
                // Any nonzero return code skips the device; the PID and VID come back as hex text,
                // so "8213" parses to 0x8213.
                if ((int)USBXpress.GetProductString(deviceNdx, ref productString, USBXpress.WhatToReturn.SI_RETURN_PID) != 0)
                {
                    continue;
                }

                var pid = int.Parse(productString.ToString(), NumberStyles.HexNumber);

                if ((int)USBXpress.GetProductString(deviceNdx, ref productString, USBXpress.WhatToReturn.SI_RETURN_VID) != 0)
                {
                    continue;
                }

                var vid = int.Parse(productString.ToString(), NumberStyles.HexNumber);

                // The same builder is reused, so after this call it holds the serial number, which
                // is the text used in the names below.
                if ((int)USBXpress.GetProductString(deviceNdx, ref productString, USBXpress.WhatToReturn.SI_RETURN_SERIAL_NUMBER) != 0)
                {
                    continue;
                }

                // Test for cradle VID and PID
                if ((vid == 0x10C4) && (pid == 0x8213)) // 4292, 33299 
                {
                    var nameString = new System.Text.StringBuilder();
                    nameString.Append("Cradle ");
                    nameString.Append(productString.ToString());
                    resultList.Add(nameString.ToString());
                }

                // Test for TMB VID and PID
                if ((vid == 0x10C4) && (pid == 0x87FE)) // 4292, 34814
                {
                    var nameString = new System.Text.StringBuilder();
                    nameString.Append("ThermaData Logger TMB #");
                    // TMB names upper-case the serial; the two ID checks are separate, but both
                    // cannot match because the PIDs differ.
                    nameString.Append(productString.ToString().ToUpperInvariant());
                    resultList.Add(nameString.ToString());
                }
            }

            return resultList.ToArray();
        }

        public static bool SaveSelectedPortToRegistry(string port, bool isSaved)
        {
            // Opens the settings key for writing and creates it when absent; the port name is
            // stored as given.
            var registryKey = Registry.CurrentUser.OpenSubKey(Properties.Resources.RegistrySubKey_Settings, true) ?? Registry.CurrentUser.CreateSubKey(Properties.Resources.RegistrySubKey_Settings);
            if (registryKey != null)
            {
                registryKey.SetValue("Default COM Port", port);
                // Inverted as on load: isSaved true writes "NO" to "Show COM Port Selection".
                registryKey.SetValue("Show COM Port Selection", isSaved ? "NO" : "YES");
                registryKey.Close();
                return true;
            }

            return false;
        }

        public static bool SaveSelectedInRegistry
        {
            get
            {
                var result = false;
                using (var registryKey = Registry.CurrentUser.OpenSubKey(Properties.Resources.RegistrySubKey_Settings))
                {
                    if (registryKey != null)
                    {
                        // True only when the value is exactly "NO"; a missing key reads as false,
                        // and a missing value defaults to "YES", which is also false.
                        result = string.Compare(registryKey.GetValue("Show COM Port Selection", "YES") as string, "NO") == 0;
                    }
                }

                return result;
            }
        }

        public static string SelectedPortInRegistry
        {
            get
            {
                var result = string.Empty;
                using (var registryKey = Registry.CurrentUser.OpenSubKey(Properties.Resources.RegistrySubKey_Settings))
                {
                    if (registryKey != null)
                    {
                        // An empty string is returned only when the key is missing; an existing
                        // key without this value, or with a non-string value, gives null.
                        result = registryKey.GetValue("Default COM Port") as string;
                    }
                }

                return result;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public Color GradientColour
        {
            get
            {
                // Without a host, as with the parameterless constructor, the colour falls back to
                // black.
                return this._host != null ? TORLANOR.ThermaDataStudio.AddInViews.ContractHelper.ConvertToColor(this._host.GetOptionsGradientColour()) : Colors.Black;
            }
        }

        public class PortInfo
        {
            public PortInfo(string name, string description)
            {
                this.Name = name;
                this.Description = description;
            }

            public string Name { get; private set; }
            public string Description { get; private set; }

            public string FullName
            {
                get
                {
                    // Example: "Cradle 1234" becomes "ThermaDataLogger Cradle (1234)", and "COM3"
                    // with "USB Serial Port" becomes "COM3: USB Serial Port"; TMB entries, whose
                    // descriptions are empty, end in ": ".
                    return this.Name.Contains("Cradle") ? this.Name.Replace("Cradle ", "ThermaDataLogger Cradle (") + ")" : this.Name + ": " + this.Description;
                }
            }
        }
    }
}
