// Stands in for GemBox.Spreadsheet.ExcelWorksheetCollection: sheets in order, found by name.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet
{
    public sealed class ExcelWorksheetCollection : IEnumerable<ExcelWorksheet>
    {
        private readonly List<ExcelWorksheet> _sheets = new List<ExcelWorksheet>();

        public ExcelWorksheet Add(string name)
        {
            ExcelWorksheet sheet = new ExcelWorksheet(name);
            _sheets.Add(sheet);
            return sheet;
        }

        public ExcelWorksheet this[string name] => _sheets.First(s => s.Name == name);

        public ExcelWorksheet this[int index] => _sheets[index];

        public int Count => _sheets.Count;

        public IEnumerator<ExcelWorksheet> GetEnumerator() => _sheets.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
