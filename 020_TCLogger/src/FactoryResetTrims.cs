/*
 * Builds a trim set that zeroes both inputs. Each trim uses the given units with the LoggerVoltage
 * input type and a value of 0. It also holds an empty password and stamps both set-at times with
 * the current local time.
 */
namespace TCLogger {

using TORLANOR.ThermaDataLogger.Thermocouple;
using System;


internal class FactoryResetTrims : ITrimInfoToSet {
    public FactoryResetTrims(TCLoggerTemperatureUnits units) {
        this.TrimPassword = string.Empty;
        this.Input1Trim = new TCLoggerTrim(units, ThermoCoupleInputType.LoggerVoltage){ Value = 0.0m };
        this.Input1TrimSetAt = DateTime.Now;
        this.Input2Trim = new TCLoggerTrim(units, ThermoCoupleInputType.LoggerVoltage){ Value = 0.0m };
        this.Input2TrimSetAt = DateTime.Now;
    }

    public string TrimPassword { get; set; }
    public TCLoggerTrim Input1Trim { get; set; }
    public DateTime Input1TrimSetAt { get; set; }
    public TCLoggerTrim Input2Trim { get; set; }
    public DateTime Input2TrimSetAt { get; set; }
}
}
