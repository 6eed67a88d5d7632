using System;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TORLANOR.ThermaDataLogger.Support;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataLogger
{
    /// <summary>
    /// A replacement COMS port class that can handle the Therm-a-Logger USB cable
    /// </summary>
    [DebuggerDisplay("{PortName} {IsOpen} at {BaudRate},{DataBits},{Parity},{StopBits}")]
    public class CustomPort : Component
    {
        internal enum PortMode
        {
            Unknown = 0,
            Serial = 1,
            USB = 2
        }

        private System.Threading.Timer checkTimer;
        private int timerBusy;
        internal CustomPort.PortMode portMode;
        #region Class variables for Serial mode
        // These are used when the port is in simulated serial mode
        public SerialPort COMport;
        #endregion
        #region Class variables for USB (CP2101) mode
        // these are used in USB mode
        public System.IntPtr USBHandle;
        public string USBID;
        public int USBReceivedBytesThreshold;
        public Parity USBparity;
        public int USBbaudRate;
        public int USBdataBits;
        public bool USBDiscardNull;
        public StopBits USBstopBits;
        public string USBNewLine;
        // Flow control lines
        USBXpress.IOPinCharacteristics USBCTS;
        USBXpress.IOPinCharacteristics USBRTS;
        USBXpress.IOPinCharacteristics USBDTR;
        USBXpress.IOPinCharacteristics USBDSR;
        USBXpress.IOPinCharacteristics USBDCD;
        bool USBXonXoff;
        #endregion

        private SerialDataReceivedEventHandler DataReceivedHandler;
        private SerialErrorReceivedEventHandler ErrorReceivedHandler;
        private SerialPinChangedEventHandler PinChangedHandler;

        #region Constructors
        public CustomPort()
            : this("COM1")
        {
            // This runs after the chained constructor, so a parameterless instance starts in
            // Unknown mode with a closed handle of -1 even though it holds the COM1 settings.
            // IsOpen then reports false, and a property access falls through to the USB
            // branch.
            this.portMode = CustomPort.PortMode.Unknown;
            this.USBHandle = new IntPtr(-1);
            this.COMport = null;
        }

        public CustomPort(IContainer ct)
            : this("COM1")
        {
            // The container takes the component, so it is disposed together with the container.
            ct.Add(this);
        }

        public CustomPort(string portName)
            : this(portName, 19200)
        {
        }

        public CustomPort(string portName, int baudRate)
            : this(portName, baudRate, Parity.None)
        {
        }

        public CustomPort(string portName, int baudRate, Parity parity)
            : this(portName, baudRate, parity, 8)
        {
        }

        public CustomPort(string portName, int baudRate, Parity parity, int dataBits)
            : this(portName, baudRate, parity, dataBits, StopBits.One)
        {
        }

        public CustomPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            // Set up the idle callback so we check for incoming data on a timer
            this.checkTimer = new System.Threading.Timer(new TimerCallback(TimerMethod), this, Timeout.Infinite, 10);
            // The mode is chosen only by the name prefix. Any name not starting with "com" or
            // "\\.\com", case-insensitively, is treated as a USB cradle, and nothing is opened
            // until Open is called.
            if ((portName.ToLower().StartsWith("com")) ||
                (portName.ToLower().StartsWith(@"\\.\com")))
            {
                // It's a standard serial port
                this.portMode = CustomPort.PortMode.Serial;
                // We're emulating a standard serial port so create one
                this.COMport = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
                // standard serial port events
                this.COMport.DataReceived += new SerialDataReceivedEventHandler(this.FireDataReceivedEvent);
                this.COMport.ErrorReceived += new SerialErrorReceivedEventHandler(this.FireErrorReceivedEvent);
                this.COMport.PinChanged += new SerialPinChangedEventHandler(this.FirePinChangedEvent);
                // and set up our own variables regardless
                this.USBID = portName;
                this.USBparity = parity;
                this.USBbaudRate = baudRate;
                this.USBdataBits = dataBits;
                this.USBstopBits = stopBits;
                // A handle of -1 means "closed" throughout the class; IsOpen, Close and
                // DiscardInBuffer all compare against it.
                this.USBHandle = new IntPtr(-1);
            }
            else
            {
                this.portMode = CustomPort.PortMode.USB;
                // We're using the Thermalogger cable so set up the various variables
                this.USBID = portName;
                this.USBparity = parity;
                this.USBbaudRate = baudRate;
                this.USBdataBits = dataBits;
                this.USBstopBits = stopBits;
                // The handle is set to -1 to indicate the port is closed
                this.USBHandle = new IntPtr(-1);
            }
            this.USBCTS = USBXpress.IOPinCharacteristics.SI_HELD_INACTIVE;
            this.USBRTS = USBXpress.IOPinCharacteristics.SI_HELD_INACTIVE;
            this.USBDTR = USBXpress.IOPinCharacteristics.SI_HELD_INACTIVE;
            this.USBDSR = USBXpress.IOPinCharacteristics.SI_HELD_INACTIVE;
            this.USBDCD = USBXpress.IOPinCharacteristics.SI_HELD_INACTIVE;
            this.USBXonXoff = false;
            this.USBNewLine = "\r\n";
        }
        #endregion

        public static void TimerMethod(Object state)
        {
            // this gets called by the high-speed clock of this class
            // When in USB mode it checks to see if we have any new data
            // waiting for us
            if ((((CustomPort)state).DataReceivedHandler != null)
                && (((CustomPort)state).portMode == CustomPort.PortMode.USB))
            {
                int waiting;
                int i;
                int j;
                i = 0;
                j = 0;
                waiting = 0;
                // CheckRXQueue returns 0 on success; only then is the first count trusted. The
                // second out value is not used here.
                if (USBXpress.CheckRXQueue(((CustomPort)state).USBHandle, ref i, ref j) == 0)
                {
                    waiting = i;
                    if ((waiting > 0)
                        && (Interlocked.CompareExchange(ref ((CustomPort)state).timerBusy, 1, 0) == 0))
                    {
                        // In USB mode handlers receive null event args, so a shared handler must
                        // not read EventType from the args without checking for null first.
                        // A tick that arrives while the handler still runs is skipped.
                        SerialDataReceivedEventArgs args = null;
                        try
                        {
                            ((CustomPort)state).DataReceivedHandler.Invoke((CustomPort)state, args);
                        }
                        finally
                        {
                            Interlocked.Exchange(ref ((CustomPort)state).timerBusy, 0);
                        }
                    }
                }
            }
        }


        // Events are passed on to any attached event handlers via the following functions
        #region Event Firing functions
        /// <summary>
        /// Serial port found in COMport mode sees a pin change event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FirePinChangedEvent(object sender, SerialPinChangedEventArgs e)
        {
            if (PinChangedHandler != null)
            {
                PinChangedHandler(sender, e);
            }
        }

        /// <summary>
        /// Serial port finds a data error while in COMport mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FireErrorReceivedEvent(object sender, SerialErrorReceivedEventArgs e)
        {
            if (ErrorReceivedHandler != null)
            {
                ErrorReceivedHandler(sender, e);
            }
        }

        /// <summary>
        /// Serial port finds new data while in COMport mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FireDataReceivedEvent(object sender, SerialDataReceivedEventArgs e)
        {
            if (DataReceivedHandler != null)
            {
                DataReceivedHandler(sender, e);
            }
        }
        #endregion Event Firing functions

        #region Properties

        #region SerialPort properties
        /// <summary>
        /// Serial port properties - Non-Working in USB mode
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public System.IO.Stream BaseStream
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.BaseStream;
                }
                else
                {
                    throw (new NotSupportedException("The USB port code doesn't support a BaseStream"));
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(true)]
        [DefaultValue(19200)]
        [MonitoringDescription("BaudRate")]
        public int BaudRate
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.BaudRate;
                }
                else
                {
                    return this.USBbaudRate;
                }
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.BaudRate = value;
                    // The mirrored field is kept in step because Open rebuilds the SerialPort from
                    // it. DataBits, Parity, StopBits and the other setters do not update their
                    // mirrors in serial mode; Open copies those settings from the old port instead.
                    this.USBbaudRate = value;
                }
                else
                {
                    this.USBbaudRate = value;
                }
            }
        }

        /// <summary>
        /// Serial port properties - Non functional in USB mode
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool BreakState
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.BreakState;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.BreakState = (bool)value;
                }
                else
                {
                    throw (new NotSupportedException("The USB code doesn't support break state (yet!)"));
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BytesToRead
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    int bytesToRead;
                    try
                    {
                        bytesToRead = this.COMport.BytesToRead;
                    }
                    catch (Exception)
                    {
                        // Any failure, such as a closed port, is reported as zero bytes waiting
                        // rather than thrown.
                        bytesToRead = 0;
                    }
                    return bytesToRead;
                }
                else // It's in USB mode, so do the native commands
                {
                    int waiting;
                    int tosend;
                    waiting = 0;
                    tosend = 0;
                    // The return code is ignored; if the call fails, 0 is reported as waiting.
                    USBXpress.CheckRXQueue(this.USBHandle, ref waiting, ref tosend);
                    return waiting;
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BytesToWrite
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.BytesToWrite;
                }
                else // it's USB and the method doesn't exist in the library
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CDHolding
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.CDHolding;
                }
                else
                {
                    USBXpress.ModemStatus ms = new USBXpress.ModemStatus();
                    USBXpress.GetModemStatus(this.USBHandle, ref ms);
                    return ms.DCDstate;
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CtsHolding
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.CtsHolding;
                }
                else
                {
                    USBXpress.ModemStatus ms = new USBXpress.ModemStatus();
                    USBXpress.GetModemStatus(this.USBHandle, ref ms);
                    return ms.CTSstate;
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(true)]
        [DefaultValue(8)]
        [MonitoringDescription("DataBits")]
        public int DataBits
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.DataBits;
                }
                else
                {
                    return this.USBdataBits;
                }
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.DataBits = value;
                }
                else
                {
                    this.USBdataBits = value;
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(true)]
        [DefaultValue(false)]
        [MonitoringDescription("DiscardNull")]
        public bool DiscardNull
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.DiscardNull;
                }
                else
                {
                    return this.USBDiscardNull;
                }
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.DiscardNull = value;
                }
                else
                {
                    this.USBDiscardNull = value;
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DsrHolding
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.DsrHolding;
                }
                else
                {
                    USBXpress.ModemStatus ms = new USBXpress.ModemStatus();
                    USBXpress.GetModemStatus(this.USBHandle, ref ms);
                    return ms.DSRstate;
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(true)]
        [DefaultValue(false)]
        [MonitoringDescription("DtrEnable")]
        public bool DtrEnable
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.DtrEnable;
                }
                // otherwise we need to fetch it from the USB cable
                USBXpress.ModemStatus ms = new USBXpress.ModemStatus();
                USBXpress.GetModemStatus(this.USBHandle, ref ms);
                return ms.DTRstate;
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.DtrEnable = (bool)value;
                }
                else // set the USB lines
                {
                    if (value == true)
                    {
                        this.USBDTR = USBXpress.IOPinCharacteristics.SI_HELD_ACTIVE;
                    }
                    else
                    {
                        this.USBDTR = USBXpress.IOPinCharacteristics.SI_HELD_INACTIVE;
                    }
                    // All five line settings and XON/XOFF are resent together, so the cached
                    // fields must hold the current state of every other line.
                    USBXpress.SetFlowControl
                    (this.USBHandle,
                    this.USBCTS,
                    this.USBRTS,
                    this.USBDTR,
                    this.USBDSR,
                    this.USBDCD,
                    this.USBXonXoff
                    );
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [MonitoringDescription("Encoding")]
        public System.Text.Encoding Encoding
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.Encoding;
                }
                else
                {
                    // In USB mode this always reports ASCII, and assignments are silently ignored.
                    return new System.Text.ASCIIEncoding();
                }
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.Encoding = value;
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(true)]
        [MonitoringDescription("Handshake")]
        public Handshake Handshake
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.Handshake;
                }
                else
                {
                    return Handshake.None;
                }
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.Handshake = value;
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(false)]
        public bool IsOpen
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.IsOpen;
                }
                else
                {
                    // In USB mode a closed port is marked only by a handle of -1; any other value,
                    // including zero, counts as open.
                    return (this.USBHandle != new IntPtr(-1));
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(false)]
        [DefaultValue("\r\n")]
        [MonitoringDescription("NewLine")]
        public string NewLine
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.NewLine;
                }
                else
                {
                    return this.USBNewLine;
                }
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.NewLine = value;
                }
                else
                {
                    this.USBNewLine = value;
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(true)]
        [MonitoringDescription("Parity")]
        public Parity Parity
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.Parity;
                }
                else
                {
                    return USBparity;
                }
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.Parity = value;
                }
                else
                {
                    USBparity = value;
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(true)]
        [DefaultValue(63)]
        [MonitoringDescription("ParityReplace")]
        public byte ParityReplace
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.ParityReplace;
                }
                else
                {
                    return 63; // ascii "?"
                }
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.ParityReplace = value;
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// Read the port name
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(true)]
        [DefaultValue("COM1")]
        [MonitoringDescription("PortName")]
        public string PortName
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.PortName;
                }
                else
                {
                    return this.USBID;
                }
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.PortName = value;
                    // The name is mirrored because Open picks the mode and builds the port from
                    // USBID.
                    this.USBID = value;
                }
                else
                {
                    this.USBID = value;
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(true)]
        [DefaultValue(4096)]
        [MonitoringDescription("ReadBufferSize")]
        public int ReadBufferSize
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.ReadBufferSize;
                }
                else
                {
                    // Design mode returns the default so the designer can show the property; at
                    // run time USB mode throws.
                    if (this.DesignMode == true)
                    {
                        return 4096;
                    }
                    else
                    {
                        throw (new NotSupportedException("USBXpress doesn't let you vary the buffer size"));
                    }
                }
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.ReadBufferSize = value;
                }
                else
                {
                    if (this.DesignMode == true)
                    {
                        return;
                    }
                    else
                    {
                        throw (new NotSupportedException("USBXpress doesn't let you vary the buffer size"));
                    }
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(true)]
        [DefaultValue(-1)]
        [MonitoringDescription("ReadTimeout")]
        public int ReadTimeout
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.ReadTimeout;
                }
                else
                {
                    uint write = 0;
                    uint read = 0;
                    // USB timeouts are read and written through calls that take no handle, so they
                    // apply to the driver library as a whole, not to this instance.
                    USBXpress.GetTimeouts(ref read, ref write);
                    return ((int)(read));
                }
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.ReadTimeout = value;
                }
                else
                {
                    uint write = 0;
                    uint read = 0;
                    USBXpress.GetTimeouts(ref read, ref write);
                    // A negative value such as -1 (infinite) is cast to uint, so -1 becomes
                    // 0xFFFFFFFF.
                    read = (uint)value;
                    USBXpress.SetTimeouts(read, write);
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(true)]
        [DefaultValue(1)]
        [MonitoringDescription("ReceivedBytesThreshold")]
        public int ReceivedBytesThreshold
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.ReceivedBytesThreshold;
                }
                else
                {
                    return USBReceivedBytesThreshold;
                }
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.ReceivedBytesThreshold = value;
                }
                else
                {
                    USBReceivedBytesThreshold = value;
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(true)]
        [DefaultValue(false)]
        [MonitoringDescription("RtsEnable")]
        public bool RtsEnable
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.RtsEnable;
                }
                else
                {
                    USBXpress.ModemStatus ms = new USBXpress.ModemStatus();
                    USBXpress.GetModemStatus(this.USBHandle, ref ms);
                    return ms.RTSstate;
                }
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.RtsEnable = value;
                }
                else
                {
                    if (value == true)
                    {
                        this.USBRTS = USBXpress.IOPinCharacteristics.SI_HELD_ACTIVE;
                    }
                    else
                    {
                        this.USBRTS = USBXpress.IOPinCharacteristics.SI_HELD_INACTIVE;
                    }
                    // Same as DtrEnable: every cached line setting is reapplied at once, so the
                    // cache has to stay in step with the device.
                    USBXpress.SetFlowControl
                    (this.USBHandle,
                    this.USBCTS,
                    this.USBRTS,
                    this.USBDTR,
                    this.USBDSR,
                    this.USBDCD,
                    this.USBXonXoff
                    );
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(true)]
        [MonitoringDescription("StopBits")]
        public StopBits StopBits
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.StopBits;
                }
                else
                {
                    return this.USBstopBits;
                }
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.StopBits = value;
                }
                else
                {
                    this.USBstopBits = value;
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(true)]
        [DefaultValue(2048)]
        [MonitoringDescription("WriteBufferSize")]
        public int WriteBufferSize
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.WriteBufferSize;
                }
                else // it's USB and the method doesn't exist in the library
                {
                    // At run time USB mode throws; only the designer gets the default of 2048.
                    if (this.DesignMode == false)
                    {
                        throw (new NotSupportedException("The USBXpress subsystem doesn't support this"));
                    }
                    else
                    {
                        return (2048);
                    }
                }
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.WriteBufferSize = value;
                }
                else // USB mode doesn't let you do this
                {
                    if (this.DesignMode == false)
                    {
                        throw (new NotSupportedException("The USBXpress subsystem doesn't support this"));
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Serial port properties
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [Browsable(true)]
        [DefaultValue(-1)]
        [MonitoringDescription("WriteTimeout")]
        public int WriteTimeout
        {
            get
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    return this.COMport.WriteTimeout;
                }
                else
                {
                    uint write = 0;
                    uint read = 0;
                    USBXpress.GetTimeouts(ref read, ref write);
                    return ((int)write);
                }
            }
            set
            {
                if (this.portMode == CustomPort.PortMode.Serial)
                {
                    this.COMport.WriteTimeout = value;
                }
                else // Do the USB stuff
                {
                    uint write = 0;
                    uint read = 0;
                    USBXpress.GetTimeouts(ref read, ref write);
                    // Same conversion as ReadTimeout: -1 becomes 0xFFFFFFFF. The read timeout is
                    // fetched first so that it is written back unchanged.
                    write = (uint)value;
                    USBXpress.SetTimeouts(read, write);
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Serial port event; when data is received
        /// </summary>
        [MonitoringDescription("SerialDataReceived")]
        public event SerialDataReceivedEventHandler DataReceived
        {
            add
            {
                SerialDataReceivedEventHandler _DataReceivedHandler;
                SerialDataReceivedEventHandler _DataReceivedHandler2 = this.DataReceivedHandler;
                do
                {
                    _DataReceivedHandler = _DataReceivedHandler2;
                    SerialDataReceivedEventHandler _DataReceivedHandler3 = (SerialDataReceivedEventHandler)Delegate.Combine(_DataReceivedHandler, value);
                    // Lock-free add: retry until no other thread has changed the delegate between
                    // the read and the exchange.
                    _DataReceivedHandler2 = Interlocked.CompareExchange(ref this.DataReceivedHandler, _DataReceivedHandler3, _DataReceivedHandler);
                } while ((_DataReceivedHandler2 != _DataReceivedHandler));
            }
            remove
            {
                SerialDataReceivedEventHandler _DataReceivedHandler;
                SerialDataReceivedEventHandler _DataReceivedHandler2 = this.DataReceivedHandler;
                do
                {
                    _DataReceivedHandler = _DataReceivedHandler2;
                    SerialDataReceivedEventHandler _DataReceivedHandler3 = (SerialDataReceivedEventHandler)Delegate.Remove(_DataReceivedHandler, value);
                    _DataReceivedHandler2 = Interlocked.CompareExchange(ref this.DataReceivedHandler, _DataReceivedHandler3, _DataReceivedHandler);
                } while ((_DataReceivedHandler2 != _DataReceivedHandler));
            }
        }

        /// <summary>
        /// Serial port event; when there's an error in the incoming data
        /// </summary>
        [MonitoringDescription("SerialErrorReceived")]
        public event SerialErrorReceivedEventHandler ErrorReceived
        {
            add
            {
                SerialErrorReceivedEventHandler _ErrorReceivedHandler;
                SerialErrorReceivedEventHandler _ErrorReceivedHandler2 = this.ErrorReceivedHandler;
                do
                {
                    _ErrorReceivedHandler = _ErrorReceivedHandler2;
                    SerialErrorReceivedEventHandler _ErrorReceivedHandler3 = (SerialErrorReceivedEventHandler)Delegate.Combine(_ErrorReceivedHandler, value);
                    _ErrorReceivedHandler2 = Interlocked.CompareExchange(ref this.ErrorReceivedHandler, _ErrorReceivedHandler3, _ErrorReceivedHandler);
                } while ((_ErrorReceivedHandler2 != _ErrorReceivedHandler));
            }
            remove
            {
                SerialErrorReceivedEventHandler _ErrorReceivedHandler;
                SerialErrorReceivedEventHandler _ErrorReceivedHandler2 = this.ErrorReceivedHandler;
                do
                {
                    _ErrorReceivedHandler = _ErrorReceivedHandler2;
                    SerialErrorReceivedEventHandler _ErrorReceivedHandler3 = (SerialErrorReceivedEventHandler)Delegate.Remove(_ErrorReceivedHandler, value);
                    _ErrorReceivedHandler2 = Interlocked.CompareExchange(ref this.ErrorReceivedHandler, _ErrorReceivedHandler3, _ErrorReceivedHandler);
                } while ((_ErrorReceivedHandler2 != _ErrorReceivedHandler));
            }
        }

        /// <summary>
        /// Serial port event; when one of the control pin states changes eg CTS goes high
        /// </summary>
        [MonitoringDescription("SerialPinChanged")]
        public event SerialPinChangedEventHandler PinChanged
        {
            add
            {
                SerialPinChangedEventHandler _PinChangedHandler;
                SerialPinChangedEventHandler _PinChangedHandler2 = this.PinChangedHandler;
                do
                {
                    _PinChangedHandler = _PinChangedHandler2;
                    SerialPinChangedEventHandler _PinChangedHandler3 = (SerialPinChangedEventHandler)Delegate.Combine(_PinChangedHandler, value);
                    _PinChangedHandler2 = Interlocked.CompareExchange(ref this.PinChangedHandler, _PinChangedHandler3, _PinChangedHandler);
                } while ((_PinChangedHandler2 != _PinChangedHandler));
            }
            remove
            {
                SerialPinChangedEventHandler _PinChangedHandler;
                SerialPinChangedEventHandler _PinChangedHandler2 = this.PinChangedHandler;
                do
                {
                    _PinChangedHandler = _PinChangedHandler2;
                    SerialPinChangedEventHandler _PinChangedHandler3 = (SerialPinChangedEventHandler)Delegate.Remove(_PinChangedHandler, value);
                    _PinChangedHandler2 = Interlocked.CompareExchange(ref this.PinChangedHandler, _PinChangedHandler3, _PinChangedHandler);
                } while ((_PinChangedHandler2 != _PinChangedHandler));
            }
        }
        #endregion
        #endregion

        #region Methods

        #region Serial port methods
        /// <summary>
        /// Serial port method
        /// </summary>
        public void Close()
        {
            // do nothing if we're being asked to close a null port
            if (this == null)
            {
                return;
            }
            // Work out which method to call
            if (this.portMode == CustomPort.PortMode.Serial)
            {
                // call the serial port CLOSE
                if (this.COMport.IsOpen == true)
                {
                    try
                    {
                        this.COMport.Close();
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
                // Handlers are detached even when the port was already closed; removing a handler
                // that is not attached has no effect.
                this.COMport.DataReceived -= new SerialDataReceivedEventHandler(this.FireDataReceivedEvent);
                this.COMport.ErrorReceived -= new SerialErrorReceivedEventHandler(this.FireErrorReceivedEvent);
                this.COMport.PinChanged -= new SerialPinChangedEventHandler(this.FirePinChangedEvent);
            }
            else // USB emulation of the functions using USBXpress
            {
                // The lock stops Close from racing another Close on the same instance while the
                // handle is released.
                lock (this)
                {
                    // decide if we have an open port
                    IntPtr invalidhandle = new IntPtr(-1);
                    if (this.USBHandle != invalidhandle)
                    {
                        try
                        {
                            // An SEH exception from the native close is swallowed, and the handle
                            // is marked closed whatever the native call did.
                            USBXpress.Close(ref USBHandle);
                        }
                        catch (System.Runtime.InteropServices.SEHException)
                        {
                        }
                        this.USBHandle = invalidhandle;
                    }
                    this.checkTimer.Change(System.Threading.Timeout.Infinite, 10);
                    // Mode is reset to Unknown. Open must see a name prefix of "com" or "cradle"
                    // to choose a mode again.
                    this.portMode = CustomPort.PortMode.Unknown;
                }
            }
        }

        /// <summary>
        /// Serial port method
        /// </summary>
        public void DiscardInBuffer()
        {
            if (this.portMode == CustomPort.PortMode.Serial)
            {
                try
                {
                    this.COMport.DiscardInBuffer();
                }
                catch (System.InvalidOperationException)
                {
                    return;
                }
            }
            else // it's USB
            {
                // An unopened USB port throws InvalidOperationException, matching SerialPort,
                // whereas the serial branch above swallows that same exception.
                if (this.USBHandle == new IntPtr(-1)) // port isn't open
                {
                    throw (new System.InvalidOperationException()); // tell the calling code that they need to open the port
                }
                USBXpress.FlushBuffers(this.USBHandle, /* Tx */false, /* Rx */ true);
            }
        }

        /// <summary>
        /// Serial port method
        /// </summary>
        public void DiscardOutBuffer()
        {
            if (this.portMode == CustomPort.PortMode.Serial)
            {
                try
                {
                    this.COMport.DiscardOutBuffer();
                }
                catch (System.InvalidOperationException)
                {
                    return;
                }
            }
            else // it's USB
            {
                // There is no open check here, unlike DiscardInBuffer; a closed handle of -1 is
                // passed straight to the native call.
                USBXpress.FlushBuffers(this.USBHandle, /* Tx */true, /* Rx */ false);
            }
        }

        /// <summary>
        /// Serial port method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The poll timer is stopped in every mode and an open USB handle is closed. The timer
            // is kept, since callers open a disposed port again (Open restarts it).
            this.checkTimer.Change(Timeout.Infinite, 10);
            if (this.portMode == CustomPort.PortMode.Serial)
            {
                this.COMport.Dispose();
                this.COMport = null;
                this.portMode = CustomPort.PortMode.Unknown;
            }
            else
            {
                this.Close();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Serial port method
        /// </summary>
        /// <returns></returns>
        public string[] PortNames
        {
            get
            {
                return GetPortNames();
            }
        }

        public static string[] GetPortNames()
        {
            List<string> names = new List<string>();

            // start off by asking the standard system for which ports are available
            names.AddRange(SerialPort.GetPortNames());

            // now ask the USBXpress system for its list
            int n = 0;

            USBXpress.GetNumberOfDevices(ref n);
            for (int i = 0; i < n; i++)
            {
                // get the product ID first
                // One chunk of 256 (mono copies a native string back only into a single-chunk builder).
                StringBuilder pID = new StringBuilder(256);

                // The StringBuilder is resized to 256 before each query so the native call has
                // room to write. The returned hexadecimal ID is then parsed, and a string that is
                // not valid hex throws from int.Parse.
                pID.Length = 256;
                if (USBXpress.GetProductString(i, ref pID, USBXpress.WhatToReturn.SI_RETURN_PID) == 0)
                {
                    // got a product ID - get the vendor ID next
                    int productID = int.Parse(pID.ToString(), System.Globalization.NumberStyles.HexNumber);
                    pID.Length = 256;
                    if (USBXpress.GetProductString(i, ref pID, USBXpress.WhatToReturn.SI_RETURN_VID) == 0)
                    {
                        // got a vendor ID - check for the one
                        int vendorID = int.Parse(pID.ToString(), System.Globalization.NumberStyles.HexNumber);
                        pID.Length = 256;
                        if (USBXpress.GetProductString(i, ref pID, USBXpress.WhatToReturn.SI_RETURN_SERIAL_NUMBER) == 0)
                        {
                            // got a serial number - check for the one
                            if ((vendorID == 0x10C4)
                                && (productID == 0x8213))
                            {
                                // got our little cradle thing
                                StringBuilder portname = new StringBuilder();
                                portname.Append("Cradle ");
                                portname.Append(pID.ToString());
                                names.Add(portname.ToString());
                            }
                            // << end of check for the cradle
                        }
                        // << end of serial number stored in portname
                    }
                }
            }
            return (names.ToArray());
        }

        /// <summary>
        /// Serial port method
        /// </summary>
        public void Open()
        {
            // Work out what type it is
            if (this.USBID.ToLower().StartsWith("com"))
            {
                this.portMode = CustomPort.PortMode.Serial;
            }
            else if (this.USBID.ToLower().StartsWith("cradle"))
            {
                this.portMode = CustomPort.PortMode.USB;
            }
            else
            {
                this.portMode = CustomPort.PortMode.Unknown;
            }
            // now start acting on this
            // Open USB and Serial emulation mode
            if (this.portMode == CustomPort.PortMode.Serial) // it's a real serial port - refresh it incase it's been closed
            {
                // A new SerialPort is built on every Open; settings made directly on the old
                // COMport object are copied across, and name and baud rate come from the mirrors.
                SerialPort previous = this.COMport;
                this.COMport = null;
                this.COMport = new SerialPort(this.USBID, this.USBbaudRate, this.USBparity, this.USBdataBits, this.USBstopBits);
                if (previous != null)
                {
                    this.COMport.DataBits = previous.DataBits;
                    this.COMport.Parity = previous.Parity;
                    this.COMport.StopBits = previous.StopBits;
                    this.COMport.Handshake = previous.Handshake;
                    this.COMport.ReadTimeout = previous.ReadTimeout;
                    this.COMport.WriteTimeout = previous.WriteTimeout;
                    this.COMport.DtrEnable = previous.DtrEnable;
                    this.COMport.RtsEnable = previous.RtsEnable;
                }
                this.COMport.DataReceived += new SerialDataReceivedEventHandler(this.FireDataReceivedEvent);
                this.COMport.ErrorReceived += new SerialErrorReceivedEventHandler(this.FireErrorReceivedEvent);
                this.COMport.PinChanged += new SerialPinChangedEventHandler(this.FirePinChangedEvent);
                try
                {
                    this.COMport.Open();
                }
                catch (UnauthorizedAccessException)
                {
                    throw (new IOException("Port busy"));
                }
                catch (Exception)
                {
                    throw (new IOException("Port busy"));
                }
            }
            else // it's last....the funny USB cable thing that does the serial emulation!
            {
                // The port number (1 - x) isn't the same between the SerialPort class and the USBxpress class
                // so we need to work out which device number is registered to the USBXpress system for the
                // same device (if we can find it).  We do this by looking for
                // the serial number in the list of devices
                // One chunk of 256 (mono copies a native string back only into a single-chunk builder).
                StringBuilder serialnem = new StringBuilder(256);
                int n = 0;
                bool found = false;
                int indexn = -1;

                USBXpress.GetNumberOfDevices(ref n);
                for (int i = 0; i < n; i++)
                {
                    // The buffer length is reset before every query so that the native call has
                    // 256 characters to write into, whatever an earlier call left behind.
                    serialnem.Length = 256;
                    if (USBXpress.GetProductString(i,
                    ref serialnem,
                    USBXpress.WhatToReturn.SI_RETURN_SERIAL_NUMBER) == 0)
                    {
                        // we found a port....is it ours?
                        if (this.USBID.EndsWith(serialnem.ToString()))
                        {
                            // yes - found it
                            found = true;
                            indexn = i;
                            break;
                        }
                    }
                }
                if (found == true)
                {
                    // Open the port and open the communications flow
                    bool PortOpenOk = false;
                    // The three calls short-circuit in order: baud rate and line control are
                    // applied only after Open returns 0, and any non-zero result leaves PortOpenOk
                    // false. A handle that Open filled in before a later step failed is not closed
                    // here, so USBHandle may no longer be -1 even though "Port busy" is thrown.
                    if (
                    (USBXpress.Open(indexn, ref USBHandle) == 0) &&
                    (USBXpress.SetBaudRate(USBHandle, this.USBbaudRate) == 0) &&
                    (USBXpress.SetLineControl(USBHandle, this.USBstopBits, this.USBparity, (byte)this.USBdataBits) == 0)
                    )
                    {
                        // port is fully open
                        PortOpenOk = true;
                    }
                    if (PortOpenOk == false) // one of the above functions failed - the port isn't open
                    {
                        throw (new IOException("Port busy"));
                    }
                    else // the ports are ok
                    {
                        // turn on the idleTimer from now to save the port being accessed before it's open
                        this.checkTimer.Change(0, 10);
                        return;
                    }
                }
                else
                {
                    // Port not found
                    throw new ArgumentException("port not found: " + this.USBID);
                }
            }
        }

        /// <summary>
        /// Serial port method
        /// Read a byte array
        /// </summary>
        /// <param name="buffer">byte array</param>
        /// <param name="offset">start at element n</param>
        /// <param name="count">how many bytes</param>
        /// <returns>how many bytes are returned</returns>
        public int Read(byte[] buffer, int offset, int count)
        {
            // work out which type to call
            int returned;
            if (this.portMode == CustomPort.PortMode.Serial)
            {
                returned = this.COMport.Read(buffer, offset, count);
                // The trace dumps the full requested range, not only the bytes actually read, so
                // the trailing bytes may be stale buffer content.
                Trace.WriteLine(System.BitConverter.ToString(buffer, offset, count));
                return returned;
            }
            else
            {
                // Use the USB system and read the bytes into a local byte array
                byte[] Bytes = new byte[count];
                int BytesRead = 0;
                USBXpress.Read(this.USBHandle, out Bytes, count, ref BytesRead);
                // then copy it to the array that the user has given us
                System.Array.Copy(Bytes, 0, buffer, offset, BytesRead);
                Bytes = null;
                return BytesRead;
            }
        }

        /// <summary>
        /// Serial port method
        /// Read a character array
        /// </summary>
        /// <param name="buffer">Char array to be filled</param>
        /// <param name="offset">Where to start filling the array at</param>
        /// <param name="count">How many characters are to be read</param>
        /// <returns>how many characters were read</returns>
        public int Read(char[] buffer, int offset, int count)
        {
            // work out which type to call
            if (this.portMode == CustomPort.PortMode.Serial)
            {
                return this.COMport.Read(buffer, offset, count);
            }
            else
            {
                // Use the USB system and read the bytes into a local byte array
                byte[] Bytes = new byte[count];
                int BytesRead = 0;
                USBXpress.Read(this.USBHandle, out Bytes, count, ref BytesRead);
                // then copy it to the array that the user has given us
                for (int i = 0; i < BytesRead; i++)
                {
                    // Each byte is widened directly to a char, which is a Latin-1 style mapping
                    // that ignores the Encoding property.
                    buffer[offset + i] = (char)Bytes[i];
                }
                Bytes = null;
                return BytesRead;
            }
        }

        /// <summary>
        /// Serial port method
        /// Read a single byte from the incoming data stream
        /// </summary>
        /// <returns>The read result as a signed int</returns>
        public int ReadByte()
        {
            // work out which type to call
            if (this.portMode == CustomPort.PortMode.Serial)
            {
                // ReadByte reopens a closed serial port on its own; no other read does this.
                if (this.COMport.IsOpen == false)
                {
                    this.COMport.Open();
                }
                return this.COMport.ReadByte();
            }
            else
            {
                // Use the USB system and read the bytes into a local byte array
                byte[] Bytes = new byte[1];
                int BytesRead = 0;
                USBXpress.Read(this.USBHandle, out Bytes, 1, ref BytesRead);
                // The length check follows the array the native read returned, not BytesRead, so a
                // zero-byte read may still return a stale or zero byte instead of throwing.
                if (Bytes.Length > 0)
                {
                    return (Bytes[0]);
                }
                else
                {
                    throw (new InvalidOperationException("No Data to return"));
                }
            }
        }

        /// <summary>
        /// Serial port method
        /// Read a single character from the incoming data stream
        /// </summary>
        /// <returns>The read result as a signed int</returns>
        public int ReadChar()
        {
            // work out which type to call
            if (this.portMode == CustomPort.PortMode.Serial)
            {
                return this.COMport.ReadChar();
            }
            else
            {
                // Use the USB system and read the bytes into a local byte array
                byte[] Bytes = new byte[1];
                int BytesRead = 0;
                USBXpress.Read(this.USBHandle, out Bytes, 1, ref BytesRead);
                // An empty read reports that there is no data, as ReadByte does.
                if (BytesRead > 0)
                {
                    return (Bytes[0]);
                }
                else
                {
                    throw (new InvalidOperationException("No Data to return"));
                }
            }
        }

        /// <summary>
        /// Serial port method
        /// Read all the available characters from the incoming data stream
        /// </summary>
        /// <returns>The characters read as a string</returns>
        public string ReadExisting()
        {
            if (this.portMode == CustomPort.PortMode.Serial)
            {
                return this.COMport.ReadExisting();
            }
            else
            {
                // Use the USB system and read the bytes into a local byte array
                int BytesWaiting = 0;
                int Unimportant = 0;
                // find out how many bytes are waiting
                USBXpress.CheckRXQueue(this.USBHandle, ref BytesWaiting, ref Unimportant);
                // return early if there aren't any
                if (BytesWaiting == 0)
                {
                    return "";
                }
                byte[] Bytes = new byte[BytesWaiting];
                int BytesRead = 0;
                USBXpress.Read(this.USBHandle, out Bytes, BytesWaiting, ref BytesRead);
                // Bytes are decoded as ASCII; values above 127 become '?'.
                return System.Text.Encoding.ASCII.GetString(Bytes, 0, BytesRead);
            }
        }

        /// <summary>
        /// Serial port method
        /// Read a line from the incoming data stream
        /// </summary>
        /// <returns>The line read</returns>
        public string ReadLine()
        {
            // work out which type to call
            if (this.portMode == CustomPort.PortMode.Serial)
            {
                return this.COMport.ReadLine();
            }
            else // this doesn't exist for USB so we return an empty string
            {
                // In USB mode ReadLine and ReadTo never block or read; they always return an empty
                // string.
                return "";
            }
        }

        /// <summary>
        /// Serial port method
        /// Read data until we hit a string value
        /// </summary>
        /// <returns>The data read</returns>
        public string ReadTo(string value)
        {
            // work out which type to call
            if (this.portMode == CustomPort.PortMode.Serial)
            {
                return this.COMport.ReadTo(value);
            }
            else // this doesn't exist for USB so we return an empty string
            {
                return "";
            }
        }

        /// <summary>
        /// Serial port method
        /// </summary>
        /// <param name="text"></param>
        public void Write(string text)
        {
            // work out which type to call
            if (this.portMode == CustomPort.PortMode.Serial)
            {
                this.COMport.Write(text);
                Trace.WriteLine("W_" + text);
                return;
            }
            else
            {
                // Use the USB system
                int bw = 0;
                // Text is sent as ASCII, so characters outside 0-127 become '?'. The count of
                // bytes written is not checked.
                USBXpress.Write(this.USBHandle, System.Text.Encoding.ASCII.GetBytes(text), ref bw);
            }
        }

        /// <summary>
        /// Serial port method
        /// Write an array of bytes to the port
        /// </summary>
        /// <param name="buffer">Array of bytes</param>
        /// <param name="offset">Which byte to start at</param>
        /// <param name="count">How many bytes to send</param>
        public void Write(byte[] buffer, int offset, int count)
        {
            // work out which type to call
            if (this.portMode == CustomPort.PortMode.Serial)
            {
                this.COMport.Write(buffer, offset, count);
                // The trace dumps the whole buffer, not only the offset and count range that was
                // sent.
                Trace.WriteLine(BitConverter.ToString(buffer));
            }
            else
            {
                // get the right bytes for the USB calldown
                byte[] TheBytes = new byte[count];
                Array.Copy(buffer, offset, TheBytes, 0, count);
                // Now do the USB calldown
                int nbyteswritten = 0;
                USBXpress.Write(this.USBHandle, TheBytes, ref nbyteswritten);
            }
        }

        /// <summary>
        /// Serial port method
        /// Write an array of characters to the port
        /// </summary>
        /// <param name="buffer">Array of chars</param>
        /// <param name="offset">Which char to start at</param>
        /// <param name="count">How many chars to send</param>
        public void Write(char[] buffer, int offset, int count)
        {
            if (this.portMode == CustomPort.PortMode.Serial)
            {
                this.COMport.Write(buffer, offset, count);
                StringBuilder output = new StringBuilder();
                // The trace walks the entire array, ignoring offset and count, and truncates each
                // char to its low byte.
                foreach (char c in buffer)
                {
                    output.Append(((byte)c).ToString("X2"));
                }
                Trace.WriteLine("WC" + output.ToString());
            }
            else
            {
                // it's USB - get the right chars for the USB calldown
                byte[] TheBytes = new byte[count];
                for (int i = 0; i < count; i++)
                {
                    // Each char is narrowed to its low byte, so characters above 255 lose their
                    // high byte.
                    TheBytes[i] = (byte)buffer[offset + i];
                }
                // Now do the USB calldown
                int nbyteswritten = 0;
                USBXpress.Write(this.USBHandle, TheBytes, ref nbyteswritten);
            }
        }

        /// <summary>
        /// Serial port method
        /// </summary>
        /// <param name="text"></param>
        public void WriteLine(string text)
        {
            // work out which type to call
            if (this.portMode == CustomPort.PortMode.Serial)
            {
                this.COMport.WriteLine(text);
                Trace.WriteLine("WL" + text);
            }
            else
            {
                // construct the right array of bytes, including the terminator
                byte[] tosend;
                // make the required array big enough.  Each character is 1 byte
                tosend = new byte[((text.Length + this.NewLine.Length))];
                // now copy the text into it
                Array.Copy(System.Text.Encoding.ASCII.GetBytes(text), tosend, System.Text.Encoding.ASCII.GetByteCount(text));
                // and add the new line at the end
                Array.Copy(System.Text.Encoding.ASCII.GetBytes(this.NewLine), 0, tosend, System.Text.Encoding.ASCII.GetByteCount(text),
                System.Text.Encoding.ASCII.GetByteCount(this.NewLine));
                // Now do the USB calldown
                int nbyteswritten = 0;
                USBXpress.Write(this.USBHandle, tosend, ref nbyteswritten);
            }
        }
        // << end of Serial port write methods

        #endregion

        #endregion

    }
}
