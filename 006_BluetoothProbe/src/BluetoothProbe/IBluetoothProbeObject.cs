/*
 * Defines the contract for Bluetooth-capable probe objects, along with the enums it uses.
 * Implementers raise property-change events for calibration, battery, firmware and per-sensor
 * settings. They also turn those settings into byte structures and read them back. A
 * DetailsToUpdate flag set selects which details a structure carries, and a sequence number is
 * passed alongside it. SensorTypes and Units give names to the numeric codes behind the sensor
 * type and unit properties.
 */
using System;
using System.ComponentModel;

using Calibration_Software;

namespace BluetoothProbe
{
    /// <summary>
    /// This interface is the objects that are common to all versions of BlueTherm probe that are capable of Bluetooth Communications
    /// </summary>
    internal interface IBluetoothProbeObject : INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// The Category and Description attributes group and caption these properties when they are
        /// shown in a PropertyGrid.
        /// </summary>
        [Category("Probe Configuration"), Description("The AtoD reading at -40°C")]
        UInt16 MinusFortyCal
        {
            get;
            set;
        }

        [Category("Probe Configuration"), Description("The AtoD reading at 150°C")]
        UInt16 OneFiftyCal
        {
            get;
            set;
        }

        [Category("Probe Configuration"), Description("The date and time that the probe was calibrated")]
        DateTime CalibratedAt
        {
            get;
        }

        [Category("Probe Configuration"), Description("The date and time that the probe was calibrated - as bytes")]
        String CalibratedAtAsBytes
        {
            get;
        }

        [Category("Probe Configuration"), Description("The serial Number of the probe")]
        String SerialNumber
        {
            get;
            set;
        }

        /// <summary>
        /// With no Category or Description, a PropertyGrid lists this property under its default
        /// category with no caption.
        /// </summary>
        decimal BatteryTemperature
        {
            get;
            set;
        }

        decimal BatteryVoltage
        {
            get;
            set;
        }

        [Category("Probe Configuration"), Description("The version of the firmware in the probe")]
        Version FirmwareVersion
        {
            get;
        }

        [Category("Sensor 1"), Description("The high limit for sensor 1")]
        decimal Sensor1HighLimit
        {
            get;
            set;
        }

        [Category("Sensor 1"), Description("The low limit for sensor 1")]
        decimal Sensor1LowLimit
        {
            get;
            set;
        }

        /// <summary>
        /// Both sensor names map to the single ProbeName flag, so asking for either name selects
        /// the same detail.
        /// </summary>
        string Sensor1Name
        {
            get;
            set;
        }

        [Category("Sensor 1"), Description("The reading for sensor 1")]
        DecimalReading Sensor1Reading
        {
            get;
        }

        [Category("Sensor 1"), Description("The trim for sensor 1")]
        decimal Sensor1Trim
        {
            get;
            set;
        }

        [Category("Sensor 1"), Description("The type of sensor 1")]
        SensorTypes Sensor1Type
        {
            get;
        }

        [Category("Sensor 1"), Description("The units for sensor 1")]
        Units Sensor1Units
        {
            get;
            set;
        }

        [Category("Sensor 2"), Description("The high limit for sensor 2")]
        decimal Sensor2HighLimit
        {
            get;
            set;
        }

        [Category("Sensor 2"), Description("The low limit for sensor 2")]
        decimal Sensor2LowLimit
        {
            get;
            set;
        }

        string Sensor2Name
        {
            get;
            set;
        }

        [Category("Sensor 2"), Description("The reading for sensor 2")]
        DecimalReading Sensor2Reading
        {
            get;
        }

        [Category("Sensor 2"), Description("The trim for sensor 2")]
        decimal Sensor2Trim
        {
            get;
            set;
        }

        [Category("Sensor 2"), Description("The type of sensor 2")]
        SensorTypes Sensor2Type
        {
            get;
        }

        [Category("Sensor 2"), Description("The units for sensor 2")]
        Units Sensor2Units
        {
            get;
            set;
        }
        /// <summary>
        /// Cal1 to Cal3 match the Cal1 to Cal3 flags, which is the group that AllBarCal leaves out.
        /// </summary>
        decimal Cal1
        {
            get;
            set;
        }
        decimal Cal2
        {
            get;
            set;
        }
        decimal Cal3
        {
            get;
            set;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The argument is a byte structure, presumably one received from the probe, and the
        /// implementer applies it to these properties.
        /// </summary>
        [Browsable(false)]
        void SetRetrieveInformationStructure(Byte[] value);

        [Browsable(false)]
        Byte[] GetRetrieveInformationStructure(DetailsToUpdate value, int sequenceNumber);

        [Browsable(false)]
        Byte[] GetSetInformationStructure(DetailsToUpdate value, int sequenceNumber);

        /// <summary>
        /// This overload adds a setReadings switch; the other overload takes only the flags and
        /// sequence number.
        /// </summary>
        [Browsable(false)]
        Byte[] GetSetInformationStructure(DetailsToUpdate value, int sequenceNumber, bool setReadings);
        #endregion
    }

    /// <summary>
    /// This interface and ISaveable declare the same Save signature, so a class implementing both
    /// can satisfy both with one public Save method.
    /// </summary>
    internal interface INotifiableThatOKButtonIsPressed
    {
        void Save();
    }

    internal interface ISaveable
    {
        void Save();
    }

    /// <summary>
    /// Each value doubles as a type code and a status code, so lookups by number cannot tell the
    /// two apart.
    /// </summary>
    internal enum SensorTypes
    {
        NotPresent = 0x00000000,
        TemperatureThermocouple = 0x00000001,
        TemperatureThermistor = 0x00000002,
        TemperaturePT100 = 0x00000003,
        RelativeHumidity = 0x00000004,
        Infrared = 0x00000005,
        // some status codes
        PresentButSwitchedOff = 0x0000000E,
        RequestSwitchOnInput = 0x0000000F,
        /// <summary>
        /// This equals 0, the same as NotPresent, so converting a 0 to text may give either name.
        /// </summary>
        PresentButDisabled = NotPresent,
        /// <summary>
        /// This equals 1, so a thermocouple type code and a running status are the same number.
        /// </summary>
        FitAndRunning = TemperatureThermocouple
    }

    internal enum Units
    {
        Unknown = 0x00000000,
        DegreesC = 0x00000001,
        DegreesF = 0x00000002,
        Kelvin = 0x00000003,
        RH = 0x00000004,
        /// <summary>
        /// These aliases share their values with DegreesC and DegreesF, so each pair compares as
        /// equal.
        /// </summary>
        Celsius = DegreesC,
        Fahrenheit = DegreesF
    }

    /// <summary>
    /// The flags are combined with bitwise OR, for example HighLimit1 | Trim1 gives 0x14. The
    /// underlying type is ulong, but every defined flag fits in the low 16 bits.
    /// </summary>
    [Flags]
    internal enum DetailsToUpdate : ulong
    {
        None = 0x00000000000000,
        ProbeName = 0x00000000000001,      // Character[21]
        SerialNumber = 0x00000000000002,      // 9 Characters

        HighLimit1 = 0x00000000000004,      // Single
        LowLimit1 = 0x00000000000008,      // Single
        Trim1 = 0x00000000000010,      // Single

        HighLimit2 = 0x00000000000020,      // Single
        LowLimit2 = 0x00000000000040,      // Single
        Trim2 = 0x00000000000080,      // Single

        Cal1 = 0x00000000000100,      // Single
        Cal2 = 0x00000000000200,      // Single
        Cal3 = 0x00000000000400,      // Single
        CalDate = 0x00000000000800,      // DateTime

        BatteryCondition = 0x00000000001000,      // UInt16
        ProbeType = 0x00000000002000,      // UInt16
        FirmwareVersion = 0x00000000004000,      // UInt16
        Readings = 0x00000000008000, // Readings only

        /// <summary>
        /// These aliases reuse existing bits rather than adding new ones, so Sensor1Trim | Trim1 is
        /// still just 0x10.
        /// </summary>
        Sensor1Name = ProbeName,
        Sensor2Name = ProbeName,
        Sensor1HighLimit = HighLimit1,
        Sensor1LowLimit = LowLimit1,
        Sensor1Trim = Trim1,
        Sensor2HighLimit = HighLimit2,
        Sensor2LowLimit = LowLimit2,
        Sensor2Trim = Trim2,
        TypesAndUnits = ProbeType,

        /// <summary>
        /// 0xF8FF sets every bit from 0x0001 to 0x8000 except 0x0100, 0x0200 and 0x0400. That drops
        /// Cal1 to Cal3 but keeps CalDate (0x0800) and Readings.
        /// </summary>
        AllBarCal = 0xF8FF,
        /// <summary>
        /// 0xFFFF sets all 16 bits, from ProbeName up to Readings.
        /// </summary>
        All = 0xFFFF
    }
}
