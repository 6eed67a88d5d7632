/*
 * Extension methods convert readings between Fahrenheit and Celsius: two turn a reading into
 * Celsius, and two build an MK1 limit or temperature in the unit the instrument should use,
 * copying the number unchanged when it already matches.
 */
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using static TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types.SavedReading;

namespace TORLANOR.ThermaDataStudio.MK1Logger2018Support
{
    public static class SavedReadingsExtensionMethods
    {
        /// <summary>
        /// Only Fahrenheit is converted, for example 212 °F gives (212 - 32) * 5 / 9 = 100; any
        /// other unit is returned as is.
        /// </summary>
        public static decimal ToDegreesC(this SavedReading me)
        {
            if (me.Units == UnitsEnum.DegreesF)
                return (me.Reading - 32.00m) * 5.0m / 9.0m;

            return me.Reading;
        }
        public static decimal ToDegreesC(this CommonInterfaces2.ReadingValue me)
        {
            if (me.Units ==CommonInterfaces2.ReadingValueUnitsOrSpecialEnum.Fahrenheit) return (me.Reading - 32.00m) * 5.0m / 9.0m;

            return me.Reading;
        }

        /// <summary>
        /// A DisabledLimit input returns Reading 0 with RepresentsDisabledLimit set; otherwise 100
        /// °C with instrumentShouldBeinF gives 32 + 100 * 1.8 = 212, and 212 °F without it gives
        /// (212 - 32) / 1.8 = 100.
        /// </summary>
        public static LimitTemperature ToMK1LimitTemperature(this CommonInterfaces2.ReadingValue me, bool instrumentShouldBeinF)
        {

            if (me.Units == CommonInterfaces2.ReadingValueUnitsOrSpecialEnum.DisabledLimit)
                return new LimitTemperature() {Reading=0,RepresentsDisabledLimit=true };

            LimitTemperature r = new LimitTemperature();
            r.RepresentsDisabledLimit = false;
            if (instrumentShouldBeinF)
            {
                if (me.Units == CommonInterfaces2.ReadingValueUnitsOrSpecialEnum.Celsius)
                    r.Reading= 32.0m + (me.Reading * 1.8m);
                else 
                    r.Reading= me.Reading;
            }
            else
            {
                if (me.Units == CommonInterfaces2.ReadingValueUnitsOrSpecialEnum.Fahrenheit)
                    r.Reading=(me.Reading - 32.0m) / 1.8m;
                else 
                    r.Reading= me.Reading;
            }

            return r;
        }

        /// <summary>
        /// Same conversion as ToMK1LimitTemperature but with no DisabledLimit check, so such a
        /// value is copied through unchanged.
        /// </summary>
        public static Temperature ToMK1Temperature(this CommonInterfaces2.ReadingValue me, bool instrumentShouldBeinF)
        {
            Temperature r = new Temperature();

            if (instrumentShouldBeinF)
            {
                if (me.Units == CommonInterfaces2.ReadingValueUnitsOrSpecialEnum.Celsius)
                    r.Reading = 32.0m + (me.Reading * 1.8m);
                else
                    r.Reading = me.Reading;
            }
            else
            {
                if (me.Units == CommonInterfaces2.ReadingValueUnitsOrSpecialEnum.Fahrenheit)
                    r.Reading = (me.Reading - 32.0m) / 1.8m;
                else
                    r.Reading = me.Reading;
            }

            return r;
        }

    }
}
