// Stand-in for SciChart's SciChart.Charting.Model.DataSeries.IDataSeries<TX,TY> (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System;
using System.Collections.Generic;

namespace SciChart.Charting.Model.DataSeries
{
    public interface IDataSeries<TX, TY> : IDataSeries where TX : IComparable where TY : IComparable
    {
        IList<TX> XValues { get; }

        IList<TY> YValues { get; }

        void Append(TX x, params TY[] y);
    }
}
