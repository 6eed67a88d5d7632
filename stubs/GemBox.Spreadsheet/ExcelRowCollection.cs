// Stands in for GemBox.Spreadsheet.ExcelRowCollection: rows by index, made on first use.
using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
    public sealed class ExcelRowCollection
    {
        internal readonly SortedDictionary<int, ExcelRow> Items = new SortedDictionary<int, ExcelRow>();

        public ExcelRow this[int row]
        {
            get
            {
                if (!Items.TryGetValue(row, out ExcelRow excelRow))
                {
                    excelRow = new ExcelRow();
                    Items.Add(row, excelRow);
                }
                return excelRow;
            }
        }
    }
}
