/*
 * Shows a fixed-size dialog that summarises a four-input temperature logger: its name, serial,
 * firmware, logging state, start condition, interval, and each enabled input's limits and last
 * reading, with a battery meter beside them. The constructor keeps the status result the caller
 * already read and starts a thread-pool timer that fires every 1.5 s. Each tick takes a write
 * lock, runs a status operation over the shared HID connection, and on success replaces the status
 * field and reruns the Load handler. That handler rebuilds the text and marshals the control
 * updates onto the UI thread. Dispose stops the timer and clears the lock, and removing the
 * matching instrument stops the refresh and cancels the dialog.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using DevExpress.Utils.Frames;
using DevExpress.Utils.Layout;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;
using TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations;
using GetStatusOperationReturnValue = TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations.GetStatusOperation.GetStatusOperationReturnValue;
using HidLibrary;
using Microsoft.Win32;
using MSDataSource.AddInViews;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A skinned form that owns a refresh timer and lock. Its status field is written by timer
    /// ticks on a pool thread and read by StatusDialog_Load.
    /// </summary>
    internal class StatusDialog : DevExpress.XtraEditors.XtraForm
	{
        /// <summary>
        /// The HID connection each timer tick queries. InstrumentRemoved also compares it by
        /// reference to decide whether a removal event concerns this dialog.
        /// </summary>
        private readonly IHidDevice instrumentConnection;
        /// <summary>
        /// Supplies the user's chosen display units. The MakePrintable overloads read it on every
        /// call, so each rebuild follows the current unit setting.
        /// </summary>
        private readonly IMSReadingFormat2 _readingFormat;
        /// <summary>
        /// The latest status result. It starts as the constructor argument, is replaced by timer
        /// ticks, and is read by StatusDialog_Load each time the text is rebuilt.
        /// </summary>
        private GetStatusOperationReturnValue status;
        /// <summary>
        /// Pool timer, first due 1500 ms after construction and then every 1500 ms. Dispose nulls
        /// it, so later ?.Change calls elsewhere do nothing.
        /// </summary>
        private System.Threading.Timer timer1;
        /// <summary>
        /// Printed on the Instrument Serial line. The constructor always overwrites this default
        /// with its argument.
        /// </summary>
        private readonly string serialNumber = "-";

        /// <summary>
        /// Set by DownloadNowButton_Click just before the form closes, so the code that showed the
        /// dialog can read it afterwards.
        /// </summary>
        public bool DoDownload = false;
        /// <summary>
        /// Held as a write lock for the whole of a tick. Ticks use TryEnterWriteLock with a 10 ms
        /// timeout, so a tick that arrives while another is still running is dropped rather than
        /// queued. Dispose nulls this field before disposing the lock.
        /// </summary>
        private System.Threading.ReaderWriterLockSlim timerLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Designer component container, disposed in Dispose only when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Keeps the already-read status so Load can render it without a device round trip, then
        /// starts the refresh. The first refresh comes 1500 ms later, not immediately.
        /// </summary>
        public StatusDialog( GetStatusOperationReturnValue status, IMSReadingFormat2 readingFormatX, IHidDevice instrumentConnection, string serialNumber)
        {            
            this.serialNumber = serialNumber;
            // The form itself is passed as the timer state. The callback ignores that argument and
            // works on fields directly.
            timer1 = new System.Threading.Timer(new TimerCallback(this.Timer1_Tick2), this, 1500, 1500);
            _readingFormat = readingFormatX;
            this.status = status;
            this.instrumentConnection = instrumentConnection;

            this.InitializeComponent();
        }

        /// <summary>
        /// Runs after the form is first shown. It edits the caption element of the current skin:
        /// the image is removed and a red-to-green gradient is set.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            var skin = DevExpress.Skins.FormSkins.GetSkin(LookAndFeel);
            var elem = skin[DevExpress.Skins.FormSkins.SkinFormCaption];
            elem.Image.Image = null;
            elem.Color.BackColor = System.Drawing.Color.Red;
            elem.Color.BackColor2 = System.Drawing.Color.Green;

            // Reapplies the look-and-feel settings so the edited caption element is drawn.
            this.LookAndFeel.UpdateStyleSettings();
        }

        /// <summary>
        /// Tears down in order: timer first so no new ticks are scheduled, then the lock, then
        /// designer components. A tick already running can still be inside its body while this
        /// runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Copied to a local and nulled, so a second Dispose call finds null and does not
            // dispose the timer again.
            System.Threading.Timer timer = this.timer1;
            if (timer != null)
            {
                timer.Dispose();
                this.timer1 = null;
            }

            // The tick's finally block re-reads this field and skips ExitWriteLock when it is
            // null, so it is cleared here before disposal.
            ReaderWriterLockSlim rwLock = this.timerLock;
            if (rwLock != null)
            {
                this.timerLock = null;
                // ReaderWriterLockSlim.Dispose throws SynchronizationLockException while the lock
                // is still held, for example by a tick in progress. That exception is swallowed
                // here and the lock is left undisposed.
                try
                {
                    rwLock.Dispose();
                }
                catch (SynchronizationLockException)
                {
                }
            }

            // Designer components are released only on explicit disposal, not from a finalizer
            // path.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the "Contains" text, using singular or plural wording for each count. For
        /// example, 3 logs and 250 readings give "3 logs, with 250 readings total", and 1 log with
        /// 1 reading gives "1 log, with 1 reading total.". Zero readings give "no readings"
        /// whatever the log count.
        /// </summary>
        private string MakeReadingsString(InstrumentStatusPacket StatusPacket)
        {
            StringBuilder readingsAsString = new StringBuilder();

            if (StatusPacket.TotalLogReadings < 1)
            {
                readingsAsString.Append("no readings");
            }
            else
            {
                if (StatusPacket.NumberOfLogs == 1)
                {
                    readingsAsString.Append("1 log, with ");
                }
                else
                {
                    readingsAsString.Append(StatusPacket.NumberOfLogs.ToString() + " logs, with ");
                }

                if (StatusPacket.TotalLogReadings == 1)
                {
                    readingsAsString.Append("1 reading total.");
                }
                else
                {
                    readingsAsString.Append(StatusPacket.TotalLogReadings.ToString() + " readings total");
                }

            }

            return readingsAsString.ToString();
        }

        /// <summary>
        /// Runs both as the form's Load handler and from each successful timer tick on a pool
        /// thread. That is why it builds the text in a local builder and touches controls only
        /// inside Invoke. With no status packet it returns and leaves the display as it was. More
        /// than one reading selects the full layout; otherwise a condensed layout with a Start
        /// Delay line and fixed n/a last readings is used.
        /// </summary>
        private void StatusDialog_Load(object sender, EventArgs e)
        {
            if (status.StatusPacket == null)
            {
                return;
            }

            // Maps the packet's raw battery field to the decimal the meter shows. The designer
            // gives the meter a 0 to 100 range with a low threshold of 35.
            decimal batteryLevel = BatteryLevelMapping.Map(this.status.StatusPacket.BatteryLevel);

            StringBuilder info = new StringBuilder();
            if (status.StatusPacket.TotalLogReadings > 1)
            {
                // Reading count taken once for the elapsed-time product further down.
                uint numreadings = this.status.StatusPacket.TotalLogReadings;

                //prepare the summary information
                info.AppendLine("Instrument Name:\t" + this.status.InstrumentConfig.InstrumentName);

                // Serial comes from the constructor argument, not from the status packet.
                info.AppendLine("Instrument Serial:\t\t" + this.serialNumber);
                info.AppendLine("Firmware version:\t\t" + this.status.StatusPacket.FirmwareVersion.ToString(4));
                info.AppendLine(string.Empty);
                info.AppendLine("Contains:\t\t" + this.MakeReadingsString(this.status.StatusPacket));
                info.AppendLine("Status:\t\t\t" + MakePrintableLoggingState(this.status.StatusPacket.InstrumentStatus));
                info.AppendLine(string.Empty);
                info.AppendLine("Start Condition:\t\t" + MakePrintableForStatus(this.status.InstrumentConfig.StartMode, this.status.InstrumentConfig.DelayStartBy, this.status.InstrumentConfig.LogStartAutomaticallyAt));
                // A start time exists only while a log is running; a null value prints "Not
                // currently logging" instead.
                info.AppendLine("Current log Started at:\t" + (this.status.StatusPacket.CurrentLogStartedAt.HasValue ? MakePrintable(this.status.StatusPacket.CurrentLogStartedAt.Value) : "Not currently logging"));
                info.AppendLine("Recording Interval:\t" + MakePrintable(this.status.InstrumentConfig.LogInterval));
                info.AppendLine(string.Empty);
                // Elapsed logging time is estimated as interval seconds times reading count. For
                // example, a 60 s interval with 1440 readings gives 86400 s, which the TimeSpan
                // formatter prints as "1 Day ".
                info.AppendLine("Total Time Logging:\t" + MakePrintable(TimeSpan.FromSeconds(this.status.InstrumentConfig.LogInterval.TotalSeconds * numreadings)));
                info.AppendLine(string.Empty);

                // Each input block appears only when its enable bit is set in the instrument
                // configuration. Each of its limits is printed only when the matching bit is set
                // in the sensor configuration, otherwise as DISABLED.
                if ((this.status.InstrumentConfig.InstrumentConfiguration & (InstrumentConfigEnums.EnableSensor1)) != 0)
                {
                    // A blank name falls back to a fixed label for that input. Names for inputs
                    // 1–2 and inputs 3–4 come from two separate name records in the status result.
                    info.AppendLine("Input 1 Name:\t\t" + (string.IsNullOrEmpty(status.InputNames12.Input1Name) ? "SENSOR ONE" : status.InputNames12.Input1Name));
                    if ((this.status.SensorPacket.SensorConfiguration & (SensorConfigurationEnums.Sensor1HighLimitEnabled)) != 0)
                    {
                        info.AppendLine("High Limit:\t\t" + this.MakePrintable(this.status.SensorPacket.HighLimitSensorOneInC));
                    }
                    else
                    {
                        info.AppendLine("High Limit:\t\tDISABLED");
                    }
                    if ((this.status.SensorPacket.SensorConfiguration & (SensorConfigurationEnums.Sensor1LowLimitEnabled)) != 0)
                    {
                        info.AppendLine("Low Limit:\t\t" + this.MakePrintable(this.status.SensorPacket.LowLimitSensorOneInC));
                    }
                    else
                    {
                        info.AppendLine("Low Limit:\t\tDISABLED");
                    }

                    // Last values are shown only while the logger is logging; in any other state
                    // the line reads n/a.
                    if (this.status.StatusPacket.InstrumentStatus == LoggerStatusEnum.logging)
                    {
                        info.AppendLine("Last Reading:\t\t" + this.MakePrintable(this.status.StatusPacket.Sensor1Last ));
                    }
                    else
                    {
                        info.AppendLine("Last Reading:\t\tn/a");
                    }
                    
                    info.AppendLine(string.Empty);
                }
                if ((this.status.InstrumentConfig.InstrumentConfiguration & (InstrumentConfigEnums.EnableSensor2)) != 0)
                {
                    info.AppendLine("Input 2 Name:\t\t" + (string.IsNullOrEmpty(status.InputNames12.Input2Name) ? "SENSOR TWO" : status.InputNames12.Input2Name));
                    if ((this.status.SensorPacket.SensorConfiguration & (SensorConfigurationEnums.Sensor2HighLimitEnabled)) != 0)
                    {
                        info.AppendLine("High Limit:\t\t" + this.MakePrintable(this.status.SensorPacket.HighLimitSensorTwoInC));
                    }
                    else
                    {
                        info.AppendLine("High Limit:\t\tDISABLED");
                    }
                    if ((this.status.SensorPacket.SensorConfiguration & (SensorConfigurationEnums.Sensor2LowLimitEnabled)) != 0)
                    {
                        info.AppendLine("Low Limit:\t\t" + this.MakePrintable(this.status.SensorPacket.LowLimitSensorTwoInC));
                    }
                    else
                    {
                        info.AppendLine("Low Limit:\t\tDISABLED");
                    }

                    if (this.status.StatusPacket.InstrumentStatus == LoggerStatusEnum.logging)
                    {
                        info.AppendLine("Last Reading:\t\t" + this.MakePrintable(this.status.StatusPacket.Sensor2Last ));
                    }
                    else
                    {
                        info.AppendLine("Last Reading:\t\tn/a");
                    }

                    info.AppendLine(string.Empty);
                }


                if ((this.status.InstrumentConfig.InstrumentConfiguration & (InstrumentConfigEnums.EnableSensor3)) != 0)
                {
                    info.AppendLine("Input 3 Name:\t\t" + (string.IsNullOrEmpty(status.InputNames34.Input3Name) ? "SENSOR THREE" : status.InputNames34.Input3Name));
                    if ((this.status.SensorPacket.SensorConfiguration & (SensorConfigurationEnums.Sensor3HighLimitEnabled)) != 0)
                    {
                        info.AppendLine("High Limit:\t\t" + this.MakePrintable(this.status.SensorPacket.HighLimitSensorThreeInC));
                    }
                    else
                    {
                        info.AppendLine("High Limit:\t\tDISABLED");
                    }
                    if ((this.status.SensorPacket.SensorConfiguration & (SensorConfigurationEnums.Sensor3LowLimitEnabled)) != 0)
                    {
                        info.AppendLine("Low Limit:\t\t" + this.MakePrintable(this.status.SensorPacket.LowLimitSensorThreeInC));
                    }
                    else
                    {
                        info.AppendLine("Low Limit:\t\tDISABLED");
                    }
                    if (this.status.StatusPacket.InstrumentStatus == LoggerStatusEnum.logging)
                    {
                        info.AppendLine("Last Reading:\t\t" + this.MakePrintable(this.status.StatusPacket.Sensor3Last ));
                    }
                    else
                    {
                        info.AppendLine("Last Reading:\t\tn/a");
                    }
                    info.AppendLine(string.Empty);
                }


                if ((this.status.InstrumentConfig.InstrumentConfiguration & (InstrumentConfigEnums.EnableSensor4)) != 0)
                {
                    info.AppendLine("Input 4 Name:\t\t" + (string.IsNullOrEmpty(status.InputNames34.Input4Name) ? "SENSOR FOUR" : status.InputNames34.Input4Name));
                    if ((this.status.SensorPacket.SensorConfiguration & (SensorConfigurationEnums.Sensor4HighLimitEnabled)) != 0)
                    {
                        info.AppendLine("High Limit:\t\t" + this.MakePrintable(this.status.SensorPacket.HighLimitSensorFourInC));
                    }
                    else
                    {
                        info.AppendLine("High Limit:\t\tDISABLED");
                    }
                    if ((this.status.SensorPacket.SensorConfiguration & (SensorConfigurationEnums.Sensor4LowLimitEnabled)) != 0)
                    {
                        info.AppendLine("Low Limit:\t\t" + this.MakePrintable(this.status.SensorPacket.LowLimitSensorFourInC));
                    }
                    else
                    {
                        info.AppendLine("Low Limit:\t\tDISABLED");
                    }


                    if (this.status.StatusPacket.InstrumentStatus == LoggerStatusEnum.logging)
                    {
                        // Append rather than AppendLine, so when input 4 is enabled the text ends
                        // here with no trailing newline.
                        info.Append("Last Reading:\t\t" + this.MakePrintable(this.status.StatusPacket.Sensor4Last ));
                    }
                    else
                    {
                        info.Append("Last Reading:\t\tn/a");
                    }
                }
            }
            else
            {
                //no data, as such we need to prepare a condensed status summary
                info.AppendLine("Instrument Name:\t" + this.status.InstrumentConfig.InstrumentName);
                // Same header lines as the full layout, but the Contains line is fixed at zero
                // readings.
                info.AppendLine("Instrument Serial:\t\t" + this.serialNumber);
                info.AppendLine("Firmware version:\t\t" + this.status.StatusPacket.FirmwareVersion.ToString(4));
                info.AppendLine(string.Empty);
                info.AppendLine("Contains:\t\t0 readings");
                info.AppendLine("Status:\t\t\t" + MakePrintableLoggingState(this.status.StatusPacket.InstrumentStatus));
                info.AppendLine(string.Empty);
                info.AppendLine("Start Condition:\t\t" + MakePrintableForStatus(this.status.InstrumentConfig.StartMode, this.status.InstrumentConfig.DelayStartBy, this.status.InstrumentConfig.LogStartAutomaticallyAt));
                // The start delay is listed only for manual start; other modes print n/a. The
                // TimeSpan formatter renders a zero delay as "none".
                if (this.status.InstrumentConfig.StartMode == StartOptionsEnum.ManualStart)
                {
                    info.AppendLine("Start Delay:\t\t" + MakePrintable(this.status.InstrumentConfig.DelayStartBy));
                }
                else
                {
                    info.AppendLine("Start Delay:\t\tn/a");
                }
                info.AppendLine("Recording Interval:\t" + MakePrintable(this.status.InstrumentConfig.LogInterval));
                info.AppendLine(string.Empty);
                // Nothing has been recorded yet, so no elapsed time is computed.
                info.AppendLine("Total Time Logging:\t-");
                info.AppendLine(string.Empty);

                if ((this.status.InstrumentConfig.InstrumentConfiguration & (InstrumentConfigEnums.EnableSensor1)) != 0)
                {
                    info.AppendLine("Input 1 Name:\t\t" + (string.IsNullOrEmpty(status.InputNames12.Input1Name) ? "SENSOR ONE" : status.InputNames12.Input1Name));
                    if ((this.status.SensorPacket.SensorConfiguration & (SensorConfigurationEnums.Sensor1HighLimitEnabled)) != 0)
                    {
                        info.AppendLine("High Limit:\t\t" + this.MakePrintable(this.status.SensorPacket.HighLimitSensorOneInC));
                    }
                    else
                    {
                        info.AppendLine("High Limit:\t\tDISABLED");
                    }
                    if ((this.status.SensorPacket.SensorConfiguration & (SensorConfigurationEnums.Sensor1LowLimitEnabled)) != 0)
                    {
                        info.AppendLine("Low Limit:\t\t" + this.MakePrintable(this.status.SensorPacket.LowLimitSensorOneInC));
                    }
                    else
                    {
                        info.AppendLine("Low Limit:\t\tDISABLED");
                    }
                    // With no readings there is no last value, so n/a is printed regardless of
                    // logging state.
                    info.AppendLine("Last Reading:\t\tn/a");
                    info.AppendLine(string.Empty);
                }
                if ((this.status.InstrumentConfig.InstrumentConfiguration & (InstrumentConfigEnums.EnableSensor2)) != 0)
                {
                    info.AppendLine("Input 2 Name:\t\t" + (string.IsNullOrEmpty(status.InputNames12.Input2Name) ? "SENSOR TWO" : status.InputNames12.Input2Name));
                    if ((this.status.SensorPacket.SensorConfiguration & (SensorConfigurationEnums.Sensor2HighLimitEnabled)) != 0)
                    {
                        info.AppendLine("High Limit:\t\t" + this.MakePrintable(this.status.SensorPacket.HighLimitSensorTwoInC));
                    }
                    else
                    {
                        info.AppendLine("High Limit:\t\tDISABLED");
                    }
                    if ((this.status.SensorPacket.SensorConfiguration & (SensorConfigurationEnums.Sensor2LowLimitEnabled)) != 0)
                    {
                        info.AppendLine("Low Limit:\t\t" + this.MakePrintable(this.status.SensorPacket.LowLimitSensorTwoInC));
                    }
                    else
                    {
                        info.AppendLine("Low Limit:\t\tDISABLED");
                    }
                    info.AppendLine("Last Reading:\t\tn/a");
                    info.AppendLine(string.Empty);
                }


                if ((this.status.InstrumentConfig.InstrumentConfiguration & (InstrumentConfigEnums.EnableSensor3)) != 0)
                {
                    info.AppendLine("Input 3 Name:\t\t" + (string.IsNullOrEmpty(status.InputNames34.Input3Name) ? "SENSOR THREE" : status.InputNames34.Input3Name));
                    if ((this.status.SensorPacket.SensorConfiguration & (SensorConfigurationEnums.Sensor3HighLimitEnabled)) != 0)
                    {
                        info.AppendLine("High Limit:\t\t" + this.MakePrintable(this.status.SensorPacket.HighLimitSensorThreeInC));
                    }
                    else
                    {
                        info.AppendLine("High Limit:\t\tDISABLED");
                    }
                    if ((this.status.SensorPacket.SensorConfiguration & (SensorConfigurationEnums.Sensor3LowLimitEnabled)) != 0)
                    {
                        info.AppendLine("Low Limit:\t\t" + this.MakePrintable(this.status.SensorPacket.LowLimitSensorThreeInC));
                    }
                    else
                    {
                        info.AppendLine("Low Limit:\t\tDISABLED");
                    }
                    info.AppendLine("Last Reading:\t\tn/a");
                    info.AppendLine(string.Empty);
                }


                if ((this.status.InstrumentConfig.InstrumentConfiguration & (InstrumentConfigEnums.EnableSensor4)) != 0)
                {
                    info.AppendLine("Input 4 Name:\t\t" + (string.IsNullOrEmpty(status.InputNames34.Input4Name) ? "SENSOR FOUR" : status.InputNames34.Input4Name));
                    if ((this.status.SensorPacket.SensorConfiguration & (SensorConfigurationEnums.Sensor4HighLimitEnabled)) != 0)
                    {
                        info.AppendLine("High Limit:\t\t" + this.MakePrintable(this.status.SensorPacket.HighLimitSensorFourInC));
                    }
                    else
                    {
                        info.AppendLine("High Limit:\t\tDISABLED");
                    }
                    if ((this.status.SensorPacket.SensorConfiguration & (SensorConfigurationEnums.Sensor4LowLimitEnabled)) != 0)
                    {
                        info.AppendLine("Low Limit:\t\t" + this.MakePrintable(this.status.SensorPacket.LowLimitSensorFourInC));
                    }
                    else
                    {
                        info.AppendLine("Low Limit:\t\tDISABLED");
                    }

                    // Append without a newline, so when input 4 is enabled the condensed text also
                    // ends without a trailing newline.
                    info.Append("Last Reading:\t\tn/a");
                }
            }

            // Silent failure on dispose.
            try
            {
                // Invoke runs the block on the thread that owns statusText and blocks the caller
                // until it finishes. When called from the Load event, that caller is already the
                // UI thread.
                this.statusText.Invoke((Action)(() =>
                {
                    // The meter value is set inside the same marshalled block because this method
                    // may be running on the timer thread.
                    this.batteryMeter.Value = batteryLevel;
                    // Freezes painting of the text box while the tab stops and text are swapped.
                    // The call with IntPtr.Zero below releases the freeze so the box redraws once.
                    NativeMethods.LockWindowUpdate(this.statusText.Handle);
                    // ReadOnly is lifted only for the edit and restored straight after the new
                    // text is set.
                    this.statusText.ReadOnly = false;
                    // Selects all existing text so the tab stops at 500, 550 and 600 pixels are
                    // applied to the whole content before it is replaced.
                    this.statusText.Select(0, this.statusText.TextLength);
                    this.statusText.SelectionTabs = new int[] { 500, 550, 600 };
                    this.statusText.Text = info.ToString();
                    this.statusText.ReadOnly = true;
                    NativeMethods.LockWindowUpdate(IntPtr.Zero);
                }));
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Maps the logger state to display wording. The four ended states all read "Stopped", the
        /// two waiting states both read "Ready (Waiting for condition)", and any state not listed
        /// gives an empty string.
        /// </summary>
        private static string MakePrintableLoggingState(LoggerStatusEnum loggingStatus)
        {
            switch (loggingStatus)
            {
                case LoggerStatusEnum.logging:
                    return ("Logging");

                case LoggerStatusEnum.logEndedByCommand:
                    return ("Stopped");

                case LoggerStatusEnum.logFilledAndStopped:
                    return ("Stopped");

                case LoggerStatusEnum.logEndedByMemoryFull:
                    return ("Stopped");

                case LoggerStatusEnum.logEndedByTimeReached:
                    return ("Stopped");

                case LoggerStatusEnum.waitForManualOrTime:
                    return ("Ready (Waiting for condition)");

                case LoggerStatusEnum.readyToStartNow:
                    return ("Ready to be started");

                case LoggerStatusEnum.waitForTemperatureReach:
                    return ("Ready (Waiting for condition)");

                case LoggerStatusEnum.beingConfigured:
                    return ("Needs Configuring");

                default:
                    return (string.Empty);
            }
        }

        /// <summary>
        /// Describes how a log starts. A manual start with a delay appends TimeSpan's default text,
        /// so ninety minutes shows as "01:30:00", unlike the worded Start Delay line. A timed start
        /// with no time prints "At unknown", and any unlisted mode prints "Immediately".
        /// </summary>
        private static string MakePrintableForStatus(StartOptionsEnum start_Mode, TimeSpan delay, DateTime? startTime)
        {
            string outputString = "";

            switch (start_Mode)
            {
                case StartOptionsEnum.ImmediateStart:
                    outputString = "Immediately";
                    break;
                case StartOptionsEnum.ManualStart:
                    if (delay == TimeSpan.Zero)
                    {
                        outputString = "Manual Start";
                    }
                    else
                    {
                        outputString = "Manual Start (" + delay.ToString() + ")";
                    }
                    break;
                case StartOptionsEnum.StartAtTimeOfDay:

                    if (startTime.HasValue)
                    {
                        // Formatted as date and time, because dateOnly defaults to false.
                        outputString = "At " + MakePrintable(startTime);
                    }
                    else
                    {
                        outputString = "At unknown";
                    }

                    break;
                default:

                    outputString = "Immediately";
                    break;
            }

            return outputString;
        }


        /// <summary>
        /// Converts a stored reading to the chosen units. Celsius prints the value as stored;
        /// Fahrenheit multiplies by 1.8 with no 32 added, so 2.0 prints as "3.6 °F". Values are
        /// shown to one decimal place with invariant culture, and unknown units give an empty
        /// string.
        /// </summary>
        private string MakePrintable(TrimStorage value)
        {
            switch (this._readingFormat.UnitsAsEnum)
            {
                case UnitsType.CentigradeDegrees:
                    return (value.Reading.ToString("F1", CultureInfo.InvariantCulture) + " \u00B0C");

                case UnitsType.FahrenheitDegrees:
                    return ((value.Reading * 1.8m).ToString("F1", CultureInfo.InvariantCulture) + " \u00B0F");

                default:
                    return (string.Empty);
            }
        }

        /// <summary>
        /// The error and no-valid-reading flags are checked before any conversion. The value is
        /// converted only when its stored units differ from the chosen ones: 98.6 stored in
        /// Fahrenheit shown in Celsius gives (98.6 − 32) / 1.8 = 37.0 °C, and 20 stored in Celsius
        /// shown in Fahrenheit gives 20 × 1.8 + 32 = 68.0 °F. Invariant culture keeps a point as
        /// the decimal mark, and unknown units give an empty string.
        /// </summary>
        private string MakePrintable(TemperatureStorage value)
        {
            if (value.IsError)
            {
                return ("ERROR");
            }

            if (value.IsNoValidReading)
            {
                return ("DISABLED");
            }

            switch (this._readingFormat.UnitsAsEnum)
            {
                case UnitsType.CentigradeDegrees:
                    if (value.Units == TemperatureReadingType.Fahrenheit)
                    {
                        return (((value.Reading - 32.0m) / 1.8m).ToString("F1", CultureInfo.InvariantCulture) + " \u00B0C");
                    }
                    return (value.Reading.ToString("F1", CultureInfo.InvariantCulture) + " \u00B0C");

                case UnitsType.FahrenheitDegrees:
                    if (value.Units == TemperatureReadingType.Fahrenheit)
                    {
                        return (value.Reading.ToString("F1", CultureInfo.InvariantCulture) + " \u00B0F");
                    }
                    return ((value.Reading * 1.8m + 32.0m).ToString("F1", CultureInfo.InvariantCulture) + " \u00B0F");

                default:
                    return (string.Empty);
            }
        }

        /// <summary>
        /// Same conversion as the overload above, but the source units come from the caller's flag.
        /// The error and no-valid-reading flags are not checked.
        /// </summary>
        private string MakePrintable(TemperatureStorage value, bool packetDataIsInF)
        {
            switch (this._readingFormat.UnitsAsEnum)
            {
                case UnitsType.CentigradeDegrees:
                    if (packetDataIsInF)
                    {
                        return (((value.Reading - 32.0m) / 1.8m).ToString("F1", CultureInfo.InvariantCulture) + " \u00B0C");
                    }
                    return (value.Reading.ToString("F1", CultureInfo.InvariantCulture) + " \u00B0C");

                case UnitsType.FahrenheitDegrees:
                    if (packetDataIsInF)
                    {
                        return (value.Reading.ToString("F1", CultureInfo.InvariantCulture) + " \u00B0F");
                    }
                    return ((value.Reading * 1.8m + 32.0m).ToString("F1", CultureInfo.InvariantCulture) + " \u00B0F");

                default:
                    return (string.Empty);
            }
        }

        /// <summary>
        /// Words a span from days down to seconds, skipping zero parts and choosing singular or
        /// plural. For example, 1 day, 2 hours, 0 minutes and 5 seconds gives "1 Day 2 Hours 5
        /// Seconds " with a trailing space. Exactly zero returns "none". Milliseconds are ignored,
        /// so a span under one second, or a negative span, gives an empty string.
        /// </summary>
        private static string MakePrintable(TimeSpan delay)
        {
            if (delay == TimeSpan.Zero)
                return "none";

            StringBuilder sb = new StringBuilder();

            if (delay.Days > 0)
            {
                sb.Append(delay.Days);
                sb.Append(delay.Days > 1 ? " Days " : " Day ");
            }
            if (delay.Hours > 0)
            {
                sb.Append(delay.Hours);
                sb.Append(delay.Hours > 1 ? " Hours " : " Hour ");
            }
            if (delay.Minutes > 0)
            {
                sb.Append(delay.Minutes);
                sb.Append(delay.Minutes > 1 ? " Minutes " : " Minute ");
            }
            if (delay.Seconds > 0)
            {
                sb.Append(delay.Seconds);
                sb.Append(delay.Seconds > 1 ? " Seconds " : " Second ");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Formats a date and time in local time, using the per-user date-order setting read from
        /// the registry on every call. Each listed setting gives a dd-MM-yyyy or MM-dd-yyyy date,
        /// followed by the invariant long time HH:mm:ss unless dateOnly is set. A setting outside
        /// the three listed cases gives an empty string.
        /// </summary>
        private static string MakePrintable(System.Nullable<System.DateTime> value, bool dateOnly = false)
        {
            string seperator = "-";

            //load the date/time format to use from the registry
            DataViewerPipelineCommon.TimeServices.TimeChoices TimeFormat = DataViewerPipelineCommon.TimeServices.TimeChoices.DateDayMonthYearHours;
            // CreateSubKey opens the per-user key, or creates it if absent, so a missing key still
            // yields the default passed to GetValue.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\TORLANOR Ltd\\ThermaData Studio"))
            {
                if (key != null)
                {
                    TimeFormat = (DataViewerPipelineCommon.TimeServices.TimeChoices)key.GetValue("TimeFormat", (int)DataViewerPipelineCommon.TimeServices.TimeChoices.DateDayMonthYear);
                }
            }

            if (dateOnly)
            {
                switch (TimeFormat)
                {
                    case DataViewerPipelineCommon.TimeServices.TimeChoices.DateDayMonthYear:
                        // ToLocalTime treats a value of Unspecified kind as UTC and converts a
                        // value of Local kind unchanged, so the printed time depends on the Kind
                        // the packet supplies.
                        return (value.Value.ToLocalTime().ToString("dd" + seperator + "MM" + seperator + "yyyy", CultureInfo.InvariantCulture));
                    case DataViewerPipelineCommon.TimeServices.TimeChoices.DateMonthDayYear:
                        return (value.Value.ToLocalTime().ToString("MM" + seperator + "dd" + seperator + "yyyy", CultureInfo.InvariantCulture));
                    case DataViewerPipelineCommon.TimeServices.TimeChoices.DateDayMonthYearHours:
                        return (value.Value.ToLocalTime().ToString("dd" + seperator + "MM" + seperator + "yyyy", CultureInfo.InvariantCulture));

                    default: break;

                }
            }
            else
            {
                switch (TimeFormat)
                {
                    case DataViewerPipelineCommon.TimeServices.TimeChoices.DateDayMonthYear:
                        // Date and time are formatted from two separate ToLocalTime calls on the
                        // same value, then joined with a space.
                        return (value.Value.ToLocalTime().ToString("dd" + seperator + "MM" + seperator + "yyyy", CultureInfo.InvariantCulture) + " " + value.Value.ToLocalTime().ToString("T", CultureInfo.InvariantCulture));
                    case DataViewerPipelineCommon.TimeServices.TimeChoices.DateMonthDayYear:
                        return (value.Value.ToLocalTime().ToString("MM" + seperator + "dd" + seperator + "yyyy", CultureInfo.InvariantCulture) + " " + value.Value.ToLocalTime().ToString("T", CultureInfo.InvariantCulture));
                    case DataViewerPipelineCommon.TimeServices.TimeChoices.DateDayMonthYearHours:
                        return (value.Value.ToLocalTime().ToString("dd" + seperator + "MM" + seperator + "yyyy", CultureInfo.InvariantCulture) + " " + value.Value.ToLocalTime().ToString("T", CultureInfo.InvariantCulture));

                    default: break;

                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Records that the caller should start a download, then closes the form.
        /// </summary>
        private void DownloadNowButton_Click(object sender, EventArgs e)
        {
            this.DoDownload = true;
            this.Close();
        }

        /// <summary>
        /// Runs on a thread-pool thread. A tick that cannot get the write lock within 10 ms, or
        /// finds the lock cleared or disposed, does nothing, so two status queries never overlap. A
        /// successful query replaces the status field and rebuilds the text through
        /// StatusDialog_Load.
        /// </summary>
        private void Timer1_Tick2(object state)
        {
            ReaderWriterLockSlim tickLock = this.timerLock;
            bool entered = false;
            try
            {
                // The && keeps a null lock from being touched. A disposed lock throws
                // ObjectDisposedException, which is caught below and leaves entered false.
                entered = tickLock != null && tickLock.TryEnterWriteLock(10);
            }
            catch (ObjectDisposedException)
            {
            }
            if (entered)
            {
                try
                {
                    GetStatusOperationReturnValue value = null;
                    try
                    {
                        try
                        {
                            // Runs the status operation through a progress wrapper and takes its
                            // result only when that wrapper returns OK.
                            using (var progress = new NonWindowsOperationInProgress<GetStatusOperationReturnValue>(new GetStatusOperation(this.instrumentConnection)))
                            {
                                if (progress.ShowDialog() == DialogResult.OK)
                                {
                                    value = progress.Result;

                                    // Only a succeeded result is rendered; StatusDialog_Load reads
                                    // the status field just assigned.
                                    if (value.Succeeded)
                                    {
                                        status = value;
                                        StatusDialog_Load(this, new EventArgs());
                                    }
                                }
                            }
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // ArgumentOutOfRangeException is treated as lost communication.
                            // Change(-1, -1) stops the timer, the user is told, and the dialog
                            // result is set to Cancel.
                            this.timer1?.Change(-1, -1);
                            DevExpress.XtraEditors.XtraMessageBox.Show("An error occurred communicating with the instrument, it may not be connected", "Communications Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            this.DialogResult = DialogResult.Cancel;
                        }
                        catch
                        {
                            // Any other failure stops the refresh without telling the user.
                            this.timer1?.Change(-1, -1);
                        }
                    }
                    finally
                    {
                        // Any non-null result returned by the progress wrapper is stored in
                        // status, whether or not it succeeded.
                        if (value != null)
                        {
                            status = value;
                        }
                    }
                }
                finally
                {
                    // Must happen after everything else.
                    ReaderWriterLockSlim rwLock = this.timerLock;
                    // Re-reads the field rather than using tickLock. Once Dispose has cleared it,
                    // the exit is skipped and the disposed lock is never touched.
                    if (rwLock != null)
                    {
                        try
                        {
                            rwLock.ExitWriteLock();
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the displayed summary, tabs included, to the clipboard and then confirms with a
        /// message box.
        /// </summary>
        private void CopyToClipboardButton_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(statusText.Text);
            DevExpress.XtraEditors.XtraMessageBox.Show("Status successfully copied to clipboard!");
        }

        /// <summary>
        /// Reacts to instrument removal events. Only an event whose source is this dialog's own
        /// connection, compared by reference, stops the refresh and sets DialogResult to Cancel,
        /// which closes the form when it was shown modally.
        /// </summary>
        internal void InstrumentRemoved(object sender,FourInputLoggerConnection e)
        {
            if (e.Source == this.instrumentConnection)
            {
                //clear the update timer
                this.timer1?.Change(-1, -1);
                this.DialogResult = DialogResult.Cancel;
            }
        }


        #region Windows Form Designer generated code

        // field declarations
        private DevExpress.XtraEditors.LabelControl lblBatteryLevel;
        /// <summary>
        /// Rich text box that receives the whole summary; StatusDialog_Load sets its tab stops and
        /// text.
        /// </summary>
        private DisabledRichTextBox statusText;
        /// <summary>
        /// Meter set to the mapped battery level each time StatusDialog_Load runs.
        /// </summary>
        private TORLANOR.ThermaDataStudio.Loggers.BatteryMeter.WinFormsBatteryMeter batteryMeter;
        /// <summary>
        /// Two-column table holding every control. Rows are the stretching text row, then a 28 px
        /// button row, a 20 px label row and a 40 px meter row.
        /// </summary>
        private DevExpress.Utils.Layout.TablePanel tpMain;
        private DevExpress.XtraEditors.SimpleButton CopyToClipboardButton;

        /// <summary>
        /// Designer layout. Besides placing the controls, it wires Load to StatusDialog_Load and
        /// the clipboard button's Click to its handler.
        /// </summary>
        private void InitializeComponent()
		{
            DevExpress.Utils.Layout.TablePanelColumn tablePanelColumn1 = new DevExpress.Utils.Layout.TablePanelColumn();
            DevExpress.Utils.Layout.TablePanelColumn tablePanelColumn2 = new DevExpress.Utils.Layout.TablePanelColumn();
            DevExpress.Utils.Layout.TablePanelRow tablePanelRow1 = new DevExpress.Utils.Layout.TablePanelRow();
            DevExpress.Utils.Layout.TablePanelRow tablePanelRow2 = new DevExpress.Utils.Layout.TablePanelRow();
            DevExpress.Utils.Layout.TablePanelRow tablePanelRow3 = new DevExpress.Utils.Layout.TablePanelRow();
            DevExpress.Utils.Layout.TablePanelRow tablePanelRow4 = new DevExpress.Utils.Layout.TablePanelRow();
            this.lblBatteryLevel = new DevExpress.XtraEditors.LabelControl();
            this.statusText = new TORLANOR.ThermaDataStudio.FourInputLogger.DisabledRichTextBox();
            this.batteryMeter = new TORLANOR.ThermaDataStudio.Loggers.BatteryMeter.WinFormsBatteryMeter();
            this.tpMain = new DevExpress.Utils.Layout.TablePanel();
            this.CopyToClipboardButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.tpMain)).BeginInit();
            this.SuspendLayout();
            // 
            // lblBatteryLevel
            // 
            this.tpMain.SetColumn(this.lblBatteryLevel, 0);
            this.tpMain.SetColumnSpan(this.lblBatteryLevel, 2);
            this.lblBatteryLevel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblBatteryLevel.Location = new System.Drawing.Point(3, 525);
            this.lblBatteryLevel.Name = "lblBatteryLevel";
            this.tpMain.SetRow(this.lblBatteryLevel, 2);
            this.lblBatteryLevel.Size = new System.Drawing.Size(356, 14);
            this.lblBatteryLevel.TabIndex = 4;
            this.lblBatteryLevel.Text = "Battery Level:";
            // 
            // statusText
            // 
            this.statusText.CausesValidation = false;
            this.tpMain.SetColumn(this.statusText, 0);
            this.tpMain.SetColumnSpan(this.statusText, 2);
            this.statusText.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.statusText.DetectUrls = false;
            this.statusText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statusText.Font = new Font("Segoe UI", 9F);
            this.statusText.Location = new System.Drawing.Point(3, 3);
            this.statusText.Name = "statusText";
            this.statusText.ReadOnly = true;
            this.tpMain.SetRow(this.statusText, 0);
            this.statusText.Size = new System.Drawing.Size(356, 488);
            this.statusText.TabIndex = 5;
            this.statusText.Text = "";
            // 
            // batteryMeter
            // 
            this.tpMain.SetColumn(this.batteryMeter, 0);
            this.tpMain.SetColumnSpan(this.batteryMeter, 2);
            this.batteryMeter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.batteryMeter.Location = new System.Drawing.Point(3, 545);
            this.batteryMeter.LowBatteryThreshold = 35M;
            this.batteryMeter.Maximum = 100M;
            this.batteryMeter.Minimum = 0M;
            this.batteryMeter.Name = "batteryMeter";
            this.tpMain.SetRow(this.batteryMeter, 3);
            this.batteryMeter.Size = new System.Drawing.Size(356, 34);
            this.batteryMeter.TabIndex = 6;
            this.batteryMeter.Value = 100M;
            // 
            // tpMain
            // 
            this.tpMain.AutoSize = true;
            tablePanelColumn1.Style = DevExpress.Utils.Layout.TablePanelEntityStyle.Relative;
            tablePanelColumn1.Width = 50F;
            tablePanelColumn2.Style = DevExpress.Utils.Layout.TablePanelEntityStyle.Relative;
            tablePanelColumn2.Width = 50F;
            this.tpMain.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            tablePanelColumn1,
            tablePanelColumn2});
            this.tpMain.Controls.Add(this.CopyToClipboardButton);
            this.tpMain.Controls.Add(this.statusText);
            this.tpMain.Controls.Add(this.lblBatteryLevel);
            this.tpMain.Controls.Add(this.batteryMeter);
            this.tpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpMain.Location = new System.Drawing.Point(3, 3);
            this.tpMain.Margin = new System.Windows.Forms.Padding(0);
            this.tpMain.Name = "tpMain";
            tablePanelRow1.Height = 100F;
            tablePanelRow1.Style = DevExpress.Utils.Layout.TablePanelEntityStyle.Relative;
            tablePanelRow2.Height = 28F;
            tablePanelRow2.Style = DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute;
            tablePanelRow3.Height = 20F;
            tablePanelRow3.Style = DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute;
            tablePanelRow4.Height = 40F;
            tablePanelRow4.Style = DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute;
            this.tpMain.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            tablePanelRow1,
            tablePanelRow2,
            tablePanelRow3,
            tablePanelRow4});
            this.tpMain.Size = new System.Drawing.Size(362, 582);
            this.tpMain.TabIndex = 1;
            // 
            // CopyToClipboardButton
            // 
            this.tpMain.SetColumn(this.CopyToClipboardButton, 0);
            this.tpMain.SetColumnSpan(this.CopyToClipboardButton, 3);
            this.CopyToClipboardButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CopyToClipboardButton.Location = new System.Drawing.Point(3, 494);
            this.CopyToClipboardButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.CopyToClipboardButton.Name = "CopyToClipboardButton";
            this.tpMain.SetRow(this.CopyToClipboardButton, 1);
            this.CopyToClipboardButton.Size = new System.Drawing.Size(356, 25);
            this.CopyToClipboardButton.TabIndex = 7;
            this.CopyToClipboardButton.Text = "Copy to Clipboard";
            this.CopyToClipboardButton.Click += new System.EventHandler(this.CopyToClipboardButton_Click);
            // 
            // StatusDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(368, 588);
            this.Controls.Add(this.tpMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.ShowIcon = false;
            this.LookAndFeel.SkinName = "Office 2019 Colorful";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StatusDialog";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Instrument Status";
            this.Load += new System.EventHandler(this.StatusDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tpMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Win32 declaration used by StatusDialog_Load to freeze and then release painting of the
        /// status text box.
        /// </summary>
        private static class NativeMethods
        {
            [DllImport("user32.dll", EntryPoint = "LockWindowUpdate")]
            public static extern bool LockWindowUpdate(IntPtr hWndLock);
        }
        #endregion
    }
}
