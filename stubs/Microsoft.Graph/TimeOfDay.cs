// Stands in for Microsoft.Graph.TimeOfDay (Microsoft.Graph.Core).
namespace Microsoft.Graph
{
    public class TimeOfDay
    {
        /// <summary>
        /// Parts out of range are kept here, whereas the Graph TimeOfDay throws on them.
        /// </summary>
        public TimeOfDay(int hour, int minute, int second)
        {
            Hour = hour;
            Minute = minute;
            Second = second;
        }

        public int Hour { get; }
        public int Minute { get; }
        public int Second { get; }
    }
}
