using System;
using System.Collections.Generic;
using MSDataViewer.AddInViews.Standard;
using TORLANOR.ThermaDataStudio.Extension.HostClasses;

namespace MSDataViewer.AddInViews
{
    /// <summary>
    /// An open document as viewers see it: its probes, readings table, display format and
    /// change events.
    /// </summary>
    public interface IMSDocument
    {
        Guid DocumentGuid { get; }

        bool IsReadOnly { get; }

        string FileNameTitleString { get; }

        event EventHandler<AlarmOccurredEventArgs> AlarmOccured;

        event EventHandler<ListChangedEventArgs> ListChanged;

        event EventHandler<NewReadingEventArgs> NewReadingOccured;

        event EventHandler<ProbeInformationEventArgs> ProbeAdded;

        event EventHandler<ProbeInformationEventArgs> ProbeRemoved;

        event EventHandler<ProbeUpdatedEventArgs> ProbeUpdated;

        event EventHandler<ReloadDataViewerEventArgs> ReloadDataViewer;

        event EventHandler<UpdateDisplayEventArgs> UpdateDisplayFormat;

        IMSReadingFormat RequestDisplayFormat();

        IList<IProbeInformation> RequestListOfProbes();

        IProbeInformation RequestProbeInformation(int iProbeID);

        int GetNumberOfRows();

        IList<IDataTableColumn> GetColumnNames();

        IDataTableRow GetRow(int rowNo);

        decimal?[] GetRowNative(ulong value);

        /// <summary>
        /// Every reading, packed as <see cref="MassHistoricReadings"/> records.
        /// </summary>
        MassHistoricReadings GetAllReadings();

        IList<IMSReading> RequestReadingsBetweenTimesForProbe(DateTime start, DateTime end, int iProbeID);

        IList<IRowToReturn> RequestXReadingsBetweenTimes(DateTime start, DateTime end, int x);

        /// <summary>
        /// The add-in's own settings kept in the document; null when it has none.
        /// </summary>
        string GetAddInSettings(Guid addin);

        void SetAddInSettings(Guid AddIn, string settings);
    }
}
