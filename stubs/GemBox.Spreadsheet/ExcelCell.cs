// Stands in for GemBox.Spreadsheet.ExcelCell: a value and its style.
namespace GemBox.Spreadsheet
{
    public sealed class ExcelCell
    {
        public object Value { get; set; }
        public CellStyle Style { get; } = new CellStyle();
    }
}
