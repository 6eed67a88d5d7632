/*
 * Wraps each logger operation in a command object whose DoWork makes one call on the logger held
 * by a LoggerBase and returns whether that call succeeded. OpenPortTask has to run first, because
 * it probes the port and stores the logger that answers in loggerBase.Logger, which every other
 * task reads. Each of the other tasks first clears IsCompleted. If no logger was stored, it
 * returns false without contacting the device; otherwise it saves the call's result in
 * IsCompleted. Only GetDataTask reports progress, by passing the logger's DataReceived events on
 * through ProgressChanged while its download runs.
 */
using System;
using TORLANOR.ThermaDataLogger.MK1_MK2;

namespace ThermaDataLoggerAddIn
{
    public abstract class Task
    {
        /// <summary>
        /// Callers run a task by calling this. The window handle is passed unchanged to the logger
        /// calls that accept one, and the return value is the success flag.
        /// </summary>
        public abstract bool DoWork(LoggerBase loggerBase, IntPtr hwnd);

        protected Task(string name, bool reportProgress)
        {
            Name = name;
            ReportProgress = reportProgress;
        }

        /// <summary>
        /// ClosePortTask passes null here, so that task has no display name.
        /// </summary>
        public string Name { get; private set; }

        public bool ReportProgress { get; private set; }

        /// <summary>
        /// Public setter; OpenPortTask never sets this, so its success shows only in DoWork's
        /// return value.
        /// </summary>
        public bool IsCompleted { get; set; }

        public event EventHandler ProgressChanged;
        protected virtual void OnProgressChanged(EventArgs e)
        {
            if (ProgressChanged != null) ProgressChanged(this, e);
        }
    }

    public class OpenPortTask : Task
    {
        public OpenPortTask() : base("Communicating with logger", false) { }

        public override bool DoWork(LoggerBase loggerBase, IntPtr hwnd)
        {
            // try mk1
            LoggerMk1 logger = new LoggerMk1(loggerBase.PortName, loggerBase.ReadingFormat);
            // The first logger type is probed first. If it answers, it is stored before OpenPort
            // runs, so it stays stored even when opening fails, and the second type is never
            // tried.
            if (logger.CheckPort())
            {
                loggerBase.Logger = logger;
                return logger.OpenPort();
            }
            else
                logger = null;

            // try mk2
            LoggerMk2 logger2 = new LoggerMk2(loggerBase.PortName, loggerBase.ReadingFormat);
            // The second logger type is stored and reported as success without any OpenPort call.
            // If neither type answers, loggerBase.Logger keeps whatever value it already had.
            if (logger2.CheckPort())
            {
                loggerBase.Logger = logger2;
                return true;
            }
            else
                return false;
        }
    }

    public class ClosePortTask : Task
    {
        public ClosePortTask() : base(null, false) {}

        public override bool DoWork(LoggerBase loggerBase, IntPtr hwnd)
        {
            IsCompleted = false;
            if (loggerBase.Logger != null)
                IsCompleted = loggerBase.Logger.ClosePort();
            return IsCompleted;
        }
    }

    public class StartLoggerTask : Task
    {
        public StartLoggerTask() : base("Starting logger", false) {}

        public override bool DoWork(LoggerBase loggerBase, IntPtr hwnd)
        {
            IsCompleted = false;
            if (loggerBase.Logger != null)
                IsCompleted = loggerBase.Logger.Start(hwnd);
            return IsCompleted;
        }
    }

    public class StopLoggerTask : Task
    {
        public StopLoggerTask() : base("Stopping logger", false) {}

        public override bool DoWork(LoggerBase loggerBase, IntPtr hwnd)
        {
            IsCompleted = false;
            if (loggerBase.Logger != null)
                IsCompleted = loggerBase.Logger.Stop(hwnd);
            
            return IsCompleted;
        }
    }

    public class GetStatusTask : Task
    {
        bool _getCurrentReadings;
        LoggerSettings _settings;

        public bool DoingFactoryReset { get; set; }

        /// <summary>
        /// This constructor leaves _settings null and _getCurrentReadings false. The other two
        /// constructors leave DoingFactoryReset false.
        /// </summary>
        public GetStatusTask(bool doingFactoryReset) : base("Getting logger status", false) { DoingFactoryReset = doingFactoryReset; }
        public GetStatusTask(string statusTaskString, bool getCurrentReadings) : base(statusTaskString, false) { _getCurrentReadings = getCurrentReadings; }
        public GetStatusTask(LoggerSettings settings, bool getCurrentReadings) : base("Getting logger status", false) { _getCurrentReadings = getCurrentReadings; _settings = settings; }

        public override bool DoWork(LoggerBase loggerBase, IntPtr hwnd)
        {
            IsCompleted = false;
            if (loggerBase.Logger != null)
                IsCompleted = loggerBase.Logger.GetStatus(hwnd, _settings, _getCurrentReadings, false, DoingFactoryReset);
            return IsCompleted;
        }
    }

    public class GetStatusWithDelayTask : Task
    {
        bool _getCurrentReadings;
        LoggerSettings _settings;

        public GetStatusWithDelayTask() : base("Getting logger status", false) { }
        public GetStatusWithDelayTask(string statusTaskString, bool getCurrentReadings) : base(statusTaskString, false) { _getCurrentReadings = getCurrentReadings; }
        public GetStatusWithDelayTask(LoggerSettings settings, bool getCurrentReadings) : base("Getting logger status", false) { _getCurrentReadings = getCurrentReadings; _settings = settings; }

        public override bool DoWork(LoggerBase loggerBase, IntPtr hwnd)
        {
            IsCompleted = false;
            if (loggerBase.Logger != null)
                IsCompleted = loggerBase.Logger.GetStatus(hwnd, _settings, _getCurrentReadings, true, false);
            return IsCompleted;
        }
    }

    public class GetSettingsTask : Task
    {
        public GetSettingsTask() : base("Getting logger settings", false) { }

        public override bool DoWork(LoggerBase loggerBase, IntPtr hwnd)
        {
            IsCompleted = false;
            if (loggerBase.Logger != null)
                IsCompleted = loggerBase.Logger.GetSettings(hwnd);
            return IsCompleted;
        }
    }

    public class ResetLoggerTask : Task
    {
        string _serialNumber;

        public ResetLoggerTask() : base("Resetting logger", false) { }
        public ResetLoggerTask(string serialNumber) : base("Resetting logger", false) { _serialNumber = serialNumber; }

        public override bool DoWork(LoggerBase loggerBase, IntPtr hwnd)
        {
            IsCompleted = false;
            if (loggerBase.Logger != null)
                IsCompleted = loggerBase.Logger.Reset(String.IsNullOrEmpty(_serialNumber) ? loggerBase.Logger.Info.SerialNumber : _serialNumber);
            return IsCompleted;
        }
    }

    public class SendInformationTask : Task
    {
        private bool reInitialise;
        private LoggerInformation _infoToSend;

        public SendInformationTask() : base("Setting logger settings", false) { reInitialise = true; }
        public SendInformationTask(LoggerInformation infoToSend) : base("Setting logger settings", false) { reInitialise = false; _infoToSend = infoToSend; }

        public override bool DoWork(LoggerBase loggerBase, IntPtr hwnd)
        {
            IsCompleted = false;
            if (loggerBase.Logger != null)
                IsCompleted = loggerBase.Logger.SendSettings(reInitialise ? loggerBase.Logger.Info : _infoToSend);
            return IsCompleted;
        }
    }

    public class SendSettingsTask : Task
    {
        LoggerSettings _settingsToSend = new LoggerSettings();

        public SendSettingsTask(LoggerSettings settingsToSend) : base("Setting logger settings", false) { _settingsToSend = settingsToSend; }

        public override bool DoWork(LoggerBase loggerBase, IntPtr hwnd)
        {
            IsCompleted = false;
            if (loggerBase.Logger != null)
                IsCompleted = loggerBase.Logger.SendSettings(hwnd, _settingsToSend);
            return IsCompleted;
        }
    }

    public class SendFactorySettingsTask : Task
    {
        public SendFactorySettingsTask() : base("Sending factory settings", false) { }

        public override bool DoWork(LoggerBase loggerBase, IntPtr hwnd)
        {
            IsCompleted = false;
            if (loggerBase.Logger != null)
                IsCompleted = loggerBase.Logger.SendFactorySettings(false);
            return IsCompleted;
        }
    }

    public class SendUserDefaultsTask : Task
    {
        public SendUserDefaultsTask() : base("Sending logger settings", false) { }

        public override bool DoWork(LoggerBase loggerBase, IntPtr hwnd)
        {
            IsCompleted = false;
            if (loggerBase.Logger != null)
                IsCompleted = loggerBase.Logger.SendUserDefaults(hwnd);
            return IsCompleted;
        }
    }

    public class FactoryResetTask : Task
    {
        public FactoryResetTask() : base("Sending factory settings", false) { }

        public override bool DoWork(LoggerBase loggerBase, IntPtr hwnd)
        {
            IsCompleted = false;
            if (loggerBase.Logger != null)
                IsCompleted = loggerBase.Logger.SendFactorySettings(true);

            return IsCompleted;
        }
    }

    public class GetDataTask : Task
    {
        public GetDataTask() : base("Getting logger data", true) { }

        public override bool DoWork(LoggerBase loggerBase, IntPtr hwnd)
        {
            IsCompleted = false;
            // A download is attempted only when the logger's Info reports IsFilled; otherwise the
            // task fails without contacting the device.
            if (loggerBase.Logger != null && loggerBase.Logger.Info.IsFilled)
            {
                // The handler is attached only around this one GetData call. Removing it
                // afterwards keeps repeated runs from stacking duplicate handlers on the same
                // logger.
                loggerBase.Logger.DataReceived += Logger_DataReceived;
                IsCompleted = loggerBase.Logger.GetData(hwnd);
                loggerBase.Logger.DataReceived -= Logger_DataReceived;
            }

            return IsCompleted;
        }

        void Logger_DataReceived(object sender, EventArgs e)
        {
            // Passes the logger's EventArgs through unchanged, so ProgressChanged subscribers
            // receive this task as the sender.
            OnProgressChanged(e);
        }
    }
}
