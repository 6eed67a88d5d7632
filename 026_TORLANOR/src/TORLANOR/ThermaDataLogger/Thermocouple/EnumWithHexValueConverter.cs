/*
 * Type converter for an enum T that shows values as text and parses text back. ConvertTo prefers a
 * member's Description attribute, otherwise giving the value's ToString result followed by its
 * number in hex. ConvertFrom matches a Description first and then falls back to Enum.Parse on the
 * text as a name.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    internal class EnumWithHexValueConverter<T> : EnumConverter
    {
        public EnumWithHexValueConverter() : base(typeof(T))
        { }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // GetName returns null for a number with no named member, such as a combination of
            // flags, which sends it straight to the hex fallback.
            string name = Enum.GetName(typeof(T), value);
            FieldInfo fi = name != null ? typeof(T).GetField(name) : null;
            var da = fi != null ? (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute)) : null;

            if (da != null)
                return da.Description;

            // Ensure that if the value has no Description attribute, that we use
            // the .NET built in "value.ToString()" result for the description

            StringBuilder sb = new StringBuilder();

            // An unnamed value of 10 gives "10 [0x0A]"; X2 pads to at least two hex digits. A null
            // value yields an empty string.
            if (value != null)
            {
                sb.Append(value.ToString());

                T typedValue = (T) value;
                var intValue = Convert.ToInt32(typedValue);
                sb.Append(" [0x");
                sb.Append(intValue.ToString("X2"));
                sb.Append("]");
            }

            return sb.ToString();

        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            return srcType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Descriptions are tried before names, so a Description equal to another member's name
            // wins; text matching neither makes Enum.Parse throw.
            foreach (FieldInfo fi in typeof(T).GetFields())
            {
                var da = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

                if ((da != null) && ((string)value == da.Description))
                    return Enum.Parse(typeof(T), fi.Name);
            }

            return Enum.Parse(typeof(T), (string)value);

        }
    }
}
