// Stands in for GemBox.Spreadsheet.LineStyle: the border line kinds 012 uses.
namespace GemBox.Spreadsheet
{
    public enum LineStyle
    {
        None,
        Thin,
        Medium,
        Thick
    }
}
