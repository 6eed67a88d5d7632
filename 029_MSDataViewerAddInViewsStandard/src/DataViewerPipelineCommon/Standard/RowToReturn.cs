using System;
using TORLANOR.ThermaDataStudio.Extension.HostClasses;

namespace DataViewerPipelineCommon.Standard
{
    /// <summary>
    /// One row of readings: a time and one nullable value per probe id.
    /// </summary>
    public class RowToReturn : IRowToReturn
    {
        public DateTime time;

        public decimal?[] entries;

        public RowToReturn(int numberOfEntries)
        {
            entries = new decimal?[numberOfEntries];
        }

        public DateTime Time => time;

        public decimal?[] Entries => entries;
    }
}
