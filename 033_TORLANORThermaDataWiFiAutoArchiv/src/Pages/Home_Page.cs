/*
 * Holds the summary strings for the auto-archive home screen. The constructor stores two callbacks
 * and the settings object, then fills every summary once. After that the strings change only when
 * UpdateStats runs again. It rereads the storage directory, the archived-reading count, the e-mail
 * status text, and the instrument and group counts. Each setter is private and raises a change
 * notification through Set.
 */
using System;

namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common.Pages
{
    public class Home_Page : Observable
    {
        private readonly Func<long> getNumberOfReadingsArchived;
        private readonly Func<string> getEmailStatusSummary;
        private readonly AutoArchivingSettings settings;

        public Home_Page(Func<long> GetNumberOfReadingsArchived,Func<string> getEmailStatusSummary,AutoArchivingSettings settings)
        {
            getNumberOfReadingsArchived = GetNumberOfReadingsArchived;
            this.getEmailStatusSummary = getEmailStatusSummary;
            this.settings = settings;
            // This must follow the three assignments, because UpdateStats reads every one of those
            // fields.
            UpdateStats();
        }

        private string _AutoArchivingTo;
        public string AutoArchivingTo
        {
            get { return _AutoArchivingTo; }
            private set { Set(ref _AutoArchivingTo, value); }
        }

        private string _NumberOfReadingsArchived;
        public string NumberOfReadingsAutoArchived
        {
            get { return _NumberOfReadingsArchived; }
            private set { Set(ref _NumberOfReadingsArchived, value); }
        }

        private string _AlertsSummary;

        public string AlertsSummary
        {
            get { return _AlertsSummary; }
            private set { Set(ref _AlertsSummary, value); }
        }

        private string _InstrumentsSummary;

        public string InstrumentsSummary
        {
            get { return _InstrumentsSummary; }
            private set { Set(ref _InstrumentsSummary, value); }
        }



        private string _StoresSummary;

        public string StoresSummary
        {
            get { return _StoresSummary; }
            private set { Set(ref _StoresSummary, value); }
        }

        public void UpdateStats()
        {
            AutoArchivingTo = "Currently archiving to " + settings.StorageDirectory;
            // The count callback is invoked on each refresh, so the figure is only as current as
            // the last UpdateStats call.
            NumberOfReadingsAutoArchived = $"{getNumberOfReadingsArchived.Invoke()} readings auto-archived";
            AlertsSummary = getEmailStatusSummary.Invoke();
            // Exactly one instrument gets the singular wording. Zero or several get the plural,
            // for example "0 instruments being managed by auto-archive".
            if (settings.Instruments.Count == 1)
            {
                InstrumentsSummary = $"1 instrument being managed by auto-archive";
            }
            else
            {
                InstrumentsSummary =
                    $"{settings.Instruments.Count} instruments being managed by auto-archive";
            }

            // The store count always uses the plural "groups", even when it is 1.
            StoresSummary = $"{settings.Stores.Count} groups configured";

        }
    }
}
