// Stands in for GemBox.Spreadsheet.ExcelColumn: the column style and AutoFit (width from the longest text in the column).
namespace GemBox.Spreadsheet
{
    public sealed class ExcelColumn
    {
        private readonly ExcelWorksheet _sheet;
        private readonly int _index;

        internal ExcelColumn(ExcelWorksheet sheet, int index)
        {
            _sheet = sheet;
            _index = index;
        }

        public CellStyle Style { get; } = new CellStyle();

        /// <summary>Width in 1/256 of a character, as Excel stores it; 0 leaves the default.</summary>
        public int Width { get; set; }

        public void AutoFit()
        {
            int longest = 0;
            foreach (ExcelRow row in _sheet.Rows.Items.Values)
            {
                if (row.Cells.Items.TryGetValue(_index, out ExcelCell cell))
                {
                    longest = System.Math.Max(longest, _sheet.FormatValue(cell, this, System.Globalization.CultureInfo.CurrentCulture).Length);
                }
            }
            Width = System.Math.Min(255, longest + 2) * 256;
        }
    }
}
