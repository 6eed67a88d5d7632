/*
 * Enum converter for property grids. A value shows as its Description text when the member has
 * one. Otherwise it shows the enum's own text followed by its integer in hex, for example a value
 * of 26 with no member becomes "26 [0x1A]". Text is read back by matching Description texts first,
 * then by Enum.Parse.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    class EnumWithHexValueConverter<T> : EnumConverter
    {
        public EnumWithHexValueConverter() : base(typeof(T)) { }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return (destType == typeof(string));
        }

        /// <summary>
        /// Enum.GetName returns null for an undefined value, so no field lookup is tried and the
        /// hex form is used instead.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context,
           CultureInfo culture, object value, Type destType)
        {
            // GetName returns null for undefined or combined values, so no Description is
            // looked up for them.
            string name = Enum.GetName(typeof(T), value);
            DescriptionAttribute attr = (name == null) ? null :
               (DescriptionAttribute)Attribute.GetCustomAttribute(
                  typeof(T).GetField(name),
                          typeof(DescriptionAttribute));

            if (attr != null)
                return attr.Description;

            StringBuilder sb = new StringBuilder();
            if (value != null)
            {
                sb.Append(value.ToString());
                // The value is converted to Int32 for hex output. "X2" pads to at least two
                // digits, so 5 shows as 0x05.
                int valueToInt = Convert.ToInt32((T)value);
                sb.Append(" [0x");
                sb.Append(valueToInt.ToString("X2"));
                sb.Append("]");

            }
            return sb.ToString();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            return (srcType == typeof(string));
        }

        /// <summary>
        /// Each enum field's Description is compared to the text. The first exact, case-sensitive
        /// match returns that member.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context,
                 CultureInfo culture, object value)
        {
            foreach (FieldInfo fi in typeof(T).GetFields())
            {
                DescriptionAttribute attr =
                   (DescriptionAttribute)Attribute.GetCustomAttribute(fi,
                     typeof(DescriptionAttribute));

                if ((attr != null) && ((string)value == attr.Description))
                    return Enum.Parse(typeof(T), fi.Name);
            }

            // With no Description match, Enum.Parse takes a member name or numeric text and throws
            // ArgumentException for anything else.
            return Enum.Parse(typeof(T), (string)value);
        }
    }
}
