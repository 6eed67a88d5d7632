/*
 * Holds a decimal reading with its units or special state, built directly or through the DegC,
 * DegF and RH shortcuts.
 */
using System.ComponentModel;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces2
{
    /// <summary>
    /// ReadingValueConverter supplies the text shown for a ReadingValue, for example in a property
    /// grid.
    /// </summary>
    [TypeConverter(typeof(ReadingValueConverter))]
    public class ReadingValue
    {
        public ReadingValue(ReadingValueUnitsOrSpecialEnum type, decimal reading)
        {
            this.Reading = reading;
            this.Units = type;
        }

        public decimal Reading { get; set; }
        public ReadingValueUnitsOrSpecialEnum Units { get; set; }

        /// <summary>
        /// For example, DegC(21.5m) gives Units DegreesC (1) and Reading 21.5.
        /// </summary>
        public static ReadingValue DegC(decimal source)
        {
            return new ReadingValue(ReadingValueUnitsOrSpecialEnum.DegreesC, source);
        }

        public static ReadingValue DegF(decimal source)
        {
            return new ReadingValue(ReadingValueUnitsOrSpecialEnum.DegreesF, source);
        }

        public static ReadingValue RH(decimal source)
        {
            return new ReadingValue(ReadingValueUnitsOrSpecialEnum.RelativeHumidity, source);
        }
    }
}
