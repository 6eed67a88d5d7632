/*
 * Tests of the Excel file-support extension, loaded into a started Host that holds one probe with
 * readings. Export answers the Save As options dialog through a queued answer, points the result
 * at a file in the host folder and saves it. ReadWorkbook turns the written sheet back into
 * strings. The tests cover xlsx, xls and csv output, the mapping from separator name to character,
 * and how special reading values and newest-to-oldest order appear in the csv.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FileSupport.Excel;
using FileSupport.Excel.Forms;
using FileSupport.Excel.PageResults;
using NPOI.SS.UserModel;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Tests.P011;
using TORLANOR.ThermaDataStudio.Tests.P031;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P012
{
    public class ExcelFileSupportTests
    {
        /// <summary>
        /// Every export spans Start to one day later, which covers the readings the assertions
        /// expect at 12:00 and 12:01 on this date.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 5, 1, 0, 0, 0);

        private static IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>Save As: the options page answered by fill, then the file written.</summary>
        private static SaveAsOptionsPageResult Export(Host host, ExcelFileSupport excel, string extension, Action<CSVOptionsForm> fill)
        {
            // The answer must be armed before ShowSaveAsOptionsPage, because that call blocks
            // while the options form is open.
            FileSupportExtensions.AnswerNextDialog(fill);
            var result = excel.ShowSaveAsOptionsPage(host.Window.Handle, host.Active.DocumentGuid, extension, Start, Start.AddDays(1), null);
            // The file name is set after the options page, so each export lands in the host folder
            // as export.<extension>.
            result.FileName = host.File("export." + extension);
            Assert.True(excel.SaveFile(host.Active.DocumentGuid, result));
            return result;
        }

        private static List<string[]> ReadWorkbook(string file)
        {
            using (var stream = File.OpenRead(file))
            {
                // Only the sheet named Data is read. GetSheet gives null for a missing name, and
                // the next line would then throw.
                ISheet sheet = WorkbookFactory.Create(stream).GetSheet("Data");
                // Non-numeric cells give their string and date-formatted cells give yyyy-MM-dd
                // HH:mm. Other numbers use invariant-culture text, so 21.5 reads "21.5" on any
                // locale.
                return Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => sheet.GetRow(r).Cells.Select(c => c.CellType != CellType.Numeric ? c.StringCellValue
                    : DateUtil.IsCellDateFormatted(c) ? c.DateCellValue.Value.ToString("yyyy-MM-dd HH:mm") : c.NumericCellValue.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray()).ToList();
            }
        }

        [Fact]
        public void Export_writes_xlsx_xls_and_csv_with_the_chosen_separator()
        {
            using (var host = new Host())
            {
                host.Start();
                var excel = FileSupportExtensions.Load<ExcelFileSupport>(host);
                // The supported types are compared in order.
                Assert.Equal(new[] { "xls", "xlsx", "csv" }, excel.SupportedFileTypes.Select(t => t.Extension));
                host.AddProbeWithReadings("D20120034", 20.04m, 21.5m);

                foreach (string extension in new[] { "xlsx", "xls" })
                {
                    var rows = ReadWorkbook(Export(host, excel, extension, f => { }).FileName);
                    Assert.Equal("Date/Time", rows[0][0]);
                    Assert.EndsWith("(°C)", rows[0][1]);
                    // The cell holds 20 for the reading 20.04, while the csv below writes it as
                    // 20.0.
                    Assert.Equal(new[] { "2024-05-01 12:00", "20" }, rows[1]);
                    Assert.Equal(new[] { "2024-05-01 12:01", "21.5" }, rows[2]);
                }
                // The options form must hold exactly one combo box. Choosing Semicolon there sets
                // the result's separator name.
                var csv = Export(host, excel, "csv", f => All(f).OfType<ComboBox>().Single().SelectedItem = "Semicolon");
                Assert.Equal("Semicolon", ((CSVSaveAsOptionsPageResult)csv).Seporator);
                var lines = File.ReadAllLines(csv.FileName).Select(l => l.Split(';')).ToList();
                Assert.Equal(3, lines.Count);
                // A leading U+FEFF, if one survives the read, is trimmed so that only the header
                // text is compared.
                Assert.Equal("Date/Time", lines[0][0].TrimStart('\uFEFF'));
                Assert.Equal(new[] { "20.0", "21.5" }, lines.Skip(1).Select(l => l[1]));
            }
        }

        /// <summary>
        /// The last case shows the fallback: the unrecognised name Pipe is expected to split on
        /// commas.
        /// </summary>
        [Theory]
        [InlineData("Comma", ',')]
        [InlineData("Semicolon", ';')]
        [InlineData("Tab", '\t')]
        [InlineData("Pipe", ',')]
        public void Csv_fields_are_split_by_the_separator_chosen_and_an_unknown_one_gives_commas(string separator, char expected)
        {
            using (var host = new Host())
            {
                host.Start();
                var excel = FileSupportExtensions.Load<ExcelFileSupport>(host);
                host.AddProbeWithReadings("D20120034", 20m);
                // The result is built directly, without the dialog, so any separator name can be
                // passed.
                var result = new CSVSaveAsOptionsPageResult(host.File("sep.csv")) { Seporator = separator, StartTime = Start, EndTime = Start.AddDays(1) };

                excel.SaveFile(host.Active.DocumentGuid, result);

                // Each line, including the header, must split into exactly two fields: date/time
                // and the one probe.
                Assert.All(File.ReadAllLines(result.FileName), line => Assert.Equal(2, line.Split(expected).Length));
            }
        }

        [Fact]
        public void Special_values_become_blank_audit_and_error_and_newest_to_oldest_reverses_the_rows()
        {
            using (var host = new Host())
            {
                host.Start();
                var excel = FileSupportExtensions.Load<ExcelFileSupport>(host);
                // Reversed, the expected values map 3 to "3", -5001 to ERROR, -7001 to AUDIT and
                // 15001 to blank. 16527 yields no line in the output.
                host.AddProbeWithReadings("D20120034", 15001m, -7001m, -5001m, 3m, 16527m);
                var result = new CSVSaveAsOptionsPageResult(host.File("special.csv")) { Seporator = "Comma", StartTime = Start, EndTime = Start.AddDays(1), NewestToOldest = true };

                excel.SaveFile(host.Active.DocumentGuid, result);

                // Skip(1) drops the header, and field 1 is the probe's column.
                var values = File.ReadAllLines(result.FileName).Skip(1).Select(l => l.Split(',')[1]).ToList();
                Assert.Equal(new[] { "3", "ERROR", "AUDIT", "" }, values);
            }
        }
    }
}
