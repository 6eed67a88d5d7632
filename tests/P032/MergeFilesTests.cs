using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using TORLANOR.ThermaDataStudio.Tests.P031;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P032
{
    /// <summary>
    /// Job 6: the merge form loads the chosen .msdb files and writes one document holding all
    /// their probes, readings in time order.
    /// </summary>
    public class MergeFilesTests
    {
        /// <summary>
        /// Every control below parent, depth first, the parent itself excluded.
        /// </summary>
        internal static IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>Answers the next file dialog as a user does: types the name and presses Open or Save.</summary>
        static void AnswerFileDialog(string name)
        {
            // The dialog is modal and PerformClick blocks until it closes. The answer therefore
            // runs from a timer that ticks inside the dialog's message loop.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // "&" is stripped because it marks the mnemonic in button text.
                    var button = All(form).OfType<Button>().FirstOrDefault(b => b.Visible && (b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save"));
                    if (button != null)
                    {
                        // Disposed before clicking, so the answer is given only once.
                        timer.Dispose();
                        // The name goes into the first editable drop-down, the file name box.
                        All(form).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = name;
                        button.PerformClick();
                        return;
                    }
                }
            };
            timer.Start();
        }

        static void Click(Form form, string button, string answer)
        {
            // Armed before the click, which does not return while the dialog is open.
            AnswerFileDialog(answer);
            ((Button)form.Controls.Find(button, true).Single()).PerformClick();
        }

        [Fact]
        public void Merge_writes_every_probe_of_every_file_with_readings_in_time_order()
        {
            using (var host = new Host())
            {
                host.Start();
                var first = host.File("first.msdb");
                var second = host.File("second.msdb");
                host.AddProbeWithReadings("SN-A", 10m, 11m);
                host.Active.Save(first, false);
                // Closes the first document through the menu item named "Close".
                host.Click("Close");
                host.Controller.RequestNewDocument();
                // SN-B's reading has the same start time as SN-A's first, so the merge must
                // interleave by time.
                host.AddProbeWithReadings("SN-B", 30m);
                host.Active.Save(second, false);

                string opened = null;
                using (var form = new MergeFilesForm(f => opened = f, () => host.Controller.ListOfAddIns, new LoggerFactory(), host.Format, host.Forms, host.Configuration))
                {
                    form.Show();
                    // Added out of order: second before first.
                    Click(form, "buttonAdd", second);
                    Click(form, "buttonAdd", first);
                    // Saved under the name typed, with the extension of the dialog's document type.
                    Click(form, "buttonMerge", host.File("merged"));
                    // Waits up to 20 s, pumping messages, for the merge to report the file it
                    // wrote. On timeout, opened stays null and the assertion below fails.
                    for (var end = DateTime.Now.AddSeconds(20); opened == null && DateTime.Now < end;)
                        Application.DoEvents();
                }

                // ".msdb" is added to the typed name.
                var merged = host.File("merged.msdb");
                Assert.Equal(merged, opened);
                host.Controller.OpenFile(merged, false);
                var result = host.Documents.Values.Single(d => d.FileName == merged);
                // Probe order is not fixed, so the serial numbers are sorted before comparing.
                Assert.Equal(new[] { "SN-A", "SN-B" }, result.RequestListOfProbes().Select(p => p.SerialNumber).OrderBy(s => s).ToArray());
                var times = result.GetAllReadings().Select(r => r.Time).ToList();
                Assert.Equal(3, times.Count);
                Assert.Equal(times.OrderBy(t => t), times);
            }
        }
    }
}
