/*
 * Connects to one ThermaPen Blue instrument over Bluetooth LE on Windows and mirrors its state as
 * properties that raise PropertyChanged. CreateInstrumentAsync builds the object, wires the
 * caller's handlers and runs InitializeAsync, which routes each GATT service by UUID. The device
 * information service supplies the protocol revision that later picks the settings byte layout.
 * The vendor service's characteristics are read, kept in fields and, for readings, events and
 * battery, subscribed to. Notification handlers and the Update and Set methods then keep the
 * properties current by rereading through those kept characteristics, and commands go out as short
 * byte packets, mostly on the event characteristic. HighLimit and LowLimit are both aliases of
 * TemperatureLimit.
 */
namespace TORLANOR.BluetoothLEProducts {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices.WindowsRuntime;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Windows.Devices.Bluetooth;
    using Windows.Devices.Bluetooth.GenericAttributeProfile;
    using Windows.Devices.Enumeration;

    using HighLimit = TemperatureLimit;
    using LowLimit = TemperatureLimit;

    public partial class ThermaPenBlueInstrument : INotifyPropertyChanged, IEquatable<ThermaPenBlueInstrument>, IDisposable, IComponent {
        private TimeSpan _AutoOffInterval;
        private int _BatteryLevel;
        private DisplayUnitsEnum _DisplayUnits;
        private decimal? _Emissivity;
        /// <summary>
        /// Sensor 1 reading characteristic, kept so UpdateCharacteristicsAsync can read it again
        /// without adding another ValueChanged handler.
        /// </summary>
        private GattCharacteristic _TORLANORSensor1Reading;
        /// <summary>
        /// Stays null when the vendor service has no sensor 2 reading characteristic;
        /// UpdateCharacteristicsAsync checks for null before rereading it.
        /// </summary>
        private GattCharacteristic _TORLANORSensor2Reading;
        private string _FirmareVersion;
        private string _HardwareRevision;
        /// <summary>
        /// Read for the instrument settings properties and written by SetInstrumentSettingsAsync;
        /// BuildInstrumentSettingsAsync also reads it to keep byte 6 as it is.
        /// </summary>
        private GattCharacteristic _InstrumentSettingsCharacteristic;
        private string _ManufacturerName;
        private TimeSpan _MeasurementInterval;
        private string _modelNumber;
        private string _ModuleFirmware;
        private HighLimit _Sensor1HighLimit;
        private LowLimit _Sensor1LowLimit;
        private string _Sensor1Name;
        private TemperatureReading _Sensor1Reading;
        /// <summary>
        /// Target of SetSensor1SettingsAsync writes and of rereads that refresh the sensor 1 limits
        /// and name.
        /// </summary>
        private GattCharacteristic _Sensor1SettingsCharacteristic;
        private SensorType _Sensor1Type;
        private bool _Sensor2Enabled;
        private HighLimit _Sensor2HighLimit;
        private LowLimit _Sensor2LowLimit;
        /// <summary>
        /// The trim fields are set only by ProcessAndAttachTrimSettingsAsync; the matching *TrimSet
        /// flag is false when the three date bytes for that sensor are all zero.
        /// </summary>
        private TemperatureReading _Sensor1Trim;
        private DateTime _Sensor1TrimDate;
        private TemperatureReading _Sensor2Trim;
        private DateTime _Sensor2TrimDate;

        private bool _Sensor1TrimSet;
        private bool _Sensor2TrimSet;
        private string _Sensor2Name;
        private TemperatureReading _Sensor2Reading;
        /// <summary>
        /// May stay null; SetSensor2SettingsAsync and UpdateCharacteristicsAsync skip sensor 2
        /// settings in that case.
        /// </summary>
        private GattCharacteristic _Sensor2SettingsCharacteristic;
        private SensorType _Sensor2Type;
        /// <summary>
        /// Battery Level characteristic of the standard Battery Service; only notifications update
        /// BatteryLevel.
        /// </summary>
        private GattCharacteristic bluetoothBatteryCharacteristic;

        /// <summary>
        /// Trim characteristic; one 20-byte write carries both sensors' trims, so each trim setter
        /// sends the other sensor's current trim again.
        /// </summary>
        private GattCharacteristic _TrimSettingsCharacteristic;
        private BluetoothLEDevice device;
        /// <summary>
        /// Slots 0 to 4 hold, in order, the Generic Access, Generic Attribute, Device Information,
        /// vendor and Battery services, filled by InitializeAsync as each UUID is seen.
        /// </summary>
        private GattDeviceService[] serviceArray = new GattDeviceService[5];
        /// <summary>
        /// Set only by UnlockDeviceAsync; it keeps its default of false when the instrument never
        /// reports 0x0A 0x0A, so such an instrument counts as unlocked.
        /// </summary>
        private bool _isLocked;
        /// <summary>
        /// Makes InstrumentLocked fire at most once per instance, whether the lock is found during
        /// creation or in a later notification.
        /// </summary>
        private bool _lockedEventSent;
        /// <summary>
        /// Key given to CreateInstrumentAsync; UnlockDeviceAsync uses it only when it has exactly 8
        /// characters, parsed as hex by StringToByteArray.
        /// </summary>
        private string _deviceKey;
        /// <summary>
        /// Vendor event characteristic: it carries incoming event codes and outgoing command
        /// packets, and is read to check the lock state.
        /// </summary>
        private GattCharacteristic eventCharacteristic;

        /// <summary>
        /// Private, so instances come only from CreateInstrumentAsync, which also connects and
        /// reads the device.
        /// </summary>
        private ThermaPenBlueInstrument(Tuple<ulong, string> instrument) {
            MACAddress = instrument.Item1;
            DeviceName = instrument.Item2;
        }

        /// <summary>
        /// Raised when an event notification starts with byte 1.
        /// </summary>
        public event EventHandler ButtonPressed;

        /// <summary>
        /// Raised by Close, by event code 2 and when the Bluetooth connection status becomes
        /// Disconnected.
        /// </summary>
        public event EventHandler InstrumentShuttingDown;

        public event EventHandler InstrumentLocked;

        /// <summary>
        /// Raises InstrumentShuttingDown and nothing else; it does not touch the Bluetooth
        /// connection or the subscriptions.
        /// </summary>
        public void Close() {
            if(InstrumentShuttingDown != null) {
                InstrumentShuttingDown(this, new EventArgs());
            }
        }

        public string DeviceName { get; }

        /// <summary>
        /// Built from the first 8 characters of DeviceName; Substring throws
        /// ArgumentOutOfRangeException when the name is shorter than that.
        /// </summary>
        public SerialNumber SerialNumber { get { return new SerialNumber(DeviceName.Substring(0,8)); } }

        public ulong MACAddress { get; }

        public string ModelNumber {
            get {
                return _modelNumber;
            }
            // Every private setter in this class returns early on an equal value, so
            // PropertyChanged fires only on a real change, with CallerMemberName giving the
            // property name.
            private set {
                if(value == _modelNumber) {
                    return;
                }

                _modelNumber = value;
                OnPropertyChanged();
            }
        }

        public string FirmareVersion {
            get {
                return _FirmareVersion;
            }
            private set {
                if(value == _FirmareVersion) {
                    return;
                }

                _FirmareVersion = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Backed by _HardwareRevision and filled from characteristic 0x2A27; the value decides
        /// which settings layout is parsed and built.
        /// </summary>
        public string ProtocolRevision {
            get {
                return _HardwareRevision;
            }
            private set {
                if(value == _HardwareRevision) {
                    return;
                }

                _HardwareRevision = value;
                OnPropertyChanged();
            }
        }

        public string BluetoothModuleFirmwareVersion {
            get {
                return _ModuleFirmware;
            }
            private set {
                if(value == _ModuleFirmware) {
                    return;
                }

                _ModuleFirmware = value;
                OnPropertyChanged();
            }
        }

        public string ManufacturerName {
            get {
                return _ManufacturerName;
            }
            private set {
                if(value == _ManufacturerName) {
                    return;
                }

                _ManufacturerName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Comes from the first byte of each Battery Level notification; it stays 0 until the first
        /// notification arrives, since no initial read is made.
        /// </summary>
        public int BatteryLevel {
            get {
                return _BatteryLevel;
            }
            private set {
                if(value == _BatteryLevel) {
                    return;
                }

                _BatteryLevel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The raw settings byte 7 under protocol 1.1, without scaling, and null under protocol
        /// 1.0.
        /// </summary>
        public decimal? Emissivity {
            get {
                return _Emissivity;
            }
            private set {
                if(value == _Emissivity) {
                    return;
                }

                _Emissivity = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set to TemperatureReading.Error when the four reading bytes are all 0xFF; otherwise the
        /// float in those bytes is converted to decimal.
        /// </summary>
        public TemperatureReading Sensor1Reading {
            get {
                return _Sensor1Reading;
            }
            private set {
                if(value == _Sensor1Reading) {
                    return;
                }

                _Sensor1Reading = value;
                OnPropertyChanged();
            }
        }

        public TemperatureReading Sensor2Reading {
            get {
                return _Sensor2Reading;
            }
            private set {
                if(value == _Sensor2Reading) {
                    return;
                }

                _Sensor2Reading = value;
                OnPropertyChanged();
            }
        }

        public HighLimit Sensor1HighLimit {
            get {
                return _Sensor1HighLimit;
            }
            private set {
                if(value == _Sensor1HighLimit) {
                    return;
                }

                _Sensor1HighLimit = value;
                OnPropertyChanged();
            }
        }

        public HighLimit Sensor2HighLimit {
            get {
                return _Sensor2HighLimit;
            }
            private set {
                if(value == _Sensor2HighLimit) {
                    return;
                }

                _Sensor2HighLimit = value;
                OnPropertyChanged();
            }
        }

        public LowLimit Sensor1LowLimit {
            get {
                return _Sensor1LowLimit;
            }
            private set {
                if(value == _Sensor1LowLimit) {
                    return;
                }

                _Sensor1LowLimit = value;
                OnPropertyChanged();
            }
        }

        public LowLimit Sensor2LowLimit {
            get {
                return _Sensor2LowLimit;
            }
            private set {
                if(value == _Sensor2LowLimit) {
                    return;
                }

                _Sensor2LowLimit = value;
                OnPropertyChanged();
            }
        }

        public string Sensor1Name {
            get {
                // Strips NUL and 'ÿ' characters from both ends of the 12-byte name field read from
                // the settings characteristic.
                return _Sensor1Name.Trim('\0', 'ÿ');
            }
            private set {
                if(value == _Sensor1Name) {
                    return;
                }

                _Sensor1Name = value;
                OnPropertyChanged();
            }
        }

        public string Sensor2Name {
            get {
                // Returns null while no sensor 2 settings have been read.
                return _Sensor2Name?.Trim('\0', 'ÿ');
            }
            private set {
                if(value == _Sensor2Name) {
                    return;
                }

                _Sensor2Name = value;
                OnPropertyChanged();
            }
        }

        public DisplayUnitsEnum DisplayUnits {
            get {
                return _DisplayUnits;
            }
            private set {
                if(value == _DisplayUnits) {
                    return;
                }

                _DisplayUnits = value;
                OnPropertyChanged();
            }
        }

        public SensorType Sensor1Type {
            get {
                return _Sensor1Type;
            }
            private set {
                if(value == _Sensor1Type) {
                    return;
                }

                _Sensor1Type = value;
                OnPropertyChanged();
            }
        }

        public SensorType Sensor2Type {
            get {
                return _Sensor2Type;
            }
            private set {
                if(value == _Sensor2Type) {
                    return;
                }

                _Sensor2Type = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Read from settings bytes 1 and 2 as a count of seconds.
        /// </summary>
        public TimeSpan MeasurementInterval {
            get {
                return _MeasurementInterval;
            }
            private set {
                if(value == _MeasurementInterval) {
                    return;
                }

                _MeasurementInterval = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Read from settings bytes 3 and 4 as a count of minutes.
        /// </summary>
        public TimeSpan AutoOffInterval {
            get {
                return _AutoOffInterval;
            }
            private set {
                if(value == _AutoOffInterval) {
                    return;
                }

                _AutoOffInterval = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True only when settings byte 5 equals 1; any other value reads as disabled.
        /// </summary>
        public bool Sensor2Enabled {
            get {
                return _Sensor2Enabled;
            }
            private set {
                if(value == _Sensor2Enabled) {
                    return;
                }

                _Sensor2Enabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The trim properties have no setter, so new trim values raise no PropertyChanged.
        /// </summary>
        public TemperatureReading Sensor1Trim {
            get {
                return _Sensor1Trim;
            }
        }

        public TemperatureReading Sensor2Trim {
            get {
                return _Sensor2Trim;
            }
        }

        public DateTime Sensor1TrimDate {
            get {
                return _Sensor1TrimDate;
            }
        }

        public DateTime Sensor2TrimDate {
            get {
                return _Sensor2TrimDate;
            }
        }

        public bool Sensor1TrimSet { get { return _Sensor1TrimSet; } }

        public bool Sensor2TrimSet { get { return _Sensor2TrimSet; } }

        /// <summary>
        /// Explicit implementation, hidden from property grids by Browsable(false).
        /// </summary>
        [Browsable(false)]
        ISite IComponent.Site { get; set; }

        public event EventHandler Disposed;

        public void Dispose() {
            DisposeAsync(true);
        }

        public override string ToString() {
            return (DeviceName);
        }

        /// <summary>
        /// Reads the current value once, then with doAttach subscribes to later changes.
        /// UpdateCharacteristicsAsync passes false so a reread never adds a second handler.
        /// </summary>
        private async Task ProcessAndAttachSensor1ReadingAsync(GattCharacteristic chr, bool doAttach = true) {
            byte[] data = await ReadGattArrayAsync(chr);
            // A failed read gives null and leaves Sensor1Reading unchanged, but the characteristic
            // is still kept and subscribed.
            if(data != null) {
                if(IsOffPattern(data, 0)) {
                    Sensor1Reading = TemperatureReading.Error;
                }
                else {
                    Sensor1Reading = new TemperatureReading((decimal)BitConverter.ToSingle(data, 0));
                }
            }

            _TORLANORSensor1Reading = chr;

            if(doAttach) {
                chr.ValueChanged += Sensor1ReadingChanged;
                // Writing Notify to the client configuration descriptor is what makes the device
                // push ValueChanged events.
                await chr.WriteClientCharacteristicConfigurationDescriptorAsync(
                    GattClientCharacteristicConfigurationDescriptorValue.Notify);
            }
        }

        private void Sensor1ReadingChanged(GattCharacteristic sender, GattValueChangedEventArgs args) {
            byte[] value = args.CharacteristicValue.ToArray();
            // Payloads shorter than the four float bytes are ignored and the last reading stays.
            if(value.Length < 4) {
                return;
            }
            if(IsOffPattern(value, 0)) {
                Sensor1Reading = TemperatureReading.Error;
                return;
            }
            Sensor1Reading = new TemperatureReading((decimal)BitConverter.ToSingle(value, 0));
        }

        /// <summary>
        /// Same flow as ProcessAndAttachSensor1ReadingAsync, for the sensor 2 characteristic and
        /// property.
        /// </summary>
        private async Task ProcessAndAttachSensor2ReadingAsync(GattCharacteristic chr, bool doAttach = true) {
            byte[] data = await ReadGattArrayAsync(chr);
            if(data != null) {
                if(IsOffPattern(data, 0)) {
                    Sensor2Reading = TemperatureReading.Error;
                }
                else {
                    Sensor2Reading = new TemperatureReading((decimal)BitConverter.ToSingle(data, 0));
                }
            }

            _TORLANORSensor2Reading = chr;

            if(doAttach) {
                chr.ValueChanged += Sensor2ReadingChanged;
                await chr.WriteClientCharacteristicConfigurationDescriptorAsync(
                    GattClientCharacteristicConfigurationDescriptorValue.Notify);
            }
        }

        private void Sensor2ReadingChanged(GattCharacteristic sender, GattValueChangedEventArgs args) {
            byte[] value = args.CharacteristicValue.ToArray();
            if(value.Length < 4) {
                return;
            }
            if(IsOffPattern(value, 0)) {
                Sensor2Reading = TemperatureReading.Error;
                return;
            }
            Sensor2Reading = new TemperatureReading((decimal)BitConverter.ToSingle(value, 0));
        }

        /// <summary>
        /// Reads every characteristic of the standard Device Information service uncached and
        /// copies the known string values into properties.
        /// </summary>
        private async Task ProcessDeviceInformationServiceAsync(GattDeviceService service) {
            GattCharacteristicsResult result = await service.GetCharacteristicsAsync(BluetoothCacheMode.Uncached);
            foreach(GattCharacteristic chr in result.Characteristics) {
                // The UUIDs are standard 16-bit Bluetooth SIG characteristics in base-UUID form:
                // 0x2A27 Hardware Revision String, 0x2A26 Firmware Revision String, 0x2A28
                // Software Revision String, 0x2A29 Manufacturer Name String and 0x2A24 Model
                // Number String.
                switch(chr.Uuid.ToString()) {
                    case "00002a27-0000-1000-8000-00805f9b34fb": {
                            ProtocolRevision = await this.ReadGattStringAsync(chr);
                            // A failed read yields an empty string, which is also rejected.
                            // InitializeAsync does not catch this exception, so it reaches the
                            // caller of CreateInstrumentAsync.
                            if(!IsSupportedProtocols(ProtocolRevision)) {
                                throw new BluetoothLEProtocolNotSupportedException();
                            }

                            break;
                        }

                    case "00002a26-0000-1000-8000-00805f9b34fb": {
                            FirmareVersion = await this.ReadGattStringAsync(chr);
                            break;
                        }

                    case "00002a28-0000-1000-8000-00805f9b34fb": {
                            BluetoothModuleFirmwareVersion = await this.ReadGattStringAsync(chr);
                            break;
                        }

                    case "00002a29-0000-1000-8000-00805f9b34fb": {
                            ManufacturerName = await this.ReadGattStringAsync(chr);
                            break;
                        }

                    case "00002a24-0000-1000-8000-00805f9b34fb": {
                            ModelNumber = await this.ReadGattStringAsync(chr);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Exact ordinal match, so "1.0" and "1.1" pass while "1.10", " 1.1" or "1.1\0" fail.
        /// </summary>
        private bool IsSupportedProtocols(string protocolRevision) {
            if(string.CompareOrdinal(protocolRevision, "1.0") == 0) {
                return (true);
            }

            if(string.CompareOrdinal(protocolRevision, "1.1") == 0) {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Uncached read that returns the raw bytes, or null on a non-success status or any
        /// exception, so callers test for null instead of catching.
        /// </summary>
        private async Task<byte[]> ReadGattArrayAsync(GattCharacteristic chr) {
            try {
                GattReadResult readResult = await chr.ReadValueAsync(BluetoothCacheMode.Uncached);
                if(readResult.Status == GattCommunicationStatus.Success) {
                    byte[] data = readResult.Value.ToArray();
                    return (data);
                }

                return (null);
            }
            catch {
                return (null);
            }
        }

        /// <summary>
        /// Decodes the whole buffer as UTF-8 and returns an empty string on a failed read or
        /// exception; trailing NUL bytes, if sent, stay in the result.
        /// </summary>
        private async Task<string> ReadGattStringAsync(GattCharacteristic chr) {
            try {
                GattReadResult readResult = await chr.ReadValueAsync(BluetoothCacheMode.Uncached);
                if(readResult.Status == GattCommunicationStatus.Success) {
                    var reader = Windows.Storage.Streams.DataReader.FromBuffer(readResult.Value);
                    byte[] deviceSerialNum = new byte[reader.UnconsumedBufferLength];
                    reader.ReadBytes(deviceSerialNum);
                    string data = System.Text.Encoding.UTF8.GetString(deviceSerialNum);
                    return (data);
                }

                return (string.Empty);
            }
            catch {
                return (string.Empty);
            }
        }

        /// <summary>
        /// Decodes the instrument settings packet: byte 0 units (1 means Fahrenheit, anything else
        /// Celsius), bytes 1-2 measurement seconds, bytes 3-4 auto-off minutes, byte 5 sensor 2
        /// enable, byte 6 two sensor-type nibbles, and byte 7 emissivity under 1.1.
        /// </summary>
        private ProcessInstrumentSettingsCharacteristicReturnValue
            ProcessInstrumentSettingsCharacteristic(byte[] value) {
            ProcessInstrumentSettingsCharacteristicReturnValue rv =
                new ProcessInstrumentSettingsCharacteristicReturnValue();

            // Contains, not exact match; the two branches do not overlap, since "1.1" does not
            // contain "1.0". Other revisions leave every field at its default.
            if(this.ProtocolRevision.Contains("1.1")) {
                rv.DisplayUnits = value[0] == 1 ? DisplayUnitsEnum.DegreesF : DisplayUnitsEnum.DegreesC;
                // BitConverter uses the machine's byte order; on a little-endian machine bytes
                // 0x3C 0x00 give 60, so a one-minute interval.
                rv.MeasurementInterval = TimeSpan.FromSeconds(BitConverter.ToUInt16(value, 1));
                rv.AutoOffInterval = TimeSpan.FromMinutes(BitConverter.ToUInt16(value, 3));
                rv.Sensor2Enabled = value[5] == 1;
                // Low nibble is sensor 1 and high nibble sensor 2: byte 0x21 gives Sensor1Type 1
                // (DetachableTypeK) and Sensor2Type 2 (FixedTypeK).
                rv.Sensor1Type = (SensorType)(value[6] & 0x0F);
                rv.Sensor2Type = (SensorType)((value[6] & 0xf0) >> 4);
                rv.Emissivity = value[7];
            }

            // Protocol 1.0 packets have no emissivity byte, so only bytes 0 to 6 are read.
            if(this.ProtocolRevision.Contains("1.0")) {
                rv.DisplayUnits = value[0] == 1 ? DisplayUnitsEnum.DegreesF : DisplayUnitsEnum.DegreesC;
                rv.MeasurementInterval = TimeSpan.FromSeconds(BitConverter.ToUInt16(value, 1));
                rv.AutoOffInterval = TimeSpan.FromMinutes(BitConverter.ToUInt16(value, 3));
                rv.Sensor2Enabled = value[5] == 1;
                rv.Sensor1Type = (SensorType)(value[6] & 0x0F);
                rv.Sensor2Type = (SensorType)((value[6] & 0xf0) >> 4);
                rv.Emissivity = null;
            }

            return (rv);
        }

        /// <summary>
        /// Keeps the characteristic and reads sensor 2 limits and name; no notification
        /// subscription is made, so these values change only on explicit rereads.
        /// </summary>
        private async Task ProcessAndAttachSensor2SettingsAsync(GattCharacteristic chr, bool doAttach = true) {
            _Sensor2SettingsCharacteristic = chr;

            byte[] value = await ReadGattArrayAsync(chr);
            if(value != null) {
                ProcessSettingsCharacteristicsReturnValue settings = ProcessSettingsCharacteristics(value);
                Sensor2HighLimit = settings.HighLimit;
                Sensor2LowLimit = settings.LowLimit;
                Sensor2Name = settings.Name;
            }
        }

        /// <summary>
        /// Decodes a sensor settings packet: high-limit float at offset, low-limit float at
        /// offset+4, then a 12-byte UTF-8 name at offset+8 when the packet has at least 20 bytes.
        /// </summary>
        private ProcessSettingsCharacteristicsReturnValue ProcessSettingsCharacteristics(byte[] source,
            int offset = 0) {
            ProcessSettingsCharacteristicsReturnValue rv = new ProcessSettingsCharacteristicsReturnValue();

            rv.HighLimit = TemperatureLimit.Disabled;
            rv.LowLimit = TemperatureLimit.Disabled;

            // Four 0xFF bytes mark a disabled limit; BuildSensorSettings writes the same pattern
            // for a disabled limit.
            if(IsOffPattern(source, offset)) {
                rv.HighLimit = TemperatureLimit.Disabled;
            }
            else {
                float value = BitConverter.ToSingle(source, offset);
                // Any other NaN bit pattern also leaves the limit Disabled, since NaN cannot be
                // converted to decimal.
                if(float.IsNaN(value) == false) {
                    rv.HighLimit = new TemperatureLimit((decimal)value);
                }
            }

            if(IsOffPattern(source, offset + 4)) {
                rv.LowLimit = TemperatureLimit.Disabled;
            }
            else {
                float value = BitConverter.ToSingle(source, offset + 4);
                if(float.IsNaN(value) == false) {
                    rv.LowLimit = new TemperatureLimit((decimal)value);
                }
            }

            // Shorter packets leave Name null, and the matching Name setter then stores null.
            if(source.Length >= 20) {
                rv.Name = Encoding.UTF8.GetString(source, offset + 8, 12);
            }

            return (rv);
        }

        /// <summary>
        /// True only when all four bytes from p1 are 0xFF, the marker for no value in readings and
        /// limits; as a float this pattern is a NaN.
        /// </summary>
        private bool IsOffPattern(byte[] source, int p1) {
            if(source[p1] != 0xff) {
                return (false);
            }

            if(source[p1 + 1] != 0xff) {
                return (false);
            }

            if(source[p1 + 2] != 0xff) {
                return (false);
            }

            if(source[p1 + 3] != 0xff) {
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Sensor 1 counterpart of ProcessAndAttachSensor2SettingsAsync.
        /// </summary>
        private async Task ProcessAndAttachSensor1SettingsAsync(GattCharacteristic chr, bool doAttach = true) {
            _Sensor1SettingsCharacteristic = chr;

            byte[] value = await ReadGattArrayAsync(chr);
            if(value != null) {
                ProcessSettingsCharacteristicsReturnValue settings = ProcessSettingsCharacteristics(value);
                Sensor1HighLimit = settings.HighLimit;
                Sensor1LowLimit = settings.LowLimit;
                Sensor1Name = settings.Name;
            }
        }

        /// <summary>
        /// Sends 0x50 0x00 followed by the four reordered key bytes to the event characteristic,
        /// and treats a reply of 0x0F 0x0F as unlocked. A null key, a key that is not exactly 8
        /// characters, or any other reply leaves the instrument locked. UnlockDevice is the async
        /// void form for event handlers; UnlockDeviceAsync can be awaited, and _isLocked is set
        /// only after the awaited write, refresh and read finish.
        /// </summary>
        private async void UnlockDevice() {
            await UnlockDeviceAsync();
        }

        private async Task UnlockDeviceAsync() {
            byte[] deviceKeyBytewise;
            if(this._deviceKey != null && this._deviceKey.Length == 8) {
                // Example on a little-endian machine: key "12345678" becomes 0x34 0x12 0x78 0x56,
                // so the packet sent is 0x50 0x00 0x34 0x12 0x78 0x56.
                byte[] deviceKey = StringToByteArray(_deviceKey);
                deviceKeyBytewise = new byte[6];
                Array.Copy(deviceKey, 0, deviceKeyBytewise, 2, 4);
                deviceKeyBytewise[0] = 0x50;
                deviceKeyBytewise[1] = 0x00;
                await eventCharacteristic.WriteValueAsync(deviceKeyBytewise.AsBuffer());
                // All characteristics are reread before the reply is checked, so the properties
                // reflect the instrument after the key is sent.
                await this.UpdateCharacteristicsAsync();
                // Blocks the calling thread for half a second before the reply is read from the
                // event characteristic.
                Thread.Sleep(500);
                byte[] unlockValue = await ReadGattArrayAsync(eventCharacteristic);
                if(unlockValue != null
                    && unlockValue.Length == 2
                    && unlockValue[0] == 0x0F
                    && unlockValue[1] == 0x0F) {
                    _isLocked = false;
                    return;
                }
            }

            // Reached for a missing or malformed key and for any reply other than 0x0F 0x0F,
            // including a failed read.
            _isLocked = true;
            if(!_lockedEventSent) {
                InstrumentLocked?.Invoke(this, new EventArgs());
                _lockedEventSent = true;
            }
        }

        /// <summary>
        /// Parses up to eight hex digits into an int, splits it into low and high 16-bit words, and
        /// returns the high word's bytes then the low word's, each low byte first. Digits such as
        /// "FFFFFFFF" parse to a negative int with the same bits, so the bytes are unchanged.
        /// </summary>
        public static byte[] StringToByteArray(string hex) {
            var value = int.Parse(hex, System.Globalization.NumberStyles.HexNumber);
            byte[] bytes = BitConverter.GetBytes(value);
            short word0 = BitConverter.ToInt16(bytes, 0);
            short word1 = BitConverter.ToInt16(bytes, 2);

            return new byte[]
                {
                    (byte)(word1 & 0xFF),
                    (byte)(word1 >> 8),
                    (byte)(word0 & 0xFF),
                    (byte)(word0 >> 8)
                };
        }

        /// <summary>
        /// Keeps the event characteristic and attaches the handler first, then reads it once; a
        /// value of 0x0A 0x0A means a key is needed, so unlocking runs before notifications are
        /// turned on.
        /// </summary>
        private async Task RegisterForEventNotificationsAsync(GattCharacteristic chr) {
            eventCharacteristic = chr;

            chr.ValueChanged += EventNotifications;

            byte[] unLockValue = await ReadGattArrayAsync(chr);
            if(unLockValue != null
                && unLockValue.Length == 2
                && unLockValue[0] == 0x0A
                && unLockValue[1] == 0x0A) {
                await UnlockDeviceAsync();
            }

            // Notifications are enabled last, after any unlock attempt has written to and read
            // from this characteristic.
            await chr.WriteClientCharacteristicConfigurationDescriptorAsync(
                GattClientCharacteristicConfigurationDescriptorValue.Notify);
        }

        /// <summary>
        /// Dispatches on the first byte: 1 button press, 2 shutdown, 3 to 5 a full reread, and 0x0A
        /// followed by 0x0A a new unlock attempt.
        /// </summary>
        private async void EventNotifications(GattCharacteristic sender, GattValueChangedEventArgs args) {
            byte[] value;
            value = args.CharacteristicValue.ToArray();
            if(value[0] == (byte)1) {
                this.ButtonPressed?.Invoke(this, new EventArgs());
            }

            if(value[0] == (byte)2) {
                this.InstrumentShuttingDown?.Invoke(this, new EventArgs());
            }

            // Codes 3, 4 and 5 all trigger the same complete reread of readings, settings and
            // trims.
            if(value[0] == (byte)3) {
                await this.UpdateCharacteristicsAsync();
            }

            if(value[0] == (byte)4) {
                await this.UpdateCharacteristicsAsync();
            }

            if(value[0] == (byte)5) {
                await this.UpdateCharacteristicsAsync();
            }

            // value[1] is read only when value[0] is 0x0A, because && stops early.
            if(value[0] == (byte)0x0A
                && value[1] == (byte)0x0A) {
                // Runs through the async void wrapper, so this handler does not wait for the
                // unlock to finish.
                UnlockDevice();
            }
        }

        /// <summary>
        /// Connects by public Bluetooth address and processes each GATT service it finds. When no
        /// device is returned nothing else runs, ProtocolRevision stays null and
        /// CreateInstrumentAsync returns null.
        /// </summary>
        private async Task InitializeAsync() {
            BluetoothLEDevice rv =
                await BluetoothLEDevice.FromBluetoothAddressAsync(MACAddress, BluetoothAddressType.Public);

            device = rv;
            if(device != null) {
                device.ConnectionStatusChanged += this.DeviceOnConnectionStatusChanged;

                // Identity properties are fixed at construction, so they are announced here once
                // the device object exists.
                OnPropertyChanged(nameof(SerialNumber));
                OnPropertyChanged(nameof(MACAddress));
                OnPropertyChanged(nameof(DeviceName));

                GattDeviceServicesResult services = await device.GetGattServicesAsync(BluetoothCacheMode.Uncached);

                // Standard service UUIDs in base-UUID form: 0x1800 Generic Access, 0x1801 Generic
                // Attribute, 0x180A Device Information and 0x180F Battery; the remaining case is
                // the vendor service.
                foreach(GattDeviceService service in services.Services) {
                    switch(service.Uuid.ToString()) {
                        case "00001800-0000-1000-8000-00805f9b34fb": {
                                serviceArray[0] = service;
                                break;
                            }

                        case "00001801-0000-1000-8000-00805f9b34fb": {
                                serviceArray[1] = service;
                                break;
                            }

                        case "0000180a-0000-1000-8000-00805f9b34fb": {
                                serviceArray[2] = service;
                                // Settings parsing uses ProtocolRevision, which is read here from
                                // the device information service.
                                await ProcessDeviceInformationServiceAsync(service);
                                break;
                            }

                        case "45544942-4c55-4554-4845-524db87ad700": {
                                serviceArray[3] = service;
                                await ProcessTORLANORServiceAsync(service);
                                break;
                            }

                        case "0000180f-0000-1000-8000-00805f9b34fb": {
                                serviceArray[4] = service;
                                await ProcessBatteryServiceAsync(service);
                                break;
                            }
                    }
                }

                // Writes every device property key to the trace output.
                foreach(var p in device.DeviceInformation.Properties) {
                    Trace.WriteLine(p.Key);
                }

                // RSSI is taken from this device property only when the key exists with a non-null
                // value; otherwise RSSI stays null.
                string keyName = "System.Devices.Aep.SignalStrength";
                if(device.DeviceInformation.Properties.ContainsKey(keyName)
                    && device.DeviceInformation.Properties[keyName] != null) {
                    RSSI = (int)device.DeviceInformation.Properties[keyName];
                }
            }
        }

        /// <summary>
        /// Subscribes to Battery Level (0x2A19) notifications only; no initial read is made.
        /// </summary>
        private async Task ProcessBatteryServiceAsync(GattDeviceService service) {
            GattCharacteristicsResult characteristics = await service.GetCharacteristicsAsync(BluetoothCacheMode.Uncached);
            foreach(GattCharacteristic chr in characteristics.Characteristics) {
                if(chr.Uuid == new Guid("00002a19-0000-1000-8000-00805f9b34fb")) {
                    this.bluetoothBatteryCharacteristic = chr;
                    this.bluetoothBatteryCharacteristic.ValueChanged += this.bluetoothBatteryCharacteristic_ValueChanged;
                    await
                        chr.WriteClientCharacteristicConfigurationDescriptorAsync(
                            GattClientCharacteristicConfigurationDescriptorValue.Notify);
                }
            }
        }

        private void bluetoothBatteryCharacteristic_ValueChanged(GattCharacteristic sender,
            GattValueChangedEventArgs args) {
            byte[] value = args.CharacteristicValue.ToArray();
            // Battery Level carries a single byte, taken as a percentage.
            BatteryLevel = value[0];
        }

        /// <summary>
        /// A disconnection is reported through the same InstrumentShuttingDown event as a shutdown
        /// message from the instrument.
        /// </summary>
        private void DeviceOnConnectionStatusChanged(BluetoothLEDevice sender, object args) {
            if(sender.ConnectionStatus == BluetoothConnectionStatus.Disconnected) {
                this.InstrumentShuttingDown?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Routes each vendor characteristic by UUID to its reader. Any exception is swallowed, so
        /// characteristics after the failing one stay unprocessed and their fields stay null.
        /// </summary>
        private async Task ProcessTORLANORServiceAsync(GattDeviceService service) {
            try {
                GattCharacteristicsResult characteristics = await service.GetCharacteristicsAsync(BluetoothCacheMode.Uncached);
                foreach(GattCharacteristic chr in characteristics.Characteristics) {
                    switch(chr.Uuid.ToString()) {
                        case "45544942-4c55-4554-4845-524db87ad701": {
                                await ProcessAndAttachSensor1ReadingAsync(chr);
                                break;
                            }

                        case "45544942-4c55-4554-4845-524db87ad705": {
                                await RegisterForEventNotificationsAsync(chr);
                                break;
                            }

                        case "45544942-4c55-4554-4845-524db87ad707": {
                                await ProcessAndAttachSensor1SettingsAsync(chr);
                                break;
                            }

                        case "45544942-4c55-4554-4845-524db87ad709": {
                                await ProcessAndAttachInstrumentSettingsAsync(chr);
                                break;
                            }

                        case "45544942-4c55-4554-4845-524db87ad703": {
                                await ProcessAndAttachSensor2ReadingAsync(chr);
                                break;
                            }

                        case "45544942-4c55-4554-4845-524db87ad708": {
                                await ProcessAndAttachSensor2SettingsAsync(chr);
                                break;
                            }

                        case "45544942-4c55-4554-4845-524db87ad70a": {
                                await ProcessAndAttachTrimSettingsAsync(chr);
                                break;
                            }
                    }
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Trim packet: sensor 1 float at bytes 0-3 with day, month and year-2000 at 4-6; sensor 2
        /// float at 7-10 with the same date fields at 11-13.
        /// </summary>
        private async Task ProcessAndAttachTrimSettingsAsync(GattCharacteristic chr) {
            _TrimSettingsCharacteristic = chr;

            byte[] value = await ReadGattArrayAsync(chr);
            if(value != null) {
                // All-zero date bytes mean no trim; BuildSensorTrim leaves them zero when a trim
                // is null.
                if(value[4] == 0 && value[5] == 0 && value[6] == 0) {
                    _Sensor1TrimSet = false;
                }
                else {
                    _Sensor1Trim = new TemperatureReading((decimal)BitConverter.ToSingle(value, 0));
                    // The year byte is an offset from 2000, and the bytes run day, month, year.
                    _Sensor1TrimDate = new DateTime(2000 + value[6], value[5], value[4]);
                    _Sensor1TrimSet = true;
                }

                // Sensor 2 bytes are examined only when the packet is longer than seven bytes.
                if(value.Length > 7) {
                    if(value[11] == 0 && value[12] == 0 && value[13] == 0) {
                        _Sensor2TrimSet = false;
                    }
                    else {
                        _Sensor2Trim = new TemperatureReading((decimal)BitConverter.ToSingle(value, 7));
                        _Sensor2TrimDate = new DateTime(2000 + value[13], value[12], value[11]);
                        _Sensor2TrimSet = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reads and decodes the instrument settings and copies each field into its property. No
        /// notification subscription is made, so the doAttach argument changes nothing here.
        /// </summary>
        private async Task ProcessAndAttachInstrumentSettingsAsync(GattCharacteristic chr,
            bool doAttach = true) {
            _InstrumentSettingsCharacteristic = chr;

            byte[] value = await ReadGattArrayAsync(chr);
            if(value != null) {
                ProcessInstrumentSettingsCharacteristicReturnValue results =
                    ProcessInstrumentSettingsCharacteristic(value);

                DisplayUnits = results.DisplayUnits;
                MeasurementInterval = results.MeasurementInterval;
                AutoOffInterval = results.AutoOffInterval;
                Sensor2Enabled = results.Sensor2Enabled;
                Sensor1Type = results.Sensor1Type;
                Sensor2Type = results.Sensor2Type;
                Emissivity = results.Emissivity;
            }
        }

        /// <summary>
        ///     Call this method to asynchronously instantiate a ThermaPen Instrument. Using the static method bypasses the
        ///     issue of calling an async method in a constructor and can then use async/await during the instantiation process.
        /// </summary>
        /// <param name="macAddress"></param>
        /// <param name="name"></param>
        /// <param name="instrumentOnPropertyChanged"></param>
        /// <param name="instrumentOnButtonPressed"></param>
        /// <param name="instrumentInstrumentShuttingDown"></param>
        /// <param name="deviceKey"></param>
        /// <param name="instrumentInstrumentLocked"></param>
        /// <returns></returns>
        public static async Task<ThermaPenBlueInstrument> CreateInstrumentAsync(ulong macAddress, string name,
            PropertyChangedEventHandler instrumentOnPropertyChanged = null,
            EventHandler instrumentOnButtonPressed = null,
            EventHandler instrumentInstrumentShuttingDown = null,
            string deviceKey = null,
            EventHandler instrumentInstrumentLocked = null) {
            try {
                // Handlers are attached before InitializeAsync so they see the PropertyChanged,
                // InstrumentLocked and other events raised during setup.
                ThermaPenBlueInstrument rv = new ThermaPenBlueInstrument(new Tuple<ulong, string>(macAddress, name));

                if(instrumentOnPropertyChanged != null) {
                    rv.PropertyChanged += instrumentOnPropertyChanged;
                }

                if(instrumentOnButtonPressed != null) {
                    rv.ButtonPressed += instrumentOnButtonPressed;
                }

                if(instrumentInstrumentShuttingDown != null) {
                    rv.InstrumentShuttingDown += instrumentInstrumentShuttingDown;
                }

                if(instrumentInstrumentLocked != null) {
                    rv.InstrumentLocked += instrumentInstrumentLocked;
                }

                // The key must be stored before InitializeAsync, because registering the event
                // characteristic may attempt an unlock at once.
                rv._deviceKey = deviceKey;

                await rv.InitializeAsync();
                // An empty or null revision means the device or its device information service was
                // not reached; the caller gets null, not an instance.
                if(string.IsNullOrEmpty(rv.ProtocolRevision)) {
                    return null;
                }

                // A locked instrument still gets its settings reread after a one-second blocking
                // pause, but the caller receives null.
                if(rv._isLocked) {
                    if(!rv._lockedEventSent) {
                        rv.InstrumentLocked?.Invoke(rv, new EventArgs());
                        rv._lockedEventSent = true;
                    }
                    Thread.Sleep(1000);

                    await rv.ProcessAndAttachInstrumentSettingsAsync(rv._InstrumentSettingsCharacteristic);
                    await rv.ProcessAndAttachSensor1SettingsAsync(rv._Sensor1SettingsCharacteristic);
                    await rv.ProcessAndAttachSensor2SettingsAsync(rv._Sensor2SettingsCharacteristic);
                    return null;
                }
                else {
                    return rv;
                }
            }
            catch(Exception exception) {
                throw exception;
            }
        }

        /// <summary>
        /// Name and measuring range for a sensor type, returned by GetSensorInformation.
        /// </summary>
        public struct SensorInformationReturnType {
            public string Name;
            public decimal MaximumValue;
            public decimal MinimumValue;
        }

        /// <summary>
        /// Static table of range and display name per sensor type. Alias members share values, so
        /// None, K1 and K2 map to the same entries.
        /// </summary>
        public static SensorInformationReturnType GetSensorInformation(SensorType value) {
            switch(value) {
                case SensorType.NotPresent: {
                        return new SensorInformationReturnType {
                            MaximumValue = 0.0m,
                            MinimumValue = 0.0m,
                            Name = "Not Present"
                        };
                    }

                case SensorType.DetachableTypeK: {
                        return new SensorInformationReturnType {
                            MaximumValue = 1372.0m,
                            MinimumValue = -200.0m,
                            Name = "Detachable Type K Thermocouple"
                        };
                    }

                case SensorType.FixedTypeK: {
                        return new SensorInformationReturnType {
                            MaximumValue = 300.0m,
                            MinimumValue = -50.0m,
                            Name = "Fixed Type K Thermocouple"
                        };
                    }

                case SensorType.IR1: {
                        return new SensorInformationReturnType {
                            MaximumValue = 350.0m,
                            MinimumValue = -50.0m,
                            Name = "IR 1"
                        };
                    }

                // Sensor-type nibbles from 4 to 15 have no case here and throw.
                default:
                    throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Commands are two-byte packets on the event characteristic with the command code first
        /// and a zero second byte; Browsable and Description make these methods visible in designer
        /// tools.
        /// </summary>
        [Browsable(true)]
        [Description("Measure Now")]
        public async Task MeasureNowAsync() {
            byte[] value = new byte[2];
            value[0] = 0x10;
            await eventCharacteristic.WriteValueAsync(value.AsBuffer());
        }

        [Browsable(true)]
        [Description("Identify Instrument")]
        public async Task IdentifyInstrumentAsync() {
            byte[] value = new byte[2];
            value[0] = 0x20;
            await eventCharacteristic.WriteValueAsync(value.AsBuffer());
        }

        /// <summary>
        /// Settings changes made by the device are read back right after the command.
        /// </summary>
        [Browsable(true)]
        [Description("Set Default Settings")]
        public async Task SetDefaultSettingsAsync() {
            byte[] value = new byte[2];
            value[0] = 0x30;
            await eventCharacteristic.WriteValueAsync(value.AsBuffer());
            await this.UpdateCharacteristicsAsync();
        }

        [Browsable(true)]
        [Description("Set Factory Default Settings")]
        public async Task SetFactoryDefaultsAsync() {
            byte[] value = new byte[2];
            value[0] = 0x40;
            await eventCharacteristic.WriteValueAsync(value.AsBuffer());
            await this.UpdateCharacteristicsAsync();
        }

        [Browsable(true)]
        [Description("Update All Characteristics")]
        public async Task UpdateCharacteristicsAsync() {
            await ProcessAndAttachInstrumentSettingsAsync(_InstrumentSettingsCharacteristic, false);
            await ProcessAndAttachSensor1ReadingAsync(_TORLANORSensor1Reading, false);
            await ProcessAndAttachSensor1SettingsAsync(_Sensor1SettingsCharacteristic, false);
            if(_TORLANORSensor2Reading != null) {
                await ProcessAndAttachSensor2ReadingAsync(_TORLANORSensor2Reading, false);
            }

            if(_Sensor2SettingsCharacteristic != null) {
                await ProcessAndAttachSensor2SettingsAsync(_Sensor2SettingsCharacteristic, false);
            }

            // The trim reader takes no doAttach argument; it only reads, so repeating it is
            // harmless.
            await ProcessAndAttachTrimSettingsAsync(_TrimSettingsCharacteristic);
        }

        /// <summary>
        /// Builds the packet for the current protocol revision, writes it and rereads; nothing is
        /// written when the revision is neither 1.0 nor 1.1.
        /// </summary>
        public async Task SetInstrumentSettingsAsync(
            DisplayUnitsEnum displayUnits, TimeSpan measurementInterval, TimeSpan autoOffInterval, bool Sensor2Enable,
            byte emissivity) {
            byte[] instrumentSettings =
                await BuildInstrumentSettingsAsync(displayUnits, measurementInterval, autoOffInterval, Sensor2Enable,
                    emissivity);
            if(instrumentSettings != null) {
                await _InstrumentSettingsCharacteristic.WriteValueAsync(instrumentSettings.AsBuffer());
                await UpdateCharacteristicsAsync();
            }
        }

        /// <summary>
        /// Encodes the settings packet in the layout ProcessInstrumentSettingsCharacteristic
        /// decodes: 7 bytes for 1.0, 8 for 1.1 with emissivity in byte 7.
        /// </summary>
        private async Task<byte[]> BuildInstrumentSettingsAsync(DisplayUnitsEnum displayUnits,
            TimeSpan measurementInterval, TimeSpan autoOffInterval, bool sensor2Enable, byte emissivity) {
            // The current packet is read only to copy byte 6, the sensor types, which this method
            // does not change.
            byte[] cur = await ReadGattArrayAsync(_InstrumentSettingsCharacteristic);

            if(this.ProtocolRevision.Contains("1.0")) {
                byte[] value = new byte[7];

                if(displayUnits == DisplayUnitsEnum.DegreesF) {
                    value[0] = 1;
                }

                // Fractions are cut off: 90.7 seconds is sent as 90, which is 0x5A 0x00 on a
                // little-endian machine.
                Array.Copy(BitConverter.GetBytes((ushort)measurementInterval.TotalSeconds), 0, value, 1, 2);
                Array.Copy(BitConverter.GetBytes((ushort)autoOffInterval.TotalMinutes), 0, value, 3, 2);
                // Byte 5 is 1 for enabled and 0 for disabled, the values the parser checks.
                value[5] = 1;

                if(!sensor2Enable) {
                    value[5] = 0;
                }

                value[6] = cur[6];

                return value;
            }

            if(this.ProtocolRevision.Contains("1.1")) {
                byte[] value = new byte[8];

                if(displayUnits == DisplayUnitsEnum.DegreesF) {
                    value[0] = 1;
                }

                Array.Copy(BitConverter.GetBytes((ushort)measurementInterval.TotalSeconds), 0, value, 1, 2);
                Array.Copy(BitConverter.GetBytes((ushort)autoOffInterval.TotalMinutes), 0, value, 3, 2);
                value[5] = 1;

                if(!sensor2Enable) {
                    value[5] = 0;
                }

                value[6] = cur[6];

                value[7] = emissivity;

                return value;
            }

            // Any other revision gives null, and SetInstrumentSettingsAsync then writes nothing.
            return null;
        }

        /// <summary>
        /// Unlike the other properties, this setter is public and raises PropertyChanged on every
        /// set, even when the value is equal.
        /// </summary>
        public int? RSSI {
            get {
                return _RSSI;
            }
            set {
                _RSSI = value;
                OnPropertyChanged();
            }
        }

        private int? _RSSI = null;

        /// <summary>
        /// Replaces limits and name in a single 20-byte write, then rereads everything so the
        /// properties show what the device stored.
        /// </summary>
        public async Task SetSensor1SettingsAsync(HighLimit HighAlarmValue, LowLimit LowalarmValue,
            string SensorName) {
            byte[] sensorSettings = BuildSensorSettings(HighAlarmValue, LowalarmValue, SensorName);
            await this._Sensor1SettingsCharacteristic.WriteValueAsync(sensorSettings.AsBuffer());
            await this.UpdateCharacteristicsAsync();
        }

        public async Task SetSensor2SettingsAsync(HighLimit HighAlarmValue, LowLimit LowalarmValue,
            string SensorName) {
            byte[] sensorSettings = BuildSensorSettings(HighAlarmValue, LowalarmValue, SensorName);

            // When sensor 2 has no settings characteristic, the built packet is dropped and
            // nothing is written.
            if(this._Sensor2SettingsCharacteristic != null) {
                await this._Sensor2SettingsCharacteristic.WriteValueAsync(sensorSettings.AsBuffer());
                await this.UpdateCharacteristicsAsync();
            }
        }

        /// <summary>
        /// Encodes a sensor settings packet: high limit at bytes 0-3, low limit at 4-7, and the
        /// UTF-8 name at 8-19, padded with zeros.
        /// </summary>
        private byte[] BuildSensorSettings(HighLimit highAlarmValue, LowLimit lowalarmValue, string sensorName) {
            byte[] rv = new byte[20];
            SetSensorValue(highAlarmValue, ref rv, 0);
            SetSensorValue(lowalarmValue, ref rv, 4);
            if(string.IsNullOrEmpty(sensorName) == false) {
                byte[] sensorNameBytes = Encoding.UTF8.GetBytes(sensorName);
                int s = sensorNameBytes.Length;
                // Names longer than 12 UTF-8 bytes are cut at 12 bytes; null or empty names leave
                // the field all zeros.
                if(s > 12) {
                    s = 12;
                }

                Array.Copy(sensorNameBytes, 0, rv, 8, s);
            }

            return rv;
        }

        /// <summary>
        /// Sensor 1 gets the current UTC date, and sensor 2's stored trim and date are sent again
        /// unchanged.
        /// </summary>
        public async Task SetSensor1TrimAsync(TemperatureReading TrimValue) {
            // Only trims strictly between -5 and 5 are written; other values return without
            // writing or raising anything.
            if((TrimValue.Reading < 5.00m) && (TrimValue.Reading > -5.00m)) {
                byte[] sensorTrims =
                    BuildSensorTrim(TrimValue, Sensor2Trim, DateTime.UtcNow, Sensor2TrimDate);
                await this._TrimSettingsCharacteristic.WriteValueAsync(sensorTrims.AsBuffer());
                await this.UpdateCharacteristicsAsync();
            }
        }

        public async Task SetSensor2TrimAsync(TemperatureReading TrimValue) {
            if((TrimValue.Reading < 5.00m) && (TrimValue.Reading > -5.00m)) {
                byte[] sensorTrims =
                    BuildSensorTrim(Sensor1Trim, TrimValue, Sensor1TrimDate, DateTime.UtcNow);
                await this._TrimSettingsCharacteristic.WriteValueAsync(sensorTrims.AsBuffer());
                await this.UpdateCharacteristicsAsync();
            }
        }

        /// <summary>
        /// A null trim leaves its seven bytes zero, which ProcessAndAttachTrimSettingsAsync reads
        /// back as no trim.
        /// </summary>
        private byte[] BuildSensorTrim(TemperatureReading Trim1, TemperatureReading Trim2, DateTime TrimDate1,
            DateTime TrimDate2) {
            byte[] rv = new byte[20];
            if(Trim1 != null) {
                Array.Copy(BitConverter.GetBytes((float)Trim1.Reading), 0, rv, 0, 4);
                rv[4] = Convert.ToByte(TrimDate1.Day);
                rv[5] = Convert.ToByte(TrimDate1.Month);
                // Convert.ToByte throws OverflowException when the year is before 2000 or after
                // 2255.
                rv[6] = Convert.ToByte(TrimDate1.Year - 2000);
            }

            if(Trim2 != null) {
                Array.Copy(BitConverter.GetBytes((float)Trim2.Reading), 0, rv, 7, 4);
                rv[11] = Convert.ToByte(TrimDate2.Day);
                rv[12] = Convert.ToByte(TrimDate2.Month);
                rv[13] = Convert.ToByte(TrimDate2.Year - 2000);
            }

            return rv;
        }

        /// <summary>
        /// Writes the limit as a four-byte float at offset v, or four 0xFF bytes when the limit is
        /// disabled, the pattern IsOffPattern recognises.
        /// </summary>
        private void SetSensorValue(TemperatureLimit value, ref byte[] rv, int v) {
            if(value.IsDisabled == false) {
                Array.Copy(BitConverter.GetBytes((float)value.Limit), 0, rv, v, 4);
            }
            else {
                rv[v] = 0xFF;
                rv[v + 1] = 0xFF;
                rv[v + 2] = 0xFF;
                rv[v + 3] = 0xFF;
            }
        }

        /// <summary>
        /// Uses only MACAddress, matching Equals, so instruments with the same address hash the
        /// same.
        /// </summary>
        public override int GetHashCode() {
            return 1463731064 + MACAddress.GetHashCode();
        }

        /// <summary>
        /// Two instances are equal when their MAC addresses match, whatever their names or state.
        /// </summary>
        public bool Equals(ThermaPenBlueInstrument other) {
            if(other == null) {
                return false;
            }

            return (other.MACAddress.Equals(MACAddress));
        }

        private struct ProcessInstrumentSettingsCharacteristicReturnValue {
            public DisplayUnitsEnum DisplayUnits;
            public TimeSpan MeasurementInterval;
            public TimeSpan AutoOffInterval;
            public bool Sensor2Enabled;
            public SensorType Sensor1Type;
            public SensorType Sensor2Type;
            /// <summary>
            /// Filled from one settings byte under 1.1 and null under 1.0; it converts implicitly
            /// to the decimal? Emissivity property.
            /// </summary>
            public uint? Emissivity;
        }

        /// <summary>
        /// Decoded high limit, low limit and name of one sensor settings packet.
        /// </summary>
        private struct ProcessSettingsCharacteristicsReturnValue {
            public HighLimit HighLimit;
            public LowLimit LowLimit;
            public string Name;
        }

        /// <summary>
        /// Values match the nibbles in instrument settings byte 6.
        /// </summary>
        public enum SensorType {
            NotPresent = 0,

            DetachableTypeK = 1,

            FixedTypeK = 2,

            IR1 = 3,

            /// <summary>
            /// Aliases share the numeric values of the members above, so either name compares and
            /// switches the same way.
            /// </summary>
            None = NotPresent,

            K1 = DetachableTypeK,

            K2 = FixedTypeK
        }
    }
}
