/*
 * Runs request and reply exchanges with a connected device, subscribing to its report events only
 * while one call runs. ConnectedDeviceHelper writes one report and polls for up to five seconds
 * for a reply with a chosen report number, then builds a typed packet from it.
 * ConnectedDeviceDownloadHelper first requests the config packet. It then works out how many
 * saved-readings packets should follow and collects them while showing progress.
 */
namespace TCLogger {
using TORLANOR.GALLAVIA;
using TORLANOR.ThermaDataLogger.Thermocouple;
using System;


/// <summary>
/// The call sets catchingReport and clears caughtReport, and the event handler fills caughtReport;
/// the two share these fields on the instance.
/// </summary>
class ConnectedDeviceHelper : IDisposable {
    int catchingReport;
    byte[] caughtReport;

    public T WriteReportAndAwaitReply<T>(IConnectedDevice value, UInt32 sendPacketID, byte[] sendPacketBytes, int replyPacketNo) where T : TCLoggerPacketBase {
        value.ReportReceived += value_ReportReceived;
        try {
            // This is set before WriteReport so that a reply arriving during the write is still
            // matched.
            catchingReport = replyPacketNo;
            caughtReport = null;
            value.WriteReport(sendPacketID, sendPacketBytes);
            var timeout = DateTime.Now + new TimeSpan(0, 0, 5);
            while (DateTime.Now < timeout) {
                if (caughtReport != null) {
                    // T is created through its constructor that takes the raw report bytes.
                    return (T)Activator.CreateInstance(typeof(T), caughtReport);
                }
            }
            return null;
        }
        catch {
            return null;
        }
        finally {
            value.ReportReceived -= value_ReportReceived;
        }
    }

    /// <summary>
    /// Only the report number set by the current call is kept, and a later matching report
    /// overwrites an earlier one.
    /// </summary>
    void value_ReportReceived(object sender, ReportReceivedEventArgs e) {
        if (e.reportNo == this.catchingReport) {
            this.caughtReport = e.GetReport();
        }
    }

    public void Dispose() { }
}

class ConnectedDeviceDownloadHelper : IDisposable {
    ConfigPacket caughtReport;

    /// <summary>
    /// action receives (active, current, max). It is called with true while progress is reported,
    /// then once with (false, 0, 100) at the end. The config packet is returned only when every
    /// expected saved-readings packet has arrived, and those packets are then read through packets.
    /// </summary>
    public ConfigPacket DownloadData(IConnectedDevice value, System.Windows.Forms.IWin32Window parent, Action<bool, int, int> action /* bool, value, max */) {
        value.ReportReceived += value_ReportReceived;
        try {
            // get the current config packet
            caughtReport = null;
            // This reset makes packets hold only this download's readings.
            this.savedReadingsPackets = new System.Collections.Generic.List<SavedReadingsPacket>();
            // The config reply is expected as report 2, which the handler captures.
            value.WriteReport(1, new byte[] { 255, 255, 255, 255, 255 });
            var timeout = DateTime.Now + new TimeSpan(0, 0, 5);
            while (DateTime.Now < timeout) {
                if (caughtReport != null) {
                    break;
                }
            }
            // If no config packet arrives within five seconds, nothing is downloaded.
            if (caughtReport == null) return null;

            // calculate how many savedReadingsPackets are going to arrive
            // based on the number of readings
            // and the spread between
            long numberOfSavedReadingsPackets = caughtReport.NumberOfReadingsValid;
            if (numberOfSavedReadingsPackets > 16000) numberOfSavedReadingsPackets = 16000;
            if (caughtReport.NumberOfInputsValid == NumberOfInputsEnum.Two && numberOfSavedReadingsPackets > 8000) {
                numberOfSavedReadingsPackets = 8000;
            }
            // At 127 readings per packet, rounded up, with the count doubled for two inputs.
            // Example: 10000 readings on two inputs are capped to 8000, ceil(8000/127)=63, giving
            // 126 packets.
            numberOfSavedReadingsPackets = (int)Math.Ceiling(numberOfSavedReadingsPackets / 127d);
            if (caughtReport.NumberOfInputsValid == NumberOfInputsEnum.Two) {
                numberOfSavedReadingsPackets *= 2;
            }
            using (var dp = new DownloadProgress(numberOfSavedReadingsPackets)) {
                if (action != null) {
                    action(true, 0, (int)numberOfSavedReadingsPackets);
                }
                dp.Show(parent);
                // wait for that amount of packets to be caught
                // for up to 1 second per packet and gooey about it
                timeout = DateTime.Now + TimeSpan.FromSeconds(numberOfSavedReadingsPackets);
                while (DateTime.Now < timeout || this.savedReadingsPackets.Count >= numberOfSavedReadingsPackets) {
                    dp.UpdateProgress(this.savedReadingsPackets.Count);
                    if (action != null) {
                        action(true, this.savedReadingsPackets.Count, (int)numberOfSavedReadingsPackets);
                    }
                    // A count above the expected number also counts as complete.
                    if (this.savedReadingsPackets.Count >= numberOfSavedReadingsPackets) {
                        if (action != null) {
                            action(false, 0, 100);
                        }
                        dp.Close();
                        return caughtReport;
                    }
                }
                // Reached when the deadline passes before the count is met; null is returned,
                // though any partial packets remain in packets.
                if (action != null) {
                    action(false, 0, 100);
                }
                dp.Close();
            }

            return null;
        }
        finally {
            value.ReportReceived -= value_ReportReceived;
        }
    }
    System.Collections.Generic.List<SavedReadingsPacket> savedReadingsPackets = new System.Collections.Generic.List<SavedReadingsPacket>();

    public System.Collections.Generic.IList<SavedReadingsPacket> packets { get { return savedReadingsPackets; } }

    void value_ReportReceived(object sender, ReportReceivedEventArgs e) {
        // Report 2 replaces the config packet and report 3 appends one saved-readings packet;
        // other report numbers are ignored.
        if (e.reportNo == 2) {
            caughtReport = new ConfigPacket(e.GetReport());
        }
        if (e.reportNo == 3) {
            var savedReadingPacket = new SavedReadingsPacket(e.GetReport());
            this.savedReadingsPackets.Add(savedReadingPacket);
        }
    }

    public void Dispose() { }
}
}
