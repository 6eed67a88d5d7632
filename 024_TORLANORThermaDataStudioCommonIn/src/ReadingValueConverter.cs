/*
 * Turns a ReadingValue into display text with a unit suffix and leaves all other conversions to
 * ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces2
{
    public class ReadingValueConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(ReadingValue))
            {
                return true;
            }
            // Other destination types are answered by the base converter.
            return base.CanConvertTo(context, destinationType);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
        {
            // Only string output is handled here; a null value, or a value that is not a
            // ReadingValue, falls through to the base conversion.
            if (destinationType == typeof(string))
            {
                ReadingValue rdg = value as ReadingValue;
                if ( rdg != null )
                {
                    switch ( rdg.Units )
                    {
                        case ReadingValueUnitsOrSpecialEnum.Unknown:
                            return "Unknown";
                        case ReadingValueUnitsOrSpecialEnum.DegreesC:
                            // The invariant culture keeps '.' as the decimal separator, and
                            // decimal keeps its scale, so 21.50m gives "21.50 °C" in any UI
                            // culture.
                            return rdg.Reading.ToString(CultureInfo.InvariantCulture) + " °C";
                        case ReadingValueUnitsOrSpecialEnum.DegreesF:
                            return rdg.Reading.ToString(CultureInfo.InvariantCulture) + " °F";
                        case ReadingValueUnitsOrSpecialEnum.RelativeHumidity:
                            return rdg.Reading.ToString(CultureInfo.InvariantCulture) + " %RH";
                        // Special states print a word and drop the Reading.
                        case ReadingValueUnitsOrSpecialEnum.Disabled:
                            return "Disabled";
                        case ReadingValueUnitsOrSpecialEnum.Error:
                            return "Error";
                        case ReadingValueUnitsOrSpecialEnum.RepresentsAudit:
                            return "Audit";
                        // InUse, OutOfRange, DigitalInput, Current and Voltage land here and, like
                        // Unknown, print "Unknown" without their reading.
                        default:
                            return "Unknown";
                    }
                 }  
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
