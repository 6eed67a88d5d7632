/*
 * Holds a pair of TCLoggerTrim values as a maximum and a minimum; the constructor sets both, and
 * either can be reassigned later.
 */
using System;

using TORLANOR.ThermaDataLogger.Thermocouple;

namespace TCLogger
{
    public class Range
    {
        public Range(TCLoggerTrim maximum, TCLoggerTrim minimum)
        {
            Maximum = maximum;
            Minimum = minimum;
        }
        public TCLoggerTrim Maximum { get; set; }
        public TCLoggerTrim Minimum { get; set; }
    }
}
