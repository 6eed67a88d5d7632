// Stand-in for SciChart's SciChart.Charting.Model.DataSeries.IDataSeries (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System;
using SciChart.Data.Model;

namespace SciChart.Charting.Model.DataSeries
{
    public interface IDataSeries
    {
        string SeriesName { get; set; }

        object Tag { get; set; }

        int Count { get; }

        bool AcceptsUnsortedData { get; set; }

        IComparable YMin { get; }

        IComparable YMax { get; }

        IRange XRange { get; }

        IRange YRange { get; }

        void Clear();
    }
}
