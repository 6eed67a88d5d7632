using System;

namespace MSDataViewer.AddInViews.Standard
{
  /// <summary>
  /// Event Args for Alarm Occurred Event
  /// </summary>
    public abstract class AlarmOccurredEventArgs : EventArgs
  {
    /// <summary>
    /// Probe Id
    /// </summary>
    /// <returns> The value</returns>
        public abstract int ProbeId { get; }

    /// <summary>
    /// Probe Entered into High Alarm
    /// </summary>
    /// <returns> The value</returns>
        public abstract bool EnteredHighAlarm { get; }

    /// <summary>
    /// Probe Entered into Low Alarm
    /// </summary>
    /// <returns> The value</returns>
        public abstract bool EnteredLowAlarm { get; }

    /// <summary>
    /// Probe Left High Alarm 
    /// </summary>
    /// <returns> The value</returns>
        public abstract bool LeftHighAlarm { get; }
    /// <summary>
    /// Probe Left Low Alarm
    /// </summary>
    /// <returns> The value</returns>
        public abstract bool LeftLowAlarm { get; }
    }
}
