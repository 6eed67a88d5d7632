// Stands in for GemBox.Spreadsheet.CellStyle: font, borders, alignment and number format of a cell or column.
namespace GemBox.Spreadsheet
{
    public sealed class CellStyle
    {
        public ExcelFont Font { get; } = new ExcelFont();
        public CellBorders Borders { get; } = new CellBorders();
        public HorizontalAlignmentStyle HorizontalAlignment { get; set; }
        public string NumberFormat { get; set; }
    }
}
