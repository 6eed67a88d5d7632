/*
 * Backs the page that lists instruments managed by auto-archive. The constructor stores the host
 * callbacks and the settings, then builds DisplayItems by matching each configured mapping against
 * the connected instruments from a callback. A matched mapping shows the live name, and an
 * unmatched one shows a marked fallback. Each row edits its mapping's Store and flags itself as
 * changed, which HasPendingChanges reports. The add wizard is followed by a full rebuild, delete
 * drops the row and its mapping, and a double-click opens a settings dialog unless the instrument
 * is read-only.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.WifiLogger.Types;
using static TORLANOR.WifiLogger.Types.TemperatureStorage;

namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common.Pages
{
    public class Instruments_Page : Observable, ISaveable
    {
        /// <summary>
        /// Returns the instruments connected right now. It is called on every rebuild and is handed
        /// on to the add wizard.
        /// </summary>
        private readonly Func<List<IConnectedInstrumentsForInstrmentPage>> getInstrumentName;
        private readonly Action<AddWizard_Page> _showAddWizard;
        private readonly Action<SerialNumber, TimeSpan> _resetupWithInterval;
        private readonly Func<SerialNumber, ILoggerSettings> _getInstrumentSettings;
        private readonly Func<SerialNumber, ILoggerType> _getInstrumentType;
        private readonly AutoArchivingSettings settings;
        private readonly Func<bool> _addInstrumentPressed;
        private readonly Action<SerialNumber, ILoggerSettings> _setInstrumentSettings;
        private readonly Func<AutoArchiveInstrumentSettings, bool> _showAutoArchiveInstrumentSettings;
        private Func<SerialNumber, bool> IsReadOnly;
        private Func<SerialNumber, bool> _isThermaQ;

        /// <summary>
        /// This callback is never invoked on this page. It is only passed into each
        /// AutoArchiveInstrumentSettings built on double-click.
        /// </summary>
        private readonly Action<
            TORLANOR.WifiLogger.Types.SerialNumber,
            TORLANOR.WifiLogger.Types.TemperatureStorage.SensorSource,
            decimal,
            decimal,
            bool,
            bool,
            string,
            decimal,
            DateTime,
            TORLANOR.WifiLogger.Types.BaseSensorTypes> updateInstrumentSettings;

        public Instruments_Page(Func<List<IConnectedInstrumentsForInstrmentPage>> getInstrumentName,
            Action<AddWizard_Page> ShowAddWizard,
            Action<SerialNumber, TimeSpan> resetupWithInterval, Func<SerialNumber, ILoggerSettings> getInstrumentSettings,
            Action<SerialNumber, ILoggerSettings> setInstrumentSettings,
            Func<AutoArchiveInstrumentSettings, bool> showAutoArchiveInstrumentSettings,
            Func<SerialNumber, ILoggerType> GetInstrumentType,
            AutoArchivingSettings settings,Func<bool> addInstrumentPressed,
            Func<SerialNumber,bool> IsReadOnlyInstrument,
            Func<SerialNumber,bool> IsThermaQ,
            Action<
                TORLANOR.WifiLogger.Types.SerialNumber,
                TORLANOR.WifiLogger.Types.TemperatureStorage.SensorSource,
                decimal,
                decimal,
                bool,
                bool,
                string,
                decimal,
                DateTime,
                TORLANOR.WifiLogger.Types.BaseSensorTypes
            >
            UpdateInstrumentSettings

            )
        {
            _isThermaQ = IsThermaQ;
            updateInstrumentSettings = UpdateInstrumentSettings;
            IsReadOnly = IsReadOnlyInstrument;
            _getInstrumentType = GetInstrumentType;
            this.settings = settings;
            _addInstrumentPressed = addInstrumentPressed;
            this.getInstrumentName = getInstrumentName;
            _showAddWizard = ShowAddWizard;
            _resetupWithInterval = resetupWithInterval;
            _getInstrumentSettings = getInstrumentSettings;
            _setInstrumentSettings = setInstrumentSettings;
            _showAutoArchiveInstrumentSettings = showAutoArchiveInstrumentSettings;

            // UpdateListOfInstruments only appends, so each rebuild needs a clear first. Here the
            // collection is still empty.
            _DisplayItems.Clear();

           UpdateListOfInstruments();
        }

        private void UpdateListOfInstruments()
        {
            var listOfInstrumentsConnected = getInstrumentName.Invoke();
            // Assigning through the indexer means a repeated serial number replaces the earlier
            // entry instead of failing.
            ConcurrentDictionary<SerialNumber, IConnectedInstrumentsForInstrmentPage> dictionaryOfconnectedTORLANORInstruments =
                new ConcurrentDictionary<SerialNumber, IConnectedInstrumentsForInstrmentPage>();
            foreach (var c in listOfInstrumentsConnected)
            {
                dictionaryOfconnectedTORLANORInstruments[c.SerialNumber] = c;
            }

            var instruments = settings.Instruments;

            // Adds one row per configured mapping, in settings order. Connected instruments with
            // no mapping get no row.
            foreach(var instrment in instruments)
            {
                if (dictionaryOfconnectedTORLANORInstruments.ContainsKey(instrment.Instrument))
                {
                    // StoresToChooseFrom is passed as a method group, so each row reads
                    // settings.Stores when asked rather than keeping a copy.
                    _DisplayItems.Add(new Instrument_Page_ViewItem(instrment,
                        dictionaryOfconnectedTORLANORInstruments[instrment.Instrument].InstrumentName,
                        StoresToChooseFrom));
                }
                else
                {
                    // A mapping whose instrument is not connected still gets a row. Its label is
                    // the prefixed serial number followed by " [no longer active]".
                    _DisplayItems.Add(new Instrument_Page_ViewItem(instrment,
                        instrment.Instrument.ToStringWithPrefix()+" [no longer active]",
                        StoresToChooseFrom));
                }
            }
        }

       
        
        /// <summary>
        /// Row view model over one InstrumentMapping. SerialNumber and SerialNumberNoPrefix are
        /// computed from the mapping on each read.
        /// </summary>
        public class Instrument_Page_ViewItem : Observable
        {
            public string SerialNumberNoPrefix
            {
                get { return instrument.Instrument.ToStringNoPrefix(); }
            }

            public string SerialNumber
            {
                get { return instrument.Instrument.ToStringWithPrefix(); }
            }

            private readonly string instrumentName;

            public string InstrumentName
            {
                get
                {
                    return instrumentName;
                }
            }

            public string Store
            {
                get { return instrument.Store; }
                set
                {
                    // The changed flag is set before the write, and only when the value differs.
                    // Nothing clears it, so picking the original store again leaves the row marked
                    // changed.
                    if (value != instrument.Store)
                    {
                        _isChanged = true;
                    }
                    // Passes the mapping's Store field by ref, so Set writes the mapping's field
                    // directly and raises the notification.
                    Set(ref instrument.Store, value);
                }
            }

            readonly Func<ObservableCollection<string>> _getStores;
            public ObservableCollection<string> Stores
            {
                // Calls the page's callback on every read, so the list reflects settings.Stores at
                // that moment.
                get { return _getStores.Invoke(); }
            }

            private bool _isChanged;

            public bool IsChanged
            {
                get { return _isChanged; }
            }

            private AutoArchivingSettings.InstrumentMapping instrument;

            public Instrument_Page_ViewItem(AutoArchivingSettings.InstrumentMapping instrument, string instrumentName, Func<ObservableCollection<string>> GetStores)
            {
                this.instrument = instrument;
                this.instrumentName = instrumentName;
                this._getStores = GetStores;
            }
        }

        public ObservableCollection<string> StoresToChooseFrom()
        {
            return settings.Stores;
        }

        
        

      
        /// <summary>
        /// The shape the connected-instruments callback must return. This class reads only
        /// SerialNumber and InstrumentName from it.
        /// </summary>
        public interface IConnectedInstrumentsForInstrmentPage
        {
            SerialNumber SerialNumber { get; }
            string InstrumentName { get; }
            string ProductName { get; }
        }

        public ObservableCollection<string> Stores
        {
            get { return settings.Stores; }
        }

        private ObservableCollection<Instrument_Page_ViewItem> _DisplayItems = new ObservableCollection<Instrument_Page_ViewItem>();
        public ObservableCollection<Instrument_Page_ViewItem> DisplayItems
        {
            get { return _DisplayItems; }
            set { Set(ref _DisplayItems, value); }
        }


        /// <summary>
        /// True if any row has been edited. The loop does not stop at the first hit, so it always
        /// visits every row.
        /// </summary>
        public bool HasPendingChanges
        {
            get
            {
                bool hasChanges = false;
                foreach (var item in DisplayItems)
                {
                    if (item.IsChanged)
                    {
                        hasChanges = true;
                    }
                }
                return hasChanges;
            }
        }

        public void Save()
        {

        }

        public void DeleteItem(Instrument_Page_ViewItem instrumentPageViewItem)
        {
            // The serial text is read before the row is removed, then parsed back into a
            // SerialNumber to find the mapping.
            var serNo = instrumentPageViewItem.SerialNumberNoPrefix;
            _DisplayItems.Remove(instrumentPageViewItem);

            SerialNumber s = new SerialNumber(serNo);
            // The break ends the loop right after Remove, before the enumerator advances over the
            // changed collection. If serial numbers repeat, only the first matching mapping is
            // removed.
            foreach (var i in settings.Instruments)
            {
                if (i.Instrument == s)
                {
                    settings.Instruments.Remove(i);
                    break;
                }
            }
        }

        public void ClickedOnAddButton()
        {
            // The wizard gets the same callbacks and settings. Once _showAddWizard returns, the
            // list is cleared and rebuilt, so it picks up any mappings added by then.
            _showAddWizard(new AddWizard_Page(getInstrumentName,_resetupWithInterval,settings,_addInstrumentPressed,IsReadOnly,_isThermaQ));

            _DisplayItems.Clear();
            UpdateListOfInstruments();
        }

        public void ItemDoubleClicked(Instrument_Page_ViewItem item)
        {
            // This builds the serial number from the prefixed text, whereas DeleteItem uses the
            // text without the prefix.
            SerialNumber serialNumber = new SerialNumber(item.SerialNumber);
            // A read-only instrument ignores the double-click: no settings are fetched and no
            // dialog is shown.
            if (IsReadOnly.Invoke(serialNumber))
            {
                return;
            }
            var instrumentSettings = _getInstrumentSettings.Invoke(serialNumber);
            var logger = _getInstrumentType.Invoke(serialNumber);
            // The settings object is built from the instrument's current settings and type, plus
            // the update callback this page was given.
            var temp = new AutoArchiveInstrumentSettings(instrumentSettings, serialNumber, logger, updateInstrumentSettings);
            // The edited settings are written back only when the dialog callback returns true.
            // Otherwise the copy is dropped.
            if (_showAutoArchiveInstrumentSettings(temp))
            {
                _setInstrumentSettings(serialNumber, temp);
            }
        }
    }
}
