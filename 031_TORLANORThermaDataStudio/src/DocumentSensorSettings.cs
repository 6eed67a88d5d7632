/*
 * Builds a read-only view of one sensor's settings from a ProbeInformation record, copying every
 * value once in the constructor. The alarm limits, name and alarm switches come from the record,
 * and the reading unit is chosen from the probe's native class. Latching, input enablement and
 * both alarm delays are fixed constants rather than data.
 */
using System;
using System.ComponentModel;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;
using TORLANOR.ThermaDataStudio.Extension.Utils.Logger;
using TORLANOR.ThermaDataStudio.Standard;
using MSDataSource.AddInViews.Standard;

namespace TORLANOR.ThermaDataStudio;

internal class DocumentSensorSettings : ISensorSettings, INotifyPropertyChanged {
    private Reading _lowLimit;

    private Reading _highLimit;

    private string _sensorName;

    private bool _highAlarmEnabled;

    private bool _lowAlarmEnabled;

    private SensorReadsType _sensorReadsIn;

    internal DocumentSensorSettings(ProbeInformation info) {
        // Both limits are tagged TemperatureC whatever the probe's native class is, and the raw
        // numbers from info are passed through unchanged.
        _lowLimit = new Reading(info.LowLimit, ReadingType.TemperatureC);
        _sensorName = info.Name;
        _highLimit = new Reading(info.HighLimit, ReadingType.TemperatureC);
        // The record stores disabled flags, so they are negated here; for example,
        // HighLimitDisabled true gives HighAlarmEnabled false.
        _highAlarmEnabled = !info.HighLimitDisabled;
        _lowAlarmEnabled = !info.LowLimitDisabled;
        // The non-temperature classes are also mapped to C, K or F, and any class not listed falls
        // to F.
        switch (info.NativeClass) {
            case ProbeTypeClass.TEMP_CYCLE_DEGC:
                _sensorReadsIn = SensorReadsType.C;
                break;
            case ProbeTypeClass.TEMP_CYCLE_KELVIN:
                _sensorReadsIn = SensorReadsType.K;
                break;
            case ProbeTypeClass.TEMP_CYCLE_DEGF:
                _sensorReadsIn = SensorReadsType.F;
                break;
            case ProbeTypeClass.PRESSURE:
                _sensorReadsIn = SensorReadsType.C;
                break;
            case ProbeTypeClass.LINEAR_INDEX_10:
                _sensorReadsIn = SensorReadsType.F;
                break;
            case ProbeTypeClass.LINEAR_INDEX_100:
                _sensorReadsIn = SensorReadsType.K;
                break;
            case ProbeTypeClass.LIGHT_LEVEL:
                _sensorReadsIn = SensorReadsType.C;
                break;
            case ProbeTypeClass.HUMIDITY:
                _sensorReadsIn = SensorReadsType.F;
                break;
            default:
                _sensorReadsIn = SensorReadsType.F;
                break;
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Constant, so alarms from these settings never latch.
    /// </summary>
    public bool AlarmIsLatching => false;

    public bool HighAlarmEnabled => _highAlarmEnabled;

    public Reading HighLimit => _highLimit;

    public bool InputEnabled => true;

    public bool LowAlarmEnabled => _lowAlarmEnabled;

    public Reading LowLimit => _lowLimit;

    public string SensorName => _sensorName;

    /// <summary>
    /// Both alarm delays are zero, so no delay is reported.
    /// </summary>
    public TimeSpan ThisLogAlarmDelay => TimeSpan.Zero;

    public TimeSpan ThisTimeAlarmDelay => TimeSpan.Zero;

    public SensorReadsType SensorReadsIn => _sensorReadsIn;
}
