/*
 * Supplies per-sensor-type limits: the number of decimal places for a type, and the lowest and
 * highest valid values, each returned as a TemperatureStorage tagged with the caller's
 * SensorSource. Types not listed in a switch fall to its default branch. That branch gives 0
 * decimal places, or an Error-constructed TemperatureStorage of Unknown type whose Sensor is not
 * set.
 */
using System;

namespace TORLANOR.WifiLogger.Types
{
    public static class SensorTypeInformation
    {
        /// <summary>
        /// Every listed input reads to one decimal place except PT100 with two and NotPresent with
        /// none.
        /// </summary>
        public static UInt32 GetNumberOfDecimalPlacesForInput(BaseSensorTypes value)
        {
            switch (value)
            {
                case BaseSensorTypes.NotPresent:
                    return 0;
                case BaseSensorTypes.InternalThermistor:
                    return 1;
                case BaseSensorTypes.ExternalThermistorConnector:
                    return 1;
                case BaseSensorTypes.HumidityTemperature:
                    return 1;
                case BaseSensorTypes.HumidtyHumidity:
                    return 1;
                case BaseSensorTypes.ThermocoupleK:
                    return 1;
                case BaseSensorTypes.ThermocoupleT:
                    return 1;
                case BaseSensorTypes.PT100:
                    return 2; //PT100 has two decimal places for the alarms
                case BaseSensorTypes.Infrared:
                    return 1;
                case BaseSensorTypes.ExternalThermistorFixed:
                    return 1;
                case BaseSensorTypes.WidestLimits:
                    return 1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Upper limits are in degrees C, or in relative humidity for the humidity channel; for
        /// example 125 for either external thermistor and 1372 for a type K thermocouple.
        /// </summary>
        public static TemperatureStorage GetHighestValidValue(BaseSensorTypes value, TemperatureStorage.SensorSource source)
        {
            switch (value)
            {
                // NotPresent gives an Unknown reading of 0 with the sensor source set, unlike the
                // default branch.
                case BaseSensorTypes.NotPresent:
                    {
                        return new TemperatureStorage(TemperatureReadingType.Unknown, 0.0m) { Sensor = source };
                    }
                case BaseSensorTypes.InternalThermistor:
                    {
                        return new TemperatureStorage(TemperatureReadingType.DegreesC, 50.0m) { Sensor = source };

                    }
                case BaseSensorTypes.ExternalThermistorConnector:
                    {
                        return new TemperatureStorage(TemperatureReadingType.DegreesC, 125.0m) { Sensor = source };

                    }
                case BaseSensorTypes.HumidityTemperature:
                    {
                        return new TemperatureStorage(TemperatureReadingType.DegreesC, 85.0m) { Sensor = source };


                    }
                // The humidity channel alone uses RelativeHumidity, with limits 0 to 100.
                case BaseSensorTypes.HumidtyHumidity:
                    {
                        return new TemperatureStorage(TemperatureReadingType.RelativeHumidity, 100.0m) { Sensor = source };

                    }
                case BaseSensorTypes.ThermocoupleK:
                    {
                        return new TemperatureStorage(TemperatureReadingType.DegreesC, 1372.0m) { Sensor = source };


                    }
                case BaseSensorTypes.ThermocoupleT:
                    {
                        return new TemperatureStorage(TemperatureReadingType.DegreesC, 400.0m) { Sensor = source };


                    }
                case BaseSensorTypes.PT100:
                    {
                        return new TemperatureStorage(TemperatureReadingType.DegreesC, 500.0m) { Sensor = source };

                    }
                case BaseSensorTypes.Infrared:
                    {
                        return new TemperatureStorage(TemperatureReadingType.DegreesC, 250.0m) { Sensor = source };

                    }
                case BaseSensorTypes.ExternalThermistorFixed:
                    {
                        return new TemperatureStorage(TemperatureReadingType.DegreesC, 125.0m) { Sensor = source };
                    }
                // WidestLimits takes the largest upper bound in this switch, the ThermocoupleK
                // value, and below pairs with the smallest lower bound, -100.
                case BaseSensorTypes.WidestLimits:
                    {
                        return new TemperatureStorage(TemperatureReadingType.DegreesC, 1372.0m) { Sensor = source };

                    }

                // The Error value comes from TemperatureStorage's own constructor option, and no
                // Sensor is assigned here.
                default:
                    return new TemperatureStorage(TemperatureReadingType.Unknown, TemperatureStorage.TemperatureStorageConstructorValue.Error);

            }
        }

        /// <summary>
        /// Lower limits mirror the upper ones, so the internal thermistor spans 0 to 50 degrees C
        /// and PT100 spans -100 to 500.
        /// </summary>
        public static TemperatureStorage GetLowestValidValue(BaseSensorTypes value, TemperatureStorage.SensorSource source)
        {
            switch (value)
            {
                // NotPresent has no case here, so it falls to the default Error value rather than
                // the 0 reading GetHighestValidValue gives.
                case BaseSensorTypes.InternalThermistor:
                    return new TemperatureStorage(TemperatureReadingType.DegreesC, 0.0m) { Sensor = source };

                // Both external thermistor kinds share -40 to 125.
                case BaseSensorTypes.ExternalThermistorConnector:
                    return new TemperatureStorage(TemperatureReadingType.DegreesC, -40.0m) { Sensor = source };

                // The humidity sensor's temperature channel spans -20 to 85.
                case BaseSensorTypes.HumidityTemperature:
                    return new TemperatureStorage(TemperatureReadingType.DegreesC, -20.0m) { Sensor = source };

                case BaseSensorTypes.HumidtyHumidity:
                    return new TemperatureStorage(TemperatureReadingType.RelativeHumidity, 0.0m) { Sensor = source };

                // Both thermocouple types, like PT100, start at -100 even though their upper
                // limits differ.
                case BaseSensorTypes.ThermocoupleK:
                    return new TemperatureStorage(TemperatureReadingType.DegreesC, -100.0m) { Sensor = source };

                case BaseSensorTypes.ThermocoupleT:
                    return new TemperatureStorage(TemperatureReadingType.DegreesC, -100.0m) { Sensor = source };

                case BaseSensorTypes.PT100:
                    return new TemperatureStorage(TemperatureReadingType.DegreesC, -100.0m) { Sensor = source };

                // Infrared spans -50 to 250.
                case BaseSensorTypes.Infrared:
                    return new TemperatureStorage(TemperatureReadingType.DegreesC, -50.0m) { Sensor = source };

                case BaseSensorTypes.ExternalThermistorFixed:
                    return new TemperatureStorage(TemperatureReadingType.DegreesC, -40.0m) { Sensor = source };

                case BaseSensorTypes.WidestLimits:
                    return new TemperatureStorage(TemperatureReadingType.DegreesC, -100.0m) { Sensor = source };

                default:
                    return new TemperatureStorage(TemperatureReadingType.Unknown, TemperatureStorage.TemperatureStorageConstructorValue.Error);


            }
        }
    }
}
