// Stands in for GemBox.Spreadsheet.ExcelWorksheet: a named sheet of rows and columns.
using System;
using System.Globalization;

namespace GemBox.Spreadsheet
{
    public sealed class ExcelWorksheet
    {
        internal ExcelWorksheet(string name)
        {
            Name = name;
            Rows = new ExcelRowCollection();
            Columns = new ExcelColumnCollection(this);
        }

        public string Name { get; }
        public ExcelRowCollection Rows { get; }
        public ExcelColumnCollection Columns { get; }

        /// <summary>The number format of a cell: its own, else its column's.</summary>
        internal string NumberFormatOf(ExcelCell cell, ExcelColumn column)
        {
            return !string.IsNullOrEmpty(cell.Style.NumberFormat) ? cell.Style.NumberFormat : column?.Style.NumberFormat;
        }

        /// <summary>The text a cell shows: dates through the number format (an Excel "AM/PM" is .NET's "tt"), numbers as they are.</summary>
        internal string FormatValue(ExcelCell cell, ExcelColumn column, IFormatProvider culture)
        {
            switch (cell.Value)
            {
                case null:
                    return string.Empty;
                case DateTime dateTime:
                    string format = NumberFormatOf(cell, column);
                    return string.IsNullOrEmpty(format) ? dateTime.ToString(culture) : dateTime.ToString(format.Replace("AM/PM", "tt"), culture);
                case IFormattable formattable:
                    return formattable.ToString(null, culture);
                default:
                    return cell.Value.ToString();
            }
        }
    }
}
