// Stands in for GemBox.Spreadsheet.HorizontalAlignmentStyle.
namespace GemBox.Spreadsheet
{
    public enum HorizontalAlignmentStyle
    {
        General,
        Left,
        Center,
        Right
    }
}
