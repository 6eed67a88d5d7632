using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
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
        static object Private(object o, string name) => o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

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
                host.Click("Close");
                host.Controller.RequestNewDocument();
                int probe = host.AddProbeWithReadings("SN-B", 30m);
                host.Active.Save(second, false);

                var merged = host.File("merged.msdb");
                string opened = null;
                using (var form = new MergeFilesForm(f => opened = f, () => host.Controller.ListOfAddIns, new LoggerFactory(), host.Format, host.Forms, host.Configuration))
                {
                    var documents = (List<Document>)Private(form, "documents");
                    foreach (var file in new[] { second, first })
                    {
                        var source = new Document(host.Format, System.Drawing.Color.Blue, null, null, host.Forms, new LoggerFactory().CreateLogger<Document>(), host.Configuration);
                        source.Load(file, null);
                        documents.Add(source);
                    }
                    // As the Merge button counts them: readings times probes, the progress total.
                    typeof(MergeFilesForm).GetField("_totalNumberOfReadings", BindingFlags.NonPublic | BindingFlags.Instance)
                        .SetValue(form, documents.Sum(d => (int)d.NumberOfReadings * d.RequestListOfProbes().Count));
                    typeof(MergeFilesForm).GetField("_outputFileName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, merged);
                    typeof(MergeFilesForm).GetMethod("backgroundWorker1_DoWork", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(form, new object[] { new BackgroundWorker(), new DoWorkEventArgs(null) });
                }

                host.Controller.OpenFile(merged, false);
                var result = host.Documents.Values.Single(d => d.FileName == merged);
                Assert.Equal(new[] { "SN-A", "SN-B" }, result.RequestListOfProbes().Select(p => p.SerialNumber).OrderBy(s => s).ToArray());
                var times = result.GetAllReadings().Select(r => r.Time).ToList();
                Assert.Equal(3, times.Count);
                Assert.Equal(times.OrderBy(t => t), times);
            }
        }
    }
}
