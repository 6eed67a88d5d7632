// Stand-in for SciChart's SciChart.Data.Model.DoubleRange (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
namespace SciChart.Data.Model
{
    public class DoubleRange : Range<double>
    {
        public DoubleRange()
        {
        }

        public DoubleRange(double min, double max) : base(min, max)
        {
        }
    }
}
