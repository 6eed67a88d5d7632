/*
 * Property-grid converter for DateTime and nullable DateTime values. It shows them as "dd/MM/yyyy
 * HH:mm:ss" and reads text back with that same pattern first, then a general culture parse. Null,
 * empty or unparseable text becomes null rather than an error. This suits the SetAsNull date
 * properties it decorates.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    class DateTimeVisualisingConverter : TypeConverter
    {
        /// <summary>
        /// Accepts DateTime, nullable DateTime and text. Any other source type is refused.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(DateTime))
            {
                return true;
            }
            else if (sourceType == typeof(String))
            {
                return true;
            }
            else if (sourceType == typeof(DateTime?))
            {
                return true;
            }
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Returns null for null input, empty text or text neither parse accepts, so clearing the
        /// grid cell clears the date.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                return null;
            }

            // Empty text means null instead of being parsed.
            if (String.IsNullOrEmpty(value.ToString()))
            {
                return null;
            }

            DateTime outValue;
            // Parsing tries the fixed display format first, then falls back to the current culture.
            if (DateTime.TryParseExact(value.ToString(), "dd/MM/yyyy HH:mm:ss", CultureInfo.CurrentCulture, DateTimeStyles.None, out outValue)
                || DateTime.TryParse(value.ToString(), out outValue))
            {
                return outValue;
            }
            return null;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A boxed nullable DateTime that has a value arrives here as a plain DateTime, so it
            // is formatted with the same pattern that ConvertFrom tries first.
            if (value is DateTime)
            {
                DateTime dtValue = (DateTime)value;
                return dtValue.ToString("dd/MM/yyyy HH:mm:ss");
            }
            if (value is DateTime?)
            {
                DateTime? dtValue = (DateTime?)value;

                if (dtValue.HasValue)
                {
                    return dtValue.Value.ToString("dd/MM/yyyy HH:mm:ss");
                }

                // A nullable with no value is shown as empty text, which ConvertFrom turns back
                // into null.
                return String.Empty;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            return base.IsValid(context, value);
        }
    }
}
