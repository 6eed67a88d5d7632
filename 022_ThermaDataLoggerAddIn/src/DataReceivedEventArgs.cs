using System;

namespace ThermaDataLoggerAddIn {
    /// <summary>
    /// Holds the percentage received
    /// </summary>
    public class DataReceivedEventArgs : EventArgs {
        /// <summary>
        /// Constructor taking the percentage
        /// </summary>
        public DataReceivedEventArgs(int percentage) {
            // Stored as passed with no range check, so values outside 0 to 100 are accepted.
            Percentage = percentage;
        }

        /// <summary>
        /// Percentage received
        /// </summary>
        public int Percentage { get; set; }
    }
}
