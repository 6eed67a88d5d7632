// Stands in for GemBox.Spreadsheet.CsvType: the separator SaveCsv writes between values.
namespace GemBox.Spreadsheet
{
    public enum CsvType
    {
        CommaDelimited,
        SemicolonDelimited,
        TabDelimited
    }
}
