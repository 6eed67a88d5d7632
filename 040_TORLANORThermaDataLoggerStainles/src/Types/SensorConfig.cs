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
        LowAlarmEnabled = 4
    }
}
