using System;
using System.Collections.Generic;
using System.Linq;
using TORLANOR.ThermaDataStudio.Extension.Event_Arguments;
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces;

namespace TORLANOR.ThermaDataStudio.Win32
{
    /// <summary>
    /// A logger command of a legacy data source that lists its loggers (IProvideLoggers) and runs
    /// the commands itself (ILoggerFunctionality): one button per command, lit as the add-in's
    /// LightUpButtons says; a click runs the command on the first connected logger.
    /// </summary>
    public class LegacyLoggerButton : LegacyRibbonButton
    {
        private static readonly List<LegacyLoggerButton> all = new List<LegacyLoggerButton>();
        private readonly Action<ILoggerConnection> command;
        private readonly Func<ILightUp, bool> lit;

        private LegacyLoggerButton(int index, string text, Action<ILoggerConnection> command, Func<ILightUp, bool> lit, string category, LegacyAddIn owner)
            : base(IdFor(owner.Id, index), text, null, false, true, false, true, category, text, owner)
        {
            this.command = command;
            this.lit = lit;
        }

        private static Guid IdFor(Guid addInID, int index)
        {
            var bytes = addInID.ToByteArray();
            bytes[15] ^= (byte)(index + 1);
            return new Guid(bytes);
        }

        /// <summary>
        /// The buttons for a data source that offers no buttons of its own; none for any other add-in.
        /// </summary>
        public static List<LegacyLoggerButton> For(LegacyAddIn owner, string category)
        {
            var buttons = new List<LegacyLoggerButton>();
            if (owner.AddIn is IProvideLoggers && owner.AddIn is ILoggerFunctionality f)
            {
                buttons.Add(new LegacyLoggerButton(0, "Download", f.DownloadLogger, l => l.DownloadLogger, category, owner));
                buttons.Add(new LegacyLoggerButton(1, "Status", f.GetStatus, l => l.Status, category, owner));
                buttons.Add(new LegacyLoggerButton(2, "Logger Settings", f.LoggerSettings, l => l.LoggerSettings, category, owner));
                buttons.Add(new LegacyLoggerButton(3, "Start", f.StartLogger, l => l.Start, category, owner));
                buttons.Add(new LegacyLoggerButton(4, "Stop", f.StopLogger, l => l.Stop, category, owner));
                buttons.Add(new LegacyLoggerButton(5, "Factory Reset", f.FactoryReset, l => l.FactoryReset, category, owner));
                buttons.Add(new LegacyLoggerButton(6, "Reading Trim", f.ReadingTrim, l => l.ReadingTrim, category, owner));
                buttons.Add(new LegacyLoggerButton(7, "Initialise Existing", f.InitialiseExisting, l => l.InitialiseExisting, category, owner));
                buttons.Add(new LegacyLoggerButton(8, "Initialise And Start", f.InitialiseAndStart, l => l.InitialiseAndStart, category, owner));
                buttons.Add(new LegacyLoggerButton(9, "Initialise Defaults", f.InitialiseDefaults, l => l.InitialiseDefaults, category, owner));
                lock (all)
                {
                    all.AddRange(buttons);
                }
                Refresh(owner);
            }
            return buttons;
        }

        /// <summary>
        /// Lights the add-in's buttons as its LightUpButtons says now (after a device arrives or leaves).
        /// </summary>
        public static void Refresh(object owner)
        {
            LegacyLoggerButton[] buttons;
            lock (all)
            {
                buttons = all.Where(b => b.Owner == owner).ToArray();
            }
            foreach (var button in buttons)
            {
                button.Enabled = button.lit(((IProvideLoggers)button.Owner.AddIn).LightUpButtons);
            }
        }

        public override void OnOnClick(ButtonClickEventArgs args)
        {
            base.OnOnClick(args);
            var logger = ((IProvideLoggers)Owner.AddIn).ConnectedLoggers.FirstOrDefault();
            if (logger != null)
            {
                command(logger);
            }
            Refresh(Owner);
        }
    }
}
