// Stands in for GemBox.Spreadsheet.CellRange as ExcelRow.Cells: cells by column index, made on first use.
using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
    public sealed class CellRange
    {
        internal readonly SortedDictionary<int, ExcelCell> Items = new SortedDictionary<int, ExcelCell>();

        public ExcelCell this[int column]
        {
            get
            {
                if (!Items.TryGetValue(column, out ExcelCell cell))
                {
                    cell = new ExcelCell();
                    Items.Add(column, cell);
                }
                return cell;
            }
        }
    }
}
