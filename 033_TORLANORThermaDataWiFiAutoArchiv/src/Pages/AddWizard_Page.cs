/*
 * Keeps five delegates and the settings handed in by its creator in readonly fields. The wizard
 * therefore relies on its creator's lookups for these tasks: listing connected instruments,
 * re-setting a serial number's reading interval, asking whether an instrument is read-only or a
 * ThermaQ, and reporting the add press.
 */
using System;
using System.Collections.Generic;
using TORLANOR.WifiLogger.Types;

namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common.Pages
{
    /// <summary>
    /// View-model of the wizard that adds instruments to auto-archive; it holds what the
    /// Instruments page hands it.
    /// </summary>
    public class AddWizard_Page : Observable
    {
        private readonly Func<List<Instruments_Page.IConnectedInstrumentsForInstrmentPage>> getInstruments;
        /// <summary>
        /// The instrument's serial number comes first, then the new interval as a TimeSpan.
        /// </summary>
        private readonly Action<SerialNumber, TimeSpan> resetupWithInterval;
        private readonly AutoArchivingSettings settings;
        private readonly Func<bool> addInstrumentPressed;
        private readonly Func<SerialNumber, bool> isReadOnly;
        private readonly Func<SerialNumber, bool> isThermaQ;

        /// <summary>
        /// The arguments are stored without null checks, so a null delegate fails only when it is
        /// invoked.
        /// </summary>
        public AddWizard_Page(Func<List<Instruments_Page.IConnectedInstrumentsForInstrmentPage>> getInstruments,
            Action<SerialNumber, TimeSpan> resetupWithInterval,
            AutoArchivingSettings settings,
            Func<bool> addInstrumentPressed,
            Func<SerialNumber, bool> isReadOnly,
            Func<SerialNumber, bool> isThermaQ)
        {
            this.getInstruments = getInstruments;
            this.resetupWithInterval = resetupWithInterval;
            this.settings = settings;
            this.addInstrumentPressed = addInstrumentPressed;
            this.isReadOnly = isReadOnly;
            this.isThermaQ = isThermaQ;
        }
    }
}
