// Stands in for GemBox.Spreadsheet.ExcelColumnCollection: columns by index, made on first use.
using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
    public sealed class ExcelColumnCollection
    {
        private readonly ExcelWorksheet _sheet;
        internal readonly SortedDictionary<int, ExcelColumn> Items = new SortedDictionary<int, ExcelColumn>();

        internal ExcelColumnCollection(ExcelWorksheet sheet)
        {
            _sheet = sheet;
        }

        public ExcelColumn this[int column]
        {
            get
            {
                if (!Items.TryGetValue(column, out ExcelColumn excelColumn))
                {
                    excelColumn = new ExcelColumn(_sheet, column);
                    Items.Add(column, excelColumn);
                }
                return excelColumn;
            }
        }
    }
}
