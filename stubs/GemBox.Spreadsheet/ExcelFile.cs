// Stands in for GemBox.Spreadsheet.ExcelFile: a workbook saved as .xls/.xlsx through NPOI and as .csv by itself.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// The only style settings that reach a saved .xls or .xlsx are bold, borders, horizontal
    /// alignment and number format.
    /// </summary>
    public sealed class ExcelFile
    {
        public ExcelWorksheetCollection Worksheets { get; } = new ExcelWorksheetCollection();

        public void SaveXls(string path)
        {
            Save(new HSSFWorkbook(), path);
        }

        public void SaveXlsx(string path)
        {
            Save(new XSSFWorkbook(), path);
        }

        /// <summary>Writes the first sheet, one line per row, fields quoted when they hold the separator, a quote or a line break.</summary>
        public void SaveCsv(string path, CsvType csvType)
        {
            string separator = csvType == CsvType.SemicolonDelimited ? ";" : csvType == CsvType.TabDelimited ? "\t" : ",";
            // The first sheet is written whichever sheet is active, unlike GemBox, which saves the
            // active worksheet to CSV.
            ExcelWorksheet sheet = Worksheets[0];
            int lastColumn = sheet.Rows.Items.Values.SelectMany(r => r.Cells.Items.Keys).DefaultIfEmpty(-1).Max();
            using (StreamWriter writer = new StreamWriter(path, false, new UTF8Encoding(true)))
            {
                int lastRow = sheet.Rows.Items.Keys.DefaultIfEmpty(-1).Max();
                for (int r = 0; r <= lastRow; r++)
                {
                    sheet.Rows.Items.TryGetValue(r, out ExcelRow row);
                    List<string> fields = new List<string>();
                    for (int c = 0; c <= lastColumn; c++)
                    {
                        ExcelCell cell = null;
                        row?.Cells.Items.TryGetValue(c, out cell);
                        sheet.Columns.Items.TryGetValue(c, out ExcelColumn column);
                        string text = cell == null ? string.Empty : sheet.FormatValue(cell, column, CultureInfo.InvariantCulture);
                        if (text.Contains(separator) || text.Contains("\"") || text.Contains("\n"))
                        {
                            text = "\"" + text.Replace("\"", "\"\"") + "\"";
                        }
                        fields.Add(text);
                    }
                    writer.WriteLine(string.Join(separator, fields));
                }
            }
        }

        private void Save(IWorkbook workbook, string path)
        {
            Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();
            foreach (ExcelWorksheet sheet in Worksheets)
            {
                ISheet target = workbook.CreateSheet(sheet.Name);
                foreach (KeyValuePair<int, ExcelColumn> column in sheet.Columns.Items)
                {
                    if (column.Value.Width > 0)
                    {
                        target.SetColumnWidth(column.Key, column.Value.Width);
                    }
                }
                foreach (KeyValuePair<int, ExcelRow> row in sheet.Rows.Items)
                {
                    IRow targetRow = target.CreateRow(row.Key);
                    foreach (KeyValuePair<int, ExcelCell> cell in row.Value.Cells.Items)
                    {
                        sheet.Columns.Items.TryGetValue(cell.Key, out ExcelColumn column);
                        ICell targetCell = targetRow.CreateCell(cell.Key);
                        switch (cell.Value.Value)
                        {
                            case null:
                                break;
                            case DateTime dateTime:
                                targetCell.SetCellValue(dateTime);
                                break;
                            case string text:
                                targetCell.SetCellValue(text);
                                break;
                            case bool flag:
                                targetCell.SetCellValue(flag);
                                break;
                            case IConvertible number:
                                targetCell.SetCellValue(number.ToDouble(CultureInfo.InvariantCulture));
                                break;
                            default:
                                targetCell.SetCellValue(cell.Value.Value.ToString());
                                break;
                        }
                        targetCell.CellStyle = StyleFor(workbook, styles, cell.Value.Style, column?.Style, sheet.NumberFormatOf(cell.Value, column));
                    }
                }
            }
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(stream);
            }
        }

        /// <summary>One NPOI style per distinct look: the cell's own settings over its column's.</summary>
        private static ICellStyle StyleFor(IWorkbook workbook, Dictionary<string, ICellStyle> styles, CellStyle cellStyle, CellStyle columnStyle, string numberFormat)
        {
            bool bold = cellStyle.Font.Weight >= ExcelFont.BoldWeight || (columnStyle != null && columnStyle.Font.Weight >= ExcelFont.BoldWeight);
            MultipleBorders edges = cellStyle.Borders.Edges | (columnStyle?.Borders.Edges ?? MultipleBorders.None);
            HorizontalAlignmentStyle alignment = cellStyle.HorizontalAlignment != HorizontalAlignmentStyle.General ? cellStyle.HorizontalAlignment : columnStyle?.HorizontalAlignment ?? HorizontalAlignmentStyle.General;
            string key = bold + "|" + edges + "|" + alignment + "|" + numberFormat;
            if (!styles.TryGetValue(key, out ICellStyle style))
            {
                style = workbook.CreateCellStyle();
                if (bold)
                {
                    IFont font = workbook.CreateFont();
                    font.IsBold = true;
                    style.SetFont(font);
                }
                // Every border set is written thin and in the default colour, whatever LineStyle
                // and colour SetBorders was given, unlike GemBox, which saves the line style and
                // colour set.
                if (edges.HasFlag(MultipleBorders.Top)) style.BorderTop = BorderStyle.Thin;
                if (edges.HasFlag(MultipleBorders.Bottom)) style.BorderBottom = BorderStyle.Thin;
                if (edges.HasFlag(MultipleBorders.Left)) style.BorderLeft = BorderStyle.Thin;
                if (edges.HasFlag(MultipleBorders.Right)) style.BorderRight = BorderStyle.Thin;
                style.Alignment = alignment == HorizontalAlignmentStyle.Left ? HorizontalAlignment.Left
                    : alignment == HorizontalAlignmentStyle.Center ? HorizontalAlignment.Center
                    : alignment == HorizontalAlignmentStyle.Right ? HorizontalAlignment.Right : HorizontalAlignment.General;
                if (!string.IsNullOrEmpty(numberFormat))
                {
                    style.DataFormat = workbook.CreateDataFormat().GetFormat(numberFormat);
                }
                styles.Add(key, style);
            }
            return style;
        }
    }
}
