namespace TORLANOR.ThermaDataStudio.Standard
{
    using System;
    using System.Drawing;

    using static TORLANOR.ThermaDataStudio.Document;

    using MSDataSource.AddInViews.Standard;

    using MSDataViewer.AddInViews.Standard;

    using ProbeTypeClass = MSDataSource.AddInViews.Standard.ProbeTypeClass;

    /// <summary>
    /// 	Probe Information class
    /// </summary>
    public class ProbeInformation : IProbeInformation5
    {
        private readonly int _probeID;
        private readonly String _serialNumber;
        /// <summary>
        /// Callback taking probe ID and the kind of information to get. Each nullable getter below
        /// returns null when this callback is null or when it yields null.
        /// </summary>
        internal Func<int, AdditionalInformationToGet, Object> getAdditionalInformation;
        private String _name;
        private IProbeTypeInformation _probeType;
        private Decimal _highLimit;
        private Decimal _lowLimit;
        private DateTime _lastCalibrationDate;
        private Decimal _lastReading;
        private DateTime _lastReadingTime;
        private Decimal _offset;
        private bool _connected;
        private ProbeTypeClass _class;
        private bool _forceConnected;

        /// <summary>
        /// 	constructor
        /// </summary>
        /// <param name="probeID">
        /// 	Probe Id for this probe
        /// </param>
        /// <param name="name">
        /// 	name of the probe
        /// </param>
        /// <param name="serialNumber">
        /// 	serial number for the probe
        /// </param>
        /// <param name="probeType">
        /// 	Object type for the probe
        /// </param>
        /// <param name="lastReading">
        /// 	last reading of the probe
        /// </param>
        /// <param name="lastReadingTime">
        /// 	time and date of the last reading of the probe
        /// </param>
        /// <param name="highLimit">
        /// 	high limit for the probe
        /// </param>
        /// <param name="lowLimit">
        /// 	low limit for the probe
        /// </param>
        /// <param name="offset">
        /// 	offset for the probe
        /// </param>
        /// <param name="lastCalibrationDate">
        /// 	last calibration date for this probe
        /// </param>
        /// <param name="iClass">
        /// 	class of the probe - one wire, two wire etc.
        /// </param>
        /// <param name="forceConnected">
        /// 	constant connected status of the probe
        /// </param>
        /// <param name="gai">
        /// 	Function to retrieve addition information
        /// </param>
        /// <param name="highLimitDisabled">
        /// 	is the high limit disabled on this probe
        /// </param>
        /// <param name="lowLimitDisabled">
        /// 	is the low limit disabled on this probe
        /// </param>
        public ProbeInformation(int probeID, string name, string serialNumber, IProbeTypeInformation probeType, decimal lastReading, DateTime lastReadingTime, decimal highLimit, decimal lowLimit, decimal offset, DateTime lastCalibrationDate, ProbeTypeClass iClass, bool forceConnected, Func<int, AdditionalInformationToGet, Object> gai, bool highLimitDisabled, bool lowLimitDisabled)
        {
            getAdditionalInformation = gai;
            _probeID = probeID;
            _name = name;
            _serialNumber = serialNumber;
            // A null type is replaced by the error type, so ProbeType is non-null after this
            // constructor, but the setter below accepts null.
            _probeType = probeType ?? ProbeTypeInformation.ErrorType;
            _lastReading = lastReading;
            _lastReadingTime = lastReadingTime;
            _highLimit = highLimit;
            _lowLimit = lowLimit;
            _offset = offset;
            _lastCalibrationDate = lastCalibrationDate;
            // Every probe starts out disconnected whatever forceConnected says; ForceConnected is
            // kept as a separate flag.
            _connected = false;
            _class = iClass;
            _forceConnected = forceConnected;
            HighLimitDisabled = highLimitDisabled;
            LowLimitDisabled = lowLimitDisabled;
        }

        /// <summary>
        /// 	constructor
        /// </summary>
        /// <param name="probeID">
        /// 	Probe Id for this probe
        /// </param>
        /// <param name="name">
        /// 	name of the probe
        /// </param>
        /// <param name="highLimit">
        /// 	high limit for the probe
        /// </param>
        /// <param name="lowLimit">
        /// 	low limit for the probe
        /// </param>
        /// <param name="iClass">
        /// 	class of the probe - one wire, two wire etc.
        /// </param>
        /// <param name="lowLimitDisabled">
        /// 	is the low limit disabled on this probe
        /// </param>
        /// <param name="highLimitDisabled">
        /// 	is the high limit disabled on this probe
        /// </param>
        public ProbeInformation(int probeID, string name, decimal highLimit, decimal lowLimit, ProbeTypeClass iClass, bool highLimitDisabled, bool lowLimitDisabled)
        {
            _probeID = probeID;
            _name = name;
            _highLimit = highLimit;
            _lowLimit = lowLimit;
            _probeType = ProbeTypeInformation.SpecialItem;
            _lastReading = 0;
            _class = iClass;
            _forceConnected = false;
            LowLimitDisabled = lowLimitDisabled;
            HighLimitDisabled = highLimitDisabled;
        }

        /// <summary>
        /// 	Constructor
        /// </summary>
        public ProbeInformation()
        {
        }

        #region IProbeInformation4 Members

        /// <summary>
        /// 	Probe ID
        /// </summary>
        public int iProbeID
        {
            get
            {
                return _probeID;
            }
        }

        /// <summary>
        /// 	Probe Serial Number
        /// </summary>
        public String SerialNumber
        {
            get
            {
                return _serialNumber;
            }
        }

        /// <summary>
        /// 	Probe ProbeType interface
        /// </summary>
        public IProbeTypeInformation ProbeType
        {
            get
            {
                return _probeType;
            }
            set
            {
                _probeType = value;
            }
        }

        /// <summary>
        /// 	High Limit of the probe
        /// </summary>
        public decimal HighLimit
        {
            get
            {
                return _highLimit;
            }
            set
            {
                _highLimit = value;
            }
        }

        /// <summary>
        /// 	Low Limit of the probe
        /// </summary>
        public decimal LowLimit
        {
            get
            {
                return _lowLimit;
            }
            set
            {
                _lowLimit = value;
            }
        }

        /// <summary>
        /// 	Last Calibration date of the probe
        /// </summary>
        public DateTime LastCalibrationDate
        {
            get
            {
                return _lastCalibrationDate;
            }
            set
            {
                _lastCalibrationDate = value;
            }
        }

        /// <summary>
        /// 	Last reading of the probe
        /// </summary>
        public decimal LastReading
        {
            get
            {
                return _lastReading;
            }
            set
            {
                _lastReading = value;
            }
        }

        /// <summary>
        /// 	Time of last reading of probe
        /// </summary>
        public DateTime LastReadingTime
        {
            get
            {
                return _lastReadingTime;
            }
            set
            {
                _lastReadingTime = value;
            }
        }

        /// <summary>
        /// 	Probe Name
        /// </summary>
        public String Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// 	Probe Offset
        /// </summary>
        public decimal Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
            }
        }

        /// <summary>
        /// 	int representation of the class of the probe - 1wire, 2wire, etc.
        /// </summary>
        public int ProbeTypeClass
        {
            // Same value as iClass; only iClass has a setter.
            get
            {
                return (int)_class;
            }
        }

        /// <summary>
        /// 	Is the probe connected
        /// </summary>
        public bool Connected
        {
            get
            {
                return _connected;
            }
            set
            {
                _connected = value;
            }
        }

        /// <summary>
        /// 	probe type class
        /// </summary>
        public ProbeTypeClass NativeClass
        {
            get
            {
                return _class;
            }
            set
            {
                _class = value;
            }
        }

        /// <summary>
        /// 	int form of type class
        /// </summary>
        public int iClass
        {
            get
            {
                return (int)_class;
            }
            set
            {
                // Any int is cast without a range check, so values that are not named members are
                // stored as they stand.
                _class = (ProbeTypeClass)(value);
            }
        }

        /// <summary>
        /// 	should the probe be considered connected
        /// </summary>
        public bool ForceConnected
        {
            get
            {
                return _forceConnected;
            }
            set
            {
                _forceConnected = value;
            }
        }

        #endregion

        #region IProbeInformation2 Members

        /// <summary>
        /// 	Level of the probe's RSSI
        /// </summary>
        public int? SignalStrength
        {
            get
            {
                int? result = null;
                if (getAdditionalInformation != null)
                {
                    // Cast as int?, so the callback must return an int or null. A boxed value of
                    // any other type, such as a long or short, throws InvalidCastException.
                    result = (int?)(getAdditionalInformation(iProbeID, AdditionalInformationToGet.SignalStrength));
                }
                if (result != null)
                {
                    return (int)(result);
                }
                return null;
            }
        }

        /// <summary>
        /// 	Battery level of the probe
        /// </summary>
        public int? BatteryLevel
        {
            get
            {
                int? result = null;
                if (getAdditionalInformation != null)
                {
                    // Same cast rule as SignalStrength: an int or null is required.
                    result = (int?)(getAdditionalInformation(iProbeID, AdditionalInformationToGet.BatteryLevel));
                }
                if (result != null)
                {
                    return (int)(result);
                }
                return null;
            }
        }

        /// <summary>
        /// 	is the high limit disabled?
        /// </summary>
        public bool HighLimitDisabled { get; set; }

        /// <summary>
        /// 	is the low limit disabled?
        /// </summary>
        public bool LowLimitDisabled { get; set; }

        #endregion

        #region IProbeInformation3 Members

        /// <summary>
        /// 	Measurement interval for an eBDL device
        /// </summary>
        public TimeSpan? MeasurementInterval
        {
            get
            {
                TimeSpan? result = null;
                if (getAdditionalInformation != null)
                {
                    // Each of these unbox casts needs the callback to return exactly the target
                    // type or null; anything else throws on read.
                    result = (TimeSpan?)(getAdditionalInformation(iProbeID, AdditionalInformationToGet.MeasurementInterval));
                }
                if (result != null)
                {
                    return (TimeSpan)(result);
                }
                return null;
            }
        }

        /// <summary>
        /// 	Description of access of a pipeline probe
        /// </summary>
        public string Access
        {
            get
            {
                String result = null;
                if (getAdditionalInformation != null)
                {
                    // A value that is not a string throws InvalidCastException here.
                    result = (string)(getAdditionalInformation(iProbeID, AdditionalInformationToGet.Access));
                }
                if (result != null)
                {
                    return result;
                }
                return null;
            }
        }

        /// <summary>
        /// 	Transmission interval for an eBDL device
        /// </summary>
        public TimeSpan? TransmissionInterval
        {
            get
            {
                TimeSpan? result = null;
                if (getAdditionalInformation != null)
                {
                    result = (TimeSpan?)(getAdditionalInformation(iProbeID, AdditionalInformationToGet.TransmissionInterval));
                }
                if (result != null)
                {
                    return (TimeSpan)(result);
                }
                return null;
            }
        }

        /// <summary>
        /// 	Colour of autoarchiving tab for owning instrument
        /// </summary>
        public Color? AutoArchivingColour
        {
            get
            {
                Color? result = null;
                if (getAdditionalInformation != null)
                {
                    // Color is the System.Drawing.Color struct, so the callback must return a
                    // boxed Color or null.
                    result = (Color?)(getAdditionalInformation(iProbeID, AdditionalInformationToGet.AutoArchivingColour));
                }
                if (result != null)
                {
                    return (Color)(result);
                }
                return null;
            }
        }

        /// <summary>
        /// 	is the owning instrument of the probe autoarchiving?
        /// </summary>
        public bool? IsAutoArchiving
        {
            get
            {
                Boolean? result = null;
                if (getAdditionalInformation != null)
                {
                    result = (bool?)(getAdditionalInformation(iProbeID, AdditionalInformationToGet.IsAutoArchiving));
                }
                if (result != null)
                {
                    return (bool)(result);
                }
                return null;
            }
        }

        /// <summary>
        /// 	next scheduled update for live logs
        /// </summary>
        public DateTime? NextUpdateDue
        {
            get
            {
                DateTime? result = null;
                if (getAdditionalInformation != null)
                {
                    // The DateTime is returned as stored; its Kind is not checked or converted.
                    result = (DateTime?)(getAdditionalInformation(iProbeID, AdditionalInformationToGet.NextUpdateDue));
                }
                if (result != null)
                {
                    return (DateTime)(result);
                }
                return null;
            }
        }

        /// <summary>
        /// 	Name of archived instrument
        /// </summary>
        public string InstrumentName
        {
            get
            {
                String result = null;
                if (getAdditionalInformation != null)
                {
                    result = (string)(getAdditionalInformation(iProbeID, AdditionalInformationToGet.InstrumentName));
                }
                if (result != null)
                {
                    return result;
                }
                return null;
            }
        }

        #endregion

        #region IProbeInformation5 Members

        /// <summary>
        /// 	Maximum reading to record from owning instrument (non-DL).
        /// </summary>
        public decimal? DisplayedMaximum
        {
            get
            {
                decimal? result = null;
                if (getAdditionalInformation != null)
                {
                    // A double or int returned by the callback throws here; only a decimal or null
                    // unboxes as decimal?.
                    result = (decimal?)(getAdditionalInformation(iProbeID, AdditionalInformationToGet.DisplayedMaximum));
                }
                if (result != null)
                {
                    return (decimal)(result);
                }
                return null;
            }
        }

        /// <summary>
        /// 	Minimum reading to record from owning instrument (non-DL).
        /// </summary>
        public decimal? DisplayedMinimum
        {
            get
            {
                decimal? result = null;
                if (getAdditionalInformation != null)
                {
                    result = (decimal?)(getAdditionalInformation(iProbeID, AdditionalInformationToGet.DisplayedMinimum));
                }
                if (result != null)
                {
                    return (decimal)(result);
                }
                return null;
            }
        }

        #endregion
    }
}
