// Stand-in for SciChart's SciChart.Charting.Model.DataSeries.XyDataSeries<TX,TY> (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System;
using System.Collections.Generic;
using System.Linq;
using SciChart.Data.Model;

namespace SciChart.Charting.Model.DataSeries
{
    /// <summary>
    /// X and Y values in append order (kept sorted by X unless AcceptsUnsortedData). NaN Y values
    /// are kept (they draw as gaps) and left out of the Y range.
    /// </summary>
    public class XyDataSeries<TX, TY> : IDataSeries<TX, TY> where TX : IComparable where TY : IComparable
    {
        private readonly List<TX> xValues = new List<TX>();
        private readonly List<TY> yValues = new List<TY>();
        private readonly object sync = new object();

        public string SeriesName { get; set; }

        public object Tag { get; set; }

        public bool AcceptsUnsortedData { get; set; }

        public int Count { get { lock (sync) return xValues.Count; } }

        public IList<TX> XValues { get { lock (sync) return xValues.ToList(); } }

        public IList<TY> YValues { get { lock (sync) return yValues.ToList(); } }

        public void Append(TX x, params TY[] y)
        {
            lock (sync)
            {
                if (!AcceptsUnsortedData && xValues.Count > 0 && x.CompareTo(xValues[xValues.Count - 1]) < 0)
                    throw new InvalidOperationException("Data appended to a sorted series must not go back in X.");
                xValues.Add(x);
                yValues.Add(y[0]);
            }
        }

        public void Clear()
        {
            lock (sync)
            {
                xValues.Clear();
                yValues.Clear();
            }
        }

        private IEnumerable<TY> ValidY => YValues.Where(v => !(v is double d && double.IsNaN(d)));

        public IComparable YMin => ValidY.DefaultIfEmpty().Min();

        public IComparable YMax => ValidY.DefaultIfEmpty().Max();

        public IRange XRange => Count == 0 ? null : MakeRange(XValues.Min(), XValues.Max());

        public IRange YRange => ValidY.Any() ? MakeRange(ValidY.Min(), ValidY.Max()) : null;

        private static IRange MakeRange(IComparable min, IComparable max)
        {
            if (min is DateTime dmin)
                return new DateRange(dmin, (DateTime)max);
            return new DoubleRange(Convert.ToDouble(min), Convert.ToDouble(max));
        }
    }
}
