// Stands in for GemBox.Spreadsheet.ExcelFont: the font weight of a style.
namespace GemBox.Spreadsheet
{
    public sealed class ExcelFont
    {
        public const int NormalWeight = 400;
        public const int BoldWeight = 700;

        public int Weight { get; set; } = NormalWeight;
    }
}
