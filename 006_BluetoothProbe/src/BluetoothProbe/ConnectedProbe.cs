/*
 * Keeps one Bluetooth serial link to a measuring probe. A constructor starts a thread that pairs
 * and connects with retries, then starts a read thread that gathers fixed-size packets and passes
 * each one to ProcessPacket. ProcessPacket decodes status packets through BluetoothProbeObject,
 * registers one or two inputs with the host through newProbe, and reports names, limits, battery
 * level and readings through the other callbacks and the newReading event. Outgoing packets wait
 * in queuePacketsToSend, and each WritePacketTimerCallback call writes one of them or else a
 * retrieve-information request. doingDetailsUpdate, set by LockForDetailsUpdate and cleared by
 * every enqueue, blocks incoming status packets and host-side limit changes for five seconds.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BluetoothProbe;
using Calibration_Software;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using MSDataSource.AddInViews;
using static InTheHand.Net.Bluetooth.BluetoothRadio;

namespace BluetoothProbe
{
    /// <summary>
    /// Each instance owns its BluetoothClient and NetworkStream and the host IDs it registered, and
    /// it unregisters those IDs when it is disposed or the link drops.
    /// </summary>
    class ConnectedProbe : IDisposable
    {
        /// <summary>
        /// Raised from ProcessPacket with a host ID, a timestamp derived from the packet's sequence
        /// number, and a reading; a null field also stops ProcessPacket from registering any input.
        /// </summary>
        public System.EventHandler<BluetoothProbeAddIn.ProbeResultEventArgs> newReading;

        readonly private BluetoothDeviceInfo _deviceInfo;

        /// <summary>
        /// Epoch for sequence numbers: outgoing retrieve requests carry the seconds elapsed since
        /// it, and an incoming SequenceNumber of 3600 timestamps its readings one hour after it.
        /// </summary>
        public DateTime dtOffset = new DateTime(2005, 1, 1);
        /// <summary>
        /// When true, the next status packet sends that sensor's limits and trim from the probe to
        /// the host and clears the flag; WritePacketTimerCallback sets both flags again after it
        /// writes a queued packet.
        /// </summary>
        public bool resendLimitsProbe1 = true;
        public bool resendLimitsProbe2 = true;

        readonly private int duoType;

        /// <summary>
        /// Lets only one WritePacketTimerCallback write at a time; Dispose disposes it and sets it
        /// to null, after which that callback does nothing.
        /// </summary>
        private ReaderWriterLockSlim writePacketReentrancyLock = new System.Threading.ReaderWriterLockSlim();

        /// <summary>
        /// Registers an input with the host and returns its ID; the calls here pass a type, a
        /// serial-based name, a calibration date, and 1, or 2 for the relative-humidity sensor.
        /// </summary>
        readonly private Func<int, string, DateTime, int, int> newProbe;

        readonly private int probeType;
        readonly private Func<int, bool> removeProbe;
        readonly private Action<int, int> updateBatteryLevel;
        readonly private Action<int, decimal, decimal, decimal, DateTime> updateProbeInfo;
        readonly private Action<int, string> updateProbeName;
        /// <summary>
        /// Keys are names built from the serial number; the name setters do not send a name back to
        /// the probe when it matches a key, and the values are never read.
        /// </summary>
        readonly private ConcurrentDictionary<string, string> machineGeneratedNames= new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Set by Dispose; ReadThread checks it before each read.
        /// </summary>
        private bool QuitReadThread = false;

        private string SerialNumber = string.Empty;
        /// <summary>
        /// -1 means no battery input is registered, and battery readings are only raised for IDs
        /// above -1.
        /// </summary>
        private int battLevelID = -1;
        private int battValueID = -1;
        private Units Sensor1Units;
        private Units Sensor2Units;
        private NetworkStream _stream;
        /// <summary>
        /// Null until ProcessPacket receives an emissivity reply; GetEmissivity resets it and then
        /// polls it.
        /// </summary>
        private decimal? Emissivity = null;

        /// <summary>
        /// -1 until the first status packet registers the input; a write failure sets it back to -1
        /// so the next status packet registers it again.
        /// </summary>
        private int probeID;
        private int probeID2 = -1;
        private string probeName;
        private string sensor2name;
        internal bool IsBlueThermDuo = false;
        internal SensorTypes Sensor2Type;
        private decimal highLimit1;
        private decimal trim1;
        internal DateTime TrimDate1;
        private decimal trim2;
        internal DateTime TrimDate2;

        private BluetoothClient client;
        /// <summary>
        /// Built on the first idle write and then reused, with its sequence number and checksum
        /// rewritten on each write.
        /// </summary>
        private byte[] packetToWriteRAI;
        internal bool isUpdatingProbeInfo = false;
        /// <summary>
        /// Holds the most recent decoded status packet and is replaced on each type-1 packet.
        /// </summary>
        internal BluetoothProbeObject upo;
        private Action<int, int> updateSignalStrength;
        private readonly Func<UnitsType> getActiveUnits;
        /// <summary>
        /// Tracks whether the second input is currently registered with the host, so a change of
        /// the sensor-2 type can register it or remove it only once.
        /// </summary>
        private bool Input2NotifiedToHostAsConnected = false;
        private bool doneFirstTimeUpdateUnits = false;

        /// <summary>
        /// Time of the last LockForDetailsUpdate call; for five seconds after it, status packets
        /// and SetProbeInformation calls are ignored.
        /// </summary>
        private DateTime? doingDetailsUpdate = null;

        /// <summary>
        /// Builds a 128-byte query (command 0x10, sub-byte 1, a fixed four-byte tail at 122..125,
        /// checksum at 126..127), queues it, then polls every 100 ms for up to 15 s until
        /// ProcessPacket stores the reply. If no reply arrives in time, Emissivity.Value throws
        /// InvalidOperationException.
        /// </summary>
        internal async Task<decimal> GetEmissivity()
        {
            byte[] setPacket = new byte[128];
            setPacket[0] = 0x10;
            setPacket[1] = 0x01;
            setPacket[2] = 0x00;

            setPacket[122] = (byte)' ';
            setPacket[123] = (byte)'I';
            setPacket[124] = (byte)'T';
            setPacket[125] = (byte)'E';

            // The checksum is computed while bytes 126 and 127 are still zero, and its first two
            // bytes are then copied into them.
            Array.Copy(BitConverter.GetBytes(BluetoothProbeObject.GetChecksum(setPacket)), 0, setPacket, 126, 2);

            // Clearing this lets status packets through at once instead of waiting out the
            // five-second window.
            this.doingDetailsUpdate = null;
            queuePacketsToSend.Enqueue(setPacket);

            // Cleared after queuing, so only a reply stored from here on ends the wait.
            Emissivity = null;
            var timeout = DateTime.Now + TimeSpan.FromSeconds(15);
            while (timeout > DateTime.Now && !Emissivity.HasValue)
            {
                await Task.Delay(100);
            }

            return Emissivity.Value;
        }

        readonly private ConcurrentQueue<byte[]> queuePacketsToSend = new ConcurrentQueue<byte[]>();

        /// <summary>
        /// Scales the value by 100 into one byte, so 0.95 is sent as 95, and the fraction is
        /// truncated: 0.955 becomes 95.5 and then 95. A scaled value outside 0..255 makes the
        /// decimal-to-byte conversion throw OverflowException. The probe's 0x0f reply also updates
        /// Emissivity in ProcessPacket.
        /// </summary>
        internal void SetEmissivity(decimal value)
        {
            byte[] setPacket = new byte[128];
            setPacket[0] = 0x0f;
            setPacket[1] = 0x01;
            setPacket[2] = (byte)(value * 100.0m);

            setPacket[122] = (byte)' ';
            setPacket[123] = (byte)'I';
            setPacket[124] = (byte)'T';
            setPacket[125] = (byte)'E';

            Array.Copy(BitConverter.GetBytes(BluetoothProbeObject.GetChecksum(setPacket)), 0, setPacket, 126, 2);

            this.doingDetailsUpdate = null;
            queuePacketsToSend.Enqueue(setPacket);
        }

        /// <summary>
        /// Taking over as the constructor - all to the same effect, except that
        /// here we use the remote BT address.
        /// </summary>
        public ConnectedProbe(Func<int, string, DateTime, int, int> pid, BluetoothClient client, long? address, int probeType, int duoType, Action<int, decimal, decimal, decimal, DateTime> updateProbeInfo, Func<int, bool> removeProbe, Action<int, string> updateProbeName, Action<int, int> signalSignalStrength, Action<int, int> signalBatteryLevel, Func<UnitsType> getActiveUnits)
        {
            this.updateProbeName = updateProbeName;
            this.removeProbe = removeProbe;
            this.updateProbeInfo = updateProbeInfo;

            this.probeType = probeType;
            this.duoType = duoType;

            this.probeID = -1;
            this.newProbe = pid;

            // With a null address no device info is created.
            if (address != null)
                _deviceInfo = new BluetoothDeviceInfo(new BluetoothAddress(address.Value));

            this.updateBatteryLevel = signalBatteryLevel;
            this.updateSignalStrength = signalSignalStrength;
            this.getActiveUnits = getActiveUnits;

            // Connecting runs on its own thread, so the constructor returns before the link
            // exists; packets queued in the meantime wait until _stream is set.
            Thread proc = new Thread(new ThreadStart(InnerConnect));
            proc.Start();
        }

        /// <summary>
        /// Taking over as the constructor - all to the same effect.
        /// </summary>
        public ConnectedProbe(Func<int, string, DateTime, int, int> pid, BluetoothClient client, InTheHand.Net.Sockets.BluetoothDeviceInfo bdi, int probeType, int duoType, Action<int, decimal, decimal, decimal, DateTime> updateProbeInfo, Func<int, bool> removeProbe, Action<int, string> updateProbeName, Action<int, int> signalSignalStrength, Action<int, int> signalBatteryLevel, Func<UnitsType> getActiveUnits)
        {
            this.updateProbeName = updateProbeName;
            this.removeProbe = removeProbe;
            this.updateProbeInfo = updateProbeInfo;

            this.probeType = probeType;
            this.duoType = duoType;

            this.probeID = -1;
            this.newProbe = pid;

            _deviceInfo = bdi;

            this.updateBatteryLevel = signalBatteryLevel;
            this.updateSignalStrength = signalSignalStrength;
            this.getActiveUnits = getActiveUnits;

            Thread proc = new Thread(new ThreadStart(InnerConnect));
            proc.Start();
        }

        public string Sensor1Name
        {
            get
            {
                // Falls back to the serial number, and then to an empty string, while no name has
                // been stored.
                if (!string.IsNullOrEmpty(probeName))
                    return probeName;
                else if (!string.IsNullOrEmpty(SerialNumber))
                    return SerialNumber;
                else
                    return string.Empty;
            }
            set
            {
                // A name goes to the probe only when it replaces an earlier non-empty name and is
                // not a machine-generated one, so the first name taken from the probe is stored
                // without being echoed back.
                if (value != this.probeName)
                {
                    if (!string.IsNullOrEmpty(this.probeName))
                    {
                        this.probeName = value;
                        if (!this.machineGeneratedNames.ContainsKey(value))
                            this.SendNewDetailsToProbe(DetailsToUpdate.ProbeName);
                    }
                }
                this.probeName = value;

                if (value != probeName)
                    updateProbeName(this.probeID, value);
            }
        }

        public string Sensor2Name
        {
            get
            {
                if (!string.IsNullOrEmpty(probeName))
                    return sensor2name;
                else if (!string.IsNullOrEmpty(SerialNumber))
                    return SerialNumber;
                else
                    return string.Empty;
            }
            set
            {
                // Works like Sensor1Name, and uses the same ProbeName flag, which writes both
                // sensor names into the packet.
                if (value != this.sensor2name)
                {
                    if (!string.IsNullOrEmpty(this.sensor2name))
                    {
                        this.sensor2name = value;
                        if (!this.machineGeneratedNames.ContainsKey(value))
                            this.SendNewDetailsToProbe(DetailsToUpdate.ProbeName);
                    }
                }
                this.sensor2name = value;

                if (value != this.sensor2name)
                    updateProbeName(this.probeID2, value);
            }
        }
        internal BluetoothAddress DeviceAddresss
        {
            get
            {
                return _deviceInfo.DeviceAddress;
            }
        }
        internal string DeviceName
        {
            get
            {
                return _deviceInfo.DeviceName;
            }
        }
        internal int ProbeID1
        {
            get
            {
                return this.probeID;
            }
        }
        internal int ProbeID2
        {
            get
            {
                return this.probeID2;
            }
        }

        /// <summary>
        /// Written both from host edits (SetProbeInformation) and from the probe's first status
        /// packet; SetProbeInformation compares against them to find what changed.
        /// </summary>
        protected internal decimal HighLimit1 { get => this.highLimit1; set => this.highLimit1 = value; }
        protected internal decimal HighLimit2 { get; set; }
        protected internal decimal LowLimit1 { get; set; }
        protected internal decimal LowLimit2 { get; set; }
        protected internal decimal Trim1 { get => this.trim1; set => this.trim1 = value; }
        protected internal decimal Trim2 { get => this.trim2; set => this.trim2 = value; }

        /// <summary>
        /// Unregisters every host ID this probe added, stops the read loop, then disposes the lock
        /// and the stream.
        /// </summary>
        public void Dispose()
        {
            removeProbe(probeID);
            if (probeID2 != -1)
                removeProbe(probeID2);
            if (battLevelID != -1)
            {
                removeProbe(battValueID);
                removeProbe(battLevelID);
            }

            this.QuitReadThread = true;

            // An exception from disposing the lock is swallowed, and the field is set to null so a
            // later WritePacketTimerCallback skips writing.
            if (writePacketReentrancyLock != null)
            {
                try
                {
                    writePacketReentrancyLock.Dispose();
                }
                catch (Exception)
                {
                }
                writePacketReentrancyLock = null;
            }

            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
        }

        /// <summary>
        /// Raised when connect retries run out or the probe sends a goodbye packet, so the owner
        /// can drop this instance; the handler is copied to a local before the null check.
        /// </summary>
        private void AskAddInToDipose()
        {
            System.EventHandler e = HasBeenShutdown;
            if (e != null)
                e(this, new System.EventArgs());
        }
        public event EventHandler HasBeenShutdown;


        /// <summary>
        /// Keeps only the ASCII letters and digits, so "AB-12 3" becomes "AB123"; a null argument
        /// throws.
        /// </summary>
        string EnsureSerialNoCharsOnly(string p)
        {
            StringBuilder ret = new StringBuilder();
            foreach (char c in p)
            {
                if (('0' <= c && c <= '9') || ('a' <= c && c <= 'z') || ('A' <= c && c <= 'Z'))
                    ret.Append(c);
            }
            return ret.ToString();
        }

        /// <summary>
        /// Runs on its own thread, and also synchronously from WritePacketTimerCallback after a
        /// write fails. Each pairing step uses the same PIN and is wrapped so that a failure is
        /// only logged. The connect loop then decides whether a stream and a read thread are
        /// started, or whether the probe unregisters itself.
        /// </summary>
        void InnerConnect()
        {
            // A background thread does not keep the process alive while it sleeps between retries.
            Thread.CurrentThread.IsBackground = true;

            try
            {
                client = new BluetoothClient();

                if (client is null)
                    return;

                try
                {
                    client.SetPin("1234");
                }
                catch (NotImplementedException)
                {
                    Debug.WriteLine("Caught not implemented exception for first SetPin()");
                }

                try
                {
                    client.SetPin(_deviceInfo.DeviceAddress, "1234");
                }
                catch (Exception ex)
                {
                    Debug.WriteLine($"Two-line caught exception for second SetPin(): {ex}");
                }

                try
                {
                    InTheHand.Net.Bluetooth.BluetoothSecurity.PairRequest(_deviceInfo.DeviceAddress, "1234");
                }
                catch (Exception ex)
                {
                    Debug.WriteLine($"Three-line caught exception for second SetPin(): {ex}");
                }

                // This call is wrapped like the ones above, so a failure here is only logged.
                try
                {
                    client.SetPin(_deviceInfo.DeviceAddress, "1234");
                }
                catch (Exception ex)
                {
                    Debug.WriteLine($"Caught exception for repeated SetPin(): {ex}");
                }

                // Up to ten attempts. After a failure the counter drops to 9, 8, 7, 6 and 5 with
                // no wait, then 4, 3, 2 and 1 wait 5, 30, 45 and 60 seconds. The tenth failure
                // gives up after about 140 seconds of waiting in all.
                int tries = 10;
                while (tries > 0)
                {
                    Debug.WriteLine("Entering try block " + tries);
                    try
                    {
                        // Answers authentication requests from this address with the PIN while
                        // Connect runs, and stops once the using block ends.
                        using (new BluetoothWin32Authentication(_deviceInfo.DeviceAddress, "1234"))
                        {
                            client.Connect(_deviceInfo.DeviceAddress, BluetoothService.SerialPort);
                            Debug.WriteLine("finished Connect()");
                        }
                        // Setting the counter to zero ends the loop after a successful connect.
                        tries = 0;
                    }
                    catch
                    {
                        tries--;
                        switch (tries)
                        {
                            case 4:
                                Thread.Sleep(5000);
                                break; // 5 second delay
                            case 3:

                                Thread.Sleep(30000);
                                break;
                            case 2:
                                Thread.Sleep(45000);
                                break;
                            case 1:
                                Thread.Sleep(60000);
                                break; // 1 minute delay
                        }

                        // Once retries run out, every registered ID is removed, the link is
                        // released and the owner is asked to dispose this object.
                        if (tries == 0)
                        {
                            removeProbe(probeID);
                            if (probeID2 != -1)
                                removeProbe(probeID2);
                            if (battLevelID != -1)
                            {
                                removeProbe(battValueID);
                                removeProbe(battLevelID);
                            }

                            _stream?.Close();
                            _stream?.Dispose();

                            client.Dispose();

                            AskAddInToDipose();
                            return;
                        }
                    }
                }

                // The read thread gets this instance as its argument and reads the _stream set
                // just before it.
                if (client is object && client.Connected)
                {
                    _stream = client.GetStream();

                    Debug.WriteLine("finished GetStream()");

                    Thread rt = new Thread(new ParameterizedThreadStart(ReadThread));
                    rt.Start(this);
                }
            }
            catch(Exception ex)
            {
                // Any other exception only ends this thread, leaving _stream as it was.
                Debug.WriteLine($"Exception in inner connect {ex}");
            }
        }

        /// <summary>
        /// Copies only the flagged fields into a fresh BluetoothProbeObject, pushes the current
        /// names to the host for inputs that are registered, and queues the set-information packet
        /// built from the full flag set.
        /// </summary>
        internal void SendNewDetailsToProbe(DetailsToUpdate detailsToUpdate)
        {
            // This local shadows the field upo, so the last decoded status packet is left as it
            // is.
            BluetoothProbeObject upo = new BluetoothProbeObject();

            DetailsToUpdate localDetailsToUpdate = detailsToUpdate;
            if ((localDetailsToUpdate & DetailsToUpdate.ProbeName) > 0)
            {
                upo.Sensor1Name = this.Sensor1Name;
                upo.Sensor2Name = this.Sensor2Name;
                if (probeID >= 0)
                    updateProbeName(probeID, this.Sensor1Name);
                if (probeID2 >= 0)
                    updateProbeName(probeID2, this.Sensor2Name);

                localDetailsToUpdate = localDetailsToUpdate & ~DetailsToUpdate.ProbeName;
            }
            if ((localDetailsToUpdate & DetailsToUpdate.SerialNumber) > 0)
            {
                upo.SerialNumber = this.SerialNumber;

                localDetailsToUpdate = localDetailsToUpdate & ~DetailsToUpdate.SerialNumber;
            }
            if ((localDetailsToUpdate & DetailsToUpdate.HighLimit1) > 0)
            {
                upo.Sensor1HighLimit = this.HighLimit1;

                localDetailsToUpdate = localDetailsToUpdate & ~DetailsToUpdate.HighLimit1;
            }
            if ((localDetailsToUpdate & DetailsToUpdate.LowLimit1) > 0)
            {
                upo.Sensor1LowLimit = this.LowLimit1;

                localDetailsToUpdate = localDetailsToUpdate & ~DetailsToUpdate.LowLimit1;
            }
            if ((localDetailsToUpdate & DetailsToUpdate.Trim1) > 0)
            {
                upo.Sensor1Trim = this.Trim1;
                upo.Sensor1TrimDate = this.TrimDate1;

                localDetailsToUpdate = localDetailsToUpdate & ~DetailsToUpdate.Trim1;
            }
            if ((localDetailsToUpdate & DetailsToUpdate.HighLimit2) > 0)
            {
                upo.Sensor2HighLimit = this.HighLimit2;

                localDetailsToUpdate = localDetailsToUpdate & ~DetailsToUpdate.HighLimit2;
            }
            if ((localDetailsToUpdate & DetailsToUpdate.LowLimit2) > 0)
            {
                upo.Sensor2LowLimit = this.LowLimit2;

                localDetailsToUpdate = localDetailsToUpdate & ~DetailsToUpdate.LowLimit2;
            }
            if ((localDetailsToUpdate & DetailsToUpdate.Trim2) > 0)
            {
                upo.Sensor2Trim = this.Trim2;
                upo.Sensor2TrimDate = this.TrimDate2;

                localDetailsToUpdate = localDetailsToUpdate & ~DetailsToUpdate.Trim2;
            }
            if ((localDetailsToUpdate & DetailsToUpdate.AllBarCal) > 0)
            {
                localDetailsToUpdate = localDetailsToUpdate & ~DetailsToUpdate.AllBarCal;
            }
            // This test uses the caller's original flags, so the type and both units are copied
            // whenever ProbeType was requested.
            if ((detailsToUpdate & DetailsToUpdate.ProbeType) > 0)
            {
                upo.Sensor2Type = this.Sensor2Type;
                upo.Sensor1Units = this.Sensor1Units;
                upo.Sensor2Units = this.Sensor2Units;
            }

            byte[] packet = upo.GetSetInformationStructure(detailsToUpdate, 0);

            // Queuing clears the five-second lock, so status packets are processed again right
            // away.
            this.doingDetailsUpdate = null;
            queuePacketsToSend.Enqueue(packet);
        }

        /// <summary>
        /// Ignored within five seconds of LockForDetailsUpdate. Otherwise each differing value is
        /// stored and its flag collected, and all changes go out in one packet. Changing only
        /// lowLimit1 from 0 to -10 sends a packet with just LowLimit1; equal values send nothing.
        /// </summary>
        internal void SetProbeInformation(decimal highLimit1, decimal lowLimit1, decimal offset1, decimal highLimit2, decimal LowLimit2, decimal offset2)
        {
            if (!(doingDetailsUpdate is null))
                if((DateTime.Now - doingDetailsUpdate.Value).TotalSeconds < 5)
                    return;

            DetailsToUpdate changesMade = DetailsToUpdate.None;

            if (this.HighLimit1 != highLimit1)
            {
                this.HighLimit1 = highLimit1;
                changesMade |= DetailsToUpdate.HighLimit1;
            }
            if (this.LowLimit1 != lowLimit1)
            {
                this.LowLimit1 = lowLimit1;
                changesMade |= DetailsToUpdate.LowLimit1;
            }
            if (offset1 != trim1)
            {
                // A trim change is stamped with the current local time.
                this.TrimDate1 = DateTime.Now;
                this.trim1 = offset1;
                changesMade |= DetailsToUpdate.Trim1;
            }

            if (this.HighLimit2 != highLimit2)
            {
                this.HighLimit2 = highLimit2;
                changesMade |= DetailsToUpdate.HighLimit2;
            }
            if (this.LowLimit2 != LowLimit2)
            {
                this.LowLimit2 = LowLimit2;
                changesMade |= DetailsToUpdate.LowLimit2;
            }
            if (offset2 != trim2)
            {
                this.TrimDate2 = DateTime.Now;
                this.trim2 = offset2;
                changesMade |= DetailsToUpdate.Trim2;
            }

            if (changesMade != DetailsToUpdate.None)
            {
                this.SendNewDetailsToProbe(changesMade);
            }
        }
        /// <summary>
        /// Same as the six-value overload but for one sensor; a sensorNo other than 1 or 2 changes
        /// nothing and sends nothing.
        /// </summary>
        internal void SetProbeInformation(int sensorNo, decimal highLimit, decimal lowLimit, decimal offset)
        {
            if (!(doingDetailsUpdate is null))
                if ((DateTime.Now - doingDetailsUpdate.Value).TotalSeconds < 5)
                    return;

            DetailsToUpdate changesMade = DetailsToUpdate.None;

            if (sensorNo == 1)
            {
                if (this.HighLimit1 != highLimit)
                {
                    this.HighLimit1 = highLimit;
                    changesMade |= DetailsToUpdate.HighLimit1;
                }
                if (this.LowLimit1 != lowLimit)
                {
                    this.LowLimit1 = lowLimit;
                    changesMade |= DetailsToUpdate.LowLimit1;
                }
                if (offset != trim1)
                {
                    this.TrimDate1 = DateTime.Now;
                    this.trim1 = offset;
                    changesMade |= DetailsToUpdate.Trim1;
                }
            }
            if (sensorNo == 2)
            {
                if (this.HighLimit2 != highLimit)
                {
                    this.HighLimit2 = highLimit;
                    changesMade |= DetailsToUpdate.HighLimit2;
                }
                if (this.LowLimit2 != lowLimit)
                {
                    this.LowLimit2 = lowLimit;
                    changesMade |= DetailsToUpdate.LowLimit2;
                }
                if (offset != trim2)
                {
                    this.TrimDate2 = DateTime.Now;
                    this.trim2 = offset;
                    changesMade |= DetailsToUpdate.Trim2;
                }
            }


            if (changesMade != DetailsToUpdate.None)
            {
                this.SendNewDetailsToProbe(changesMade);
            }
        }
        /// <summary>
        /// Every value other than Celsius maps to Fahrenheit, both sensors get the same units, and
        /// the ProbeType packet carries them to the probe.
        /// </summary>
        internal void UpdateUnits(UnitsType newUnits)
        {
            this.Sensor1Units = newUnits == UnitsType.Celsius ? Units.Celsius : Units.Fahrenheit;
            this.Sensor2Units = newUnits == UnitsType.Celsius ? Units.Celsius : Units.Fahrenheit;

            SendNewDetailsToProbe(DetailsToUpdate.ProbeType);
        }
        /// <summary>
        /// The argument must be a boxed KeyValuePair of address and probe; any other value,
        /// including null, fails the cast and returns. Only the pair's Value is checked for null,
        /// and the packet comes from this instance's own queue. Each call writes one queued packet,
        /// or else a retrieve-information request that asks the probe for a status reply.
        /// </summary>
        internal void WritePacketTimerCallback(object value)
        {
            bool doingDetailsPacket = false;

            KeyValuePair<BluetoothAddress, ConnectedProbe> probe;
            try
            {
                probe = (KeyValuePair<BluetoothAddress, ConnectedProbe>)value;
            }
            catch
            {
                return;
            }

            if (probe.Value == null)
                return;
            if (writePacketReentrancyLock != null)
            {
                // EnterWriteLock blocks, so overlapping calls wait, including while the failure
                // path below reconnects.
                writePacketReentrancyLock.EnterWriteLock();

                try
                {
                    byte[] packet;
                    bool packetPulledFromOutputQueue = queuePacketsToSend.TryDequeue(out packet);

                    /* If no output packets queued, build a RAI */
                    if (!packetPulledFromOutputQueue)
                    {
                        if (packetToWriteRAI is null)
                        {
                            // just in case we'd like to reverse this into discrete values
                            var bpo = new BluetoothProbeObject()
                            {
                                SequenceNumber = (int)(DateTime.Now - this.dtOffset).TotalSeconds
                            };

                            packet = packetToWriteRAI = bpo.GetRetrieveInformationStructure(DetailsToUpdate.AllBarCal, 0);
                        }
                        else
                        {
                            packet = packetToWriteRAI;

                            // Writes the seconds elapsed since dtOffset as four bytes at the
                            // user-defined offset, then recomputes the checksum so the reused
                            // packet stays valid.
                            BluetoothProbeObject.CopyArray(BitConverter.GetBytes((int)((DateTime.Now - this.dtOffset).TotalSeconds)), 0, packet, BluetoothProbeObject.PacketOffsets.UserDefined, 4);
                            BluetoothProbeObject.CopyArray(BitConverter.GetBytes(BluetoothProbeObject.GetChecksum(packet)), 0, packet, BluetoothProbeObject.PacketOffsets.Checksum, 2);
                        }
                    }
                    else
                        doingDetailsPacket = true;

                    if (doingDetailsPacket)
                    {
                        // A queued packet is framed by one-second pauses before and after the
                        // write, and both resend flags are set so the next status packet refreshes
                        // the host with the probe's values.
                        Thread.Sleep(1000); // error complaining that the probe disconnected without this line
                        resendLimitsProbe1 = true;
                        resendLimitsProbe2 = true;
                    }

                    // With no stream yet, the dequeued packet is not written and is not put back.
                    if (_stream != null && _stream.CanWrite)
                    {
                        try
                        {
                            _stream.Write(packet, 0, BluetoothProbeObject.packetSize);
                            if (doingDetailsPacket)
                                Thread.Sleep(1000); 
                        }
                        catch (Exception)
                        {
                            // A failed write unregisters every input and resets the IDs and the
                            // second-input flag, so the next status packet after reconnecting
                            // registers everything again.
                            removeProbe(probeID);
                            if (probeID2 != -1)
                                removeProbe(probeID2);
                            if (battLevelID != -1)
                            {
                                removeProbe(battValueID);
                                removeProbe(battLevelID);
                            }
                            probeID = -1;
                            probeID2 = -1;
                            Input2NotifiedToHostAsConnected = false;

                            _stream.Close();
                            _stream.Dispose();
                            client.Dispose();

                            // Reconnects on this thread while holding the write lock, so retry
                            // sleeps hold up every later write.
                            this.InnerConnect();
                        }
                    }
                }
                finally
                {
                    writePacketReentrancyLock?.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Dispatches on the first byte: 1 is a status packet, 5 a goodbye packet, 0x0f or 0x10 an
        /// emissivity reply. Any exception anywhere is caught and the packet is dropped.
        /// </summary>
        void ProcessPacket(byte[] value)
        {
           Debug.WriteLine($"In process packet , first char {(char)value[0]}");

            try
            {
                if (value[0] == 1)
                {
                    // Status packets are skipped for five seconds after LockForDetailsUpdate, so
                    // values just set on the host are not overwritten by stale ones from the
                    // probe.
                    if (!(doingDetailsUpdate is null))
                        if ((DateTime.Now - doingDetailsUpdate.Value).TotalSeconds < 5)
                            return;
                    System.EventHandler<BluetoothProbeAddIn.ProbeResultEventArgs> r = this.newReading;

                    upo = new BluetoothProbeObject();
                    upo.SetRetrieveInformationStructure(value);

                    // The probe is recorded by address as Duo when sensor 2 is a thermocouple or
                    // present but switched off, and as Probe otherwise.
                    if (upo.Sensor2Type == SensorTypes.TemperatureThermocouple || upo.Sensor2Type == SensorTypes.PresentButSwitchedOff)
                        BluetoothProbeTypeManager.SetProbeType(_deviceInfo.DeviceAddress, BluetoothProbeTypeManager.BluetoothProbeType.Duo);
                    else
                        BluetoothProbeTypeManager.SetProbeType(_deviceInfo.DeviceAddress, BluetoothProbeTypeManager.BluetoothProbeType.Probe);

                    DateTime now = this.dtOffset + new TimeSpan(0, 0, upo.SequenceNumber);

                    // Registration, limits, battery and readings all run only while newReading has
                    // a handler.
                    if (newReading != null)
                    {
                        // Registers the second input once: a thermocouple under duoType, a
                        // thermistor under probeType. The serial already ends in ":2", so for
                        // serial "AB12" the input is registered as "AB12:2", and without a stored
                        // name it is named "AB12:2:2".
                        if (probeID2 == -1)
                        {
                            // add the second only if it's not disabled
                            if (upo.Sensor2Type == SensorTypes.TemperatureThermocouple)
                            {
                                string serial = EnsureSerialNoCharsOnly(upo.SerialNumber) + ":" + 2;

                                if (string.IsNullOrWhiteSpace(serial))
                                    serial = "NO SERIAL";

                                this.isUpdatingProbeInfo = true;
                                this.probeID2 = this.newProbe(this.duoType, serial, upo.CalibratedAt, 1);
                                this.Input2NotifiedToHostAsConnected = true;
                                if (string.IsNullOrEmpty(upo.Sensor2Name))
                                {
                                    this.machineGeneratedNames[serial + ":2"] = string.Empty;
                                    this.updateProbeName(this.probeID2, serial + ":2");
                                }
                                else
                                {
                                    this.updateProbeName(this.probeID2, upo.Sensor2Name);
                                }
                                this.isUpdatingProbeInfo = false;
                            }
                            if (upo.Sensor2Type == SensorTypes.TemperatureThermistor)
                            {
                                string serial = EnsureSerialNoCharsOnly(upo.SerialNumber) + ":" + 2;

                                if (string.IsNullOrWhiteSpace(serial))
                                    serial = "NO SERIAL";

                                this.isUpdatingProbeInfo = true;
                                this.probeID2 = this.newProbe(this.probeType, serial, upo.CalibratedAt, 1);
                                this.Input2NotifiedToHostAsConnected = true;
                                if (string.IsNullOrEmpty(upo.Sensor2Name))
                                {
                                    this.machineGeneratedNames[serial + ":2"] = string.Empty;
                                    this.updateProbeName(this.probeID2, serial + ":2");
                                }
                                else
                                {
                                    this.updateProbeName(this.probeID2, upo.Sensor2Name);
                                }
                                this.isUpdatingProbeInfo = false;
                            }
                        }

                        // Sends the probe's sensor-2 limits to the host with the trim passed
                        // through ConstrainToTrimLimits, and records the probe's units.
                        if (this.resendLimitsProbe2 && this.probeID2 != -1)
                        {
                            this.isUpdatingProbeInfo = true;

                            this.Sensor2Units = upo.Sensor2Units;

                            this.resendLimitsProbe2 = false;
                            this.updateProbeInfo(this.probeID2, upo.Sensor2HighLimit, upo.Sensor2LowLimit, this.ConstrainToTrimLimits(upo.Sensor2Trim), upo.Sensor2TrimDate);

                            this.isUpdatingProbeInfo = false;
                        }

                        // Keeps the second input in step with the reported type: it is registered
                        // if not yet done, or removed from the host when sensor 2 is neither a
                        // thermocouple nor a thermistor; probeID2 keeps its value.
                        if (upo.Sensor2Type == SensorTypes.TemperatureThermocouple)
                        {
                            if (!Input2NotifiedToHostAsConnected)
                            {
                                string serial = EnsureSerialNoCharsOnly(upo.SerialNumber) + ":" + 2;

                                if (string.IsNullOrWhiteSpace(serial))
                                    serial = "NO SERIAL";
                                this.probeID2 = this.newProbe(this.duoType, serial, upo.CalibratedAt, 1);
                                Input2NotifiedToHostAsConnected = true;
                            }
                        }
                        else if (upo.Sensor2Type == SensorTypes.TemperatureThermistor)
                        {
                            if (!Input2NotifiedToHostAsConnected)
                            {
                                string serial = EnsureSerialNoCharsOnly(upo.SerialNumber) + ":" + 2;

                                if (string.IsNullOrWhiteSpace(serial))
                                    serial = "NO SERIAL";
                                this.probeID2 = this.newProbe(this.probeType, serial, upo.CalibratedAt, 1);
                                Input2NotifiedToHostAsConnected = true;
                            }
                        }

                        else
                        {
                            if (Input2NotifiedToHostAsConnected)
                            {
                                removeProbe(probeID2);
                                Input2NotifiedToHostAsConnected = false;
                            }
                        }

                        // Registers the first input on the first status packet. A thermocouple
                        // uses the cleaned serial, with the single-probe type when sensor 2 is
                        // PresentButDisabled, and otherwise duoType with ":1" appended. Humidity
                        // passes 2 and infrared 1, both with the raw serial.
                        if (probeID == -1)
                        {
                            if (upo.Sensor1Type == SensorTypes.TemperatureThermocouple)
                            {
                                string serial = EnsureSerialNoCharsOnly(upo.SerialNumber);

                                if (string.IsNullOrWhiteSpace(serial))
                                    serial = "NO SERIAL";

                                this.SerialNumber = serial;
                                this.isUpdatingProbeInfo = true;

                                this.Sensor2Type = upo.Sensor2Type;

                                if (upo.Sensor2Type == SensorTypes.PresentButDisabled)
                                {
                                    this.IsBlueThermDuo = false;
                                    this.probeID = this.newProbe(this.probeType, serial, upo.CalibratedAt, 1);
                                }
                                else
                                {
                                    this.IsBlueThermDuo = true;
                                    this.probeID = this.newProbe(this.duoType, serial + ":1", upo.CalibratedAt, 1);
                                }

                                // Goes through the setter; since no name is stored yet, the
                                // probe's name is only stored and not sent back.
                                if (string.IsNullOrEmpty(Sensor1Name))
                                    Sensor1Name = upo.Sensor1Name;

                                // probeID2 is set at this point only if sensor 2 was registered
                                // earlier in this same packet, which selects the ":1" suffix for
                                // the generated name.
                                if (probeID2 != -1)
                                {
                                    // Only in Duo mode
                                    if (string.IsNullOrEmpty(upo.Sensor1Name))
                                    {
                                        this.machineGeneratedNames[serial + ":1"] = string.Empty;
                                        this.updateProbeName(this.probeID, serial + ":1");
                                    }
                                    else
                                    {
                                        this.updateProbeName(this.probeID, upo.Sensor1Name);
                                    }
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(upo.Sensor1Name))
                                    {
                                        this.machineGeneratedNames[serial] = string.Empty;
                                        this.updateProbeName(this.probeID, serial);
                                    }
                                    else
                                    {
                                        this.updateProbeName(this.probeID, upo.Sensor1Name);
                                    }
                                }

                                this.isUpdatingProbeInfo = false;
                            }
                            else if (upo.Sensor1Type == SensorTypes.RelativeHumidity)
                            {
                                SerialNumber = upo.SerialNumber;
                                isUpdatingProbeInfo = true;
                                this.probeID = this.newProbe(this.probeType, upo.SerialNumber, upo.CalibratedAt, 2);
                                if (Sensor1Name != string.Empty)
                                {
                                    updateProbeName(probeID, Sensor1Name);
                                }
                                isUpdatingProbeInfo = false;
                            }
                            else if (upo.Sensor1Type == SensorTypes.Infrared)
                            {
                                SerialNumber = upo.SerialNumber;
                                isUpdatingProbeInfo = true;
                                this.probeID = this.newProbe(this.probeType, upo.SerialNumber, upo.CalibratedAt, 1);
                                if (Sensor1Name != string.Empty)
                                {
                                    updateProbeName(probeID, Sensor1Name);
                                }
                                isUpdatingProbeInfo = false;
                            }

                            // The trims are cached after ConstrainToTrimLimits, so 6.2 is stored
                            // as 0 and -4.9 is kept.
                            this.HighLimit1 = upo.Sensor1HighLimit;
                            this.LowLimit1 = upo.Sensor1LowLimit;
                            this.Trim1 = this.ConstrainToTrimLimits(upo.Sensor1Trim);
                            this.TrimDate1 = upo.Sensor1TrimDate;

                            this.HighLimit2 = upo.Sensor2HighLimit;
                            this.LowLimit2 = upo.Sensor2LowLimit;
                            this.Trim2 = this.ConstrainToTrimLimits(upo.Sensor2Trim);
                            this.TrimDate2 = upo.Sensor2TrimDate;

                            var trim1 = this.ConstrainToTrimLimits(upo.Sensor1Trim);
                            var trim2 = this.ConstrainToTrimLimits(upo.Sensor2Trim);

                            /* This constraint is based on the assumption that the absolute value of the offset (trim) will be limited to 5.0*C or 9.0 in F */
                            if (trim2 > 5.0m || trim2 < -5.0m)
                                trim2 = 0.0m;

                            // Sends the probe's sensor-1 limits, constrained trim and trim date to
                            // the newly registered input.
                            updateProbeInfo(probeID, upo.Sensor1HighLimit, upo.Sensor1LowLimit, trim1, upo.Sensor1TrimDate);

                        }

                        // Refreshes the host on the first packet and after each queued write; here
                        // the probe's Sensor1Trim is passed as received.
                        if (this.resendLimitsProbe1 && probeID != -1)
                        {
                            this.Sensor1Units = upo.Sensor1Units;

                            this.resendLimitsProbe1 = false;
                            updateProbeInfo(probeID, upo.Sensor1HighLimit, upo.Sensor1LowLimit, upo.Sensor1Trim, upo.Sensor1TrimDate);
                        }

                        // Battery readings are raised only for registered battery IDs, and battery
                        // temperatures below -40 are left out.
                        if (battLevelID > -1)
                        {
                            if (r != null)
                                r(this, new BluetoothProbeAddIn.ProbeResultEventArgs(this.battLevelID, now, new DecimalReading(upo.BatteryVoltage)));
                        }
                        if (this.battValueID > -1 && upo.BatteryTemperature >= -40.0M)
                        {
                            if (r != null)
                                r(this, new BluetoothProbeAddIn.ProbeResultEventArgs(this.battValueID, now, new DecimalReading(upo.BatteryTemperature)));
                        }
                        // Records the charger state under the first input's ID.
                        BluetoothProbeAddIn.batteryStatus[this.probeID] = upo.StateOfCharger;
                        // While any charging state is reported, both inputs get 200 instead of a
                        // percentage.
                        if (upo.StateOfCharger == BluetoothProbeObject.ChargingState.FastCharge ||
                            upo.StateOfCharger == BluetoothProbeObject.ChargingState.PreCharge ||
                            upo.StateOfCharger == BluetoothProbeObject.ChargingState.Trickle ||
                            upo.StateOfCharger == BluetoothProbeObject.ChargingState.TopOff)
                        {
                            updateBatteryLevel(this.probeID, 200);
                            if (probeID2 >= 0)
                                updateBatteryLevel(this.probeID2, 200);
                        }
                        else
                        {
                            // Maps voltage to percent. From 1.2 V it is 25 + (V - 1.2) x 750
                            // capped at 100, so 1.25 V gives 62.5, sent as 62, and 1.3 V gives
                            // 100. From 1.1 V it is (V - 1.1) x 250 capped at 25, so 1.15 V gives
                            // 12. Below 1.1 V it is 0.
                            decimal batteryValue = 100;
                            if (upo.BatteryVoltage >= 1.2M)
                            {
                                batteryValue = 25.0m + ((upo.BatteryVoltage - 1.2m) * 750.0m);
                                if (batteryValue > 100.0m)
                                    batteryValue = 100.0m;
                            }
                            else if (upo.BatteryVoltage >= 1.1M)
                            {
                                batteryValue = (upo.BatteryVoltage - 1.1M) * 250.0m;
                                if (batteryValue > 25.0m)
                                    batteryValue = 25.0m;
                            }
                            else
                            {
                                batteryValue = 0M;
                            }

                            updateBatteryLevel(probeID, (int)batteryValue);
                            if (probeID2 >= 0)
                                updateBatteryLevel(probeID2, (int)batteryValue);
                        }

                        // Readings are raised only when the packet's checksum is valid: sensor 1
                        // from -200, and sensor 2 from -330 if registered and a thermocouple or
                        // thermistor.
                        if (r != null)
                        {
                            if (upo.ChecksumValid)
                            {
                                if (upo.Sensor1Reading >= -200m)
                                {
                                    r(this, new BluetoothProbeAddIn.ProbeResultEventArgs(this.probeID, now, upo.Sensor1Reading));
                                }

                                if (upo.Sensor2Reading >= -330m && probeID2 != -1)
                                {
                                    if (upo.Sensor2Type == SensorTypes.TemperatureThermocouple)
                                        r(this, new BluetoothProbeAddIn.ProbeResultEventArgs(this.probeID2, now, upo.Sensor2Reading));
                                    else if (upo.Sensor2Type == SensorTypes.TemperatureThermistor)
                                        r(this, new BluetoothProbeAddIn.ProbeResultEventArgs(this.probeID2, now, upo.Sensor2Reading));

                                }
                            }
                        }
                    }
                    // The first status packet that gets this far sets the probe's units from the
                    // host's active units through a queued ProbeType packet.
                    if (!doneFirstTimeUpdateUnits)
                    {
                        doneFirstTimeUpdateUnits = true;
                        UpdateUnits(getActiveUnits());
                    }
                }
                // on receiving a buhbye packet, disconnect from the probe
                if (value[0] == 5)
                {
                    // On goodbye, unregisters every input, releases the link and asks the owner to
                    // dispose this object.
                    removeProbe(probeID);
                    if (probeID2 != -1)
                        removeProbe(probeID2);
                    if (battLevelID != -1)
                    {
                        removeProbe(battValueID);
                        removeProbe(battLevelID);
                    }
                    _stream.Close();
                    _stream.Dispose();
                    client.Dispose();
                    AskAddInToDipose();
                }

                if (value[0] == 0x0f || value[0] == 0x10)
                {
                    // The reply carries emissivity in hundredths, so a byte of 95 is stored as
                    // 0.95.
                    if (value[1]==1)
                    {
                        this.Emissivity = value[2] / 100.0m;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Trims between -5 and 5 inclusive pass unchanged, and any other value becomes 0, so 5.0
        /// is kept and 5.01 becomes 0.
        /// </summary>
        private decimal ConstrainToTrimLimits(decimal p)
        {
            if (p > 5.0m || p < -5.0m)
            {
                return 0.0m;
            }

            return p;
        }

        /// <summary>
        /// Collects bytes into one reused buffer until a full packet is present, then processes it
        /// on this thread before reading again. The loop ends on QuitReadThread, on a zero-byte
        /// read, or once the failure count exceeds 10.
        /// </summary>
        void ReadThread(object value)
        {
            const int maxConsecutiveFailures = 10;
            int consecutiveFailures = 0;

            // The argument only names the thread; reads always use this instance's _stream.
            ConnectedProbe cp = value as ConnectedProbe;
            
            Thread.CurrentThread.IsBackground = true;

            if (cp != null)
                Thread.CurrentThread.Name = "Bluetooth read thread for probe " + cp.DeviceName;

            byte[] packet = new byte[BluetoothProbeObject.packetSize];
            int bytesRead = 0;

            while (!this.QuitReadThread)
            {
                try
                {
                    if(_stream != null)
                    {
                        // Asks only for the bytes still missing, so a packet split over several
                        // reads is rebuilt in place.
                        int count = _stream.Read(packet, bytesRead, BluetoothProbeObject.packetSize - bytesRead);
                        // A zero-byte read means the remote side closed the connection.
                        if (count == 0)
                            break;
                        bytesRead += count;
                    }
                }
                catch(Exception ex)
                {
                    consecutiveFailures++;

                    Debug.WriteLine($"ReadThread() exception: {ex}");

                    if (consecutiveFailures > maxConsecutiveFailures)
                        break;
                }

                if (bytesRead >= BluetoothProbeObject.packetSize)
                {
                    // The count is reset before processing, so the next read starts a new packet
                    // at the front of the buffer.
                    bytesRead = 0;
                    ProcessPacket(packet);
                }
            }
        }

        /// <summary>
        /// Starts the five-second window in which status packets and SetProbeInformation calls are
        /// ignored; any method that queues a packet ends it early.
        /// </summary>
        internal void LockForDetailsUpdate()
        {
            this.doingDetailsUpdate = DateTime.Now;
        }
    }
}
