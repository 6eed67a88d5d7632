using System;

namespace MSDataViewer.AddInViews.Standard
{
    /// <summary>
    /// Only HighLimit, LowLimit, LastReading, LastReadingTime, Name and Offset have setters; the
    /// ProbeType flags say whether the viewer may use the name, limit and offset setters for a
    /// given probe.
    /// </summary>
    public interface IProbeInformation
    {
        /// <summary>
        /// ProbeID that uniquely identifies this instance of this probe
        /// </summary>
        int iProbeID { get; }
        /// <summary>
        /// Serial number of this probe
        /// </summary>
        string SerialNumber { get; }
        /// <summary>
        /// Probe type information that describes this probe
        /// </summary>
        IProbeTypeInformation ProbeType { get; }
        /// <summary>
        /// High alarm limit in <see cref="ProbeSystemSettings.PreferredUnits"/>
        /// </summary>
        decimal HighLimit { get; set; }
        /// <summary>
        /// Low alarm limit in <see cref="ProbeSystemSettings.PreferredUnits"/>
        /// </summary>
        decimal LowLimit { get; set; }
        /// <summary>
        /// Last date of calibration
        /// </summary>
        DateTime LastCalibrationDate { get; }
        /// <summary>
        /// Last reading taken by this probe
        /// </summary>
        decimal LastReading { get; set; }
        /// <summary>
        /// The time of the last reading taken by this probe
        /// </summary>
        DateTime LastReadingTime { get; set; }
        /// <summary>
        /// User defined name of the probe
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Offset of the probe in <see cref="ProbeSystemSettings.PreferredUnits"/>
        /// </summary>
        decimal Offset { get; set; }
        /// <summary>
        /// The class (type of value being measured) of the probe
        /// </summary>
        int ProbeTypeClass { get; }
        /// <summary>
        /// True if the probe is connected to the system and is forced into a "device failure" state
        /// </summary>
        bool ForceConnected { get; }
        /// <summary>
        /// For wireless probes - the signal strength of the probe
        /// </summary>
        int? SignalStrength { get; }
        /// <summary>
        /// For wireless probes - the battery level of the probe
        /// </summary>
        int? BatteryLevel { get; }
    }

    /// <summary>
    /// Class definitions provided with the probe type
    /// </summary>
    public enum ProbeTypeClass { SpecialItemVoltage = -3, SpecialItemHumidity = -2, SpecialItemTemperature = -1, Unknown = 0, Temperature = 1, Humidity = 2, Voltage = 3, TemperatureDoNotDisplay = 4, Item = SpecialItemTemperature, RH = Humidity, TemperatureType3 = TemperatureDoNotDisplay, Temp = Temperature, Gas = Temperature, LogTemperature = Temperature, LogHumidity = Humidity, LogVoltage = Voltage, ExternalVoltage = Voltage, Other = Unknown, ProfileProbe = TemperatureDoNotDisplay, External = Temperature, Digital = 6 };
    /// <summary>
    /// Units type of the value
    /// </summary>
    public enum UnitsType { Unknown = 0, DegreesC = 1, DegreesF = 2, Kelvin = 3, Humidity = 4, Voltage = 5, Celsius = DegreesC, Fahrenheit = DegreesF, Default = Unknown, C = DegreesC, F = DegreesF, K = Kelvin, Deg = Humidity, Degh = Voltage };

}
