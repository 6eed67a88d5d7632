using System;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types {
    /// <summary>
    /// Values are single bits and combine, e.g. 3 = F display plus high alarm.
    /// </summary>
    [Flags]
    public enum SensorConfig {
        None = 0,
        DisplayUnitsAsF = 1,
        HighAlarmEnabled = 2,
        LowAlarmEnabled = 4,

        // Names the Stainless Steel Pro add-in (019) uses for the units bit.
        StainlessSteel_TemperatureSensor_in_CheckBit0_HasBitSet = DisplayUnitsAsF,
        Fahrenheit = DisplayUnitsAsF,
        DegreesF = DisplayUnitsAsF,
        DataInF = DisplayUnitsAsF
    }
}
