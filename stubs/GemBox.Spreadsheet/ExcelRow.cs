// Stands in for GemBox.Spreadsheet.ExcelRow.
namespace GemBox.Spreadsheet
{
    public sealed class ExcelRow
    {
        public CellRange Cells { get; } = new CellRange();
    }
}
