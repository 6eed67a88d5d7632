/*
 * Converts a reading to degrees Celsius. Fahrenheit readings are converted, and readings in any
 * other unit are returned unchanged.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    public static class SavedReadingsExtensionMethods
    {
        public static decimal ToDegreesC(this ReadingValue me)
        {
            if (me == null)
            {
                throw new ArgumentNullException(nameof(me));
            }

            if (me.Units == ReadingValueUnitsOrSpecialEnum.DegreesF)
            {
                // For example, 212 °F gives (212 − 32) × 5 / 9 = 100.
                return (me.Reading - 32m) * 5m / 9m;
            }

            return me.Reading;
        }
    }
}
