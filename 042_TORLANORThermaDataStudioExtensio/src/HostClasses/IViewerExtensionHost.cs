using TORLANOR.ThermaDataStudio.Extension.Handlers.Reading;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Host;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;

namespace TORLANOR.ThermaDataStudio.Extension.HostClasses
{
    /// <summary>
    /// One table row: a time and one nullable value per column, null where a sensor has no reading.
    /// </summary>
    public interface IRowToReturn
    {
        DateTime Time { get; }
        decimal?[] Entries { get; }
    }

    /// <summary>
    /// Describes a column, in the same order as the entries in each row.
    /// </summary>
    public interface IRowToReturnColumnInformation
    {
        ReadingType ColumnNativeIn { get; }
        SerialKey ColumnRepresentsSensor { get; }
    }

	/*
	 * The Viewer Extension Host
	 * Contract all plug-in's interact with to 'talk' to Therma Data Studio
	 */
	/// <summary>
	/// Responsible for interaction with plug-in viewers.
	/// </summary>
	public interface IViewerExtensionHost : IStudioExtensionHost, INotifyPropertyChanged, IDisposable
	{
		/// <summary>
		/// Occurs when the host adds a document.
		/// </summary>
		event EventHandler<DocumentEventArgs> DocumentAdded;

		/// <summary>
		/// Occurs when the host removes a document.
		/// </summary>
		event EventHandler<DocumentEventArgs> DocumentRemoved;

		/// <summary>
		/// Occurs when the host activates a document.
		/// </summary>
		event EventHandler<DocumentEventArgs> DocumentActivated;

		/// <summary>
		/// Occurs when the host adds a sensor to a document.
		/// </summary>
		event EventHandler<DocumentAndSensorEventArgs> SensorAddedToDocument;

		/// <summary>
		/// Occurs when the host updates a sensor for a document.
		/// </summary>
		event EventHandler<DocumentAndSensorEventArgs> SensorUpdated;

		/// <summary>
		/// Occurs when the host removes a sensor from a document.
		/// </summary>
		event EventHandler<DocumentAndSensorEventArgs> SensorRemovedFromDocument;

		/// <summary>
		/// Occurs when a new batch of data occurs.
		/// </summary>
		event EventHandler<BatchOfDataEventArgs> NewDataForDocument;

		/// <summary>
		/// Occurs when a control gains focus.
		/// </summary>
		event EventHandler<ControlEventArgs> ControlGotFocus;

		/// <summary>
		/// Occurs when a control loses focus.
		/// </summary>
		event EventHandler<ControlEventArgs> ControlLostFocus;

		/// <summary>
		/// Raised when the host asks the focused control to print or show a print preview.
		/// </summary>
		event EventHandler<ControlEventArgs> Print;
		event EventHandler<ControlEventArgs> PrintPreview;

        Guid CurrentDocument { get; }
		/// <summary>
		/// Readings from the given document that fall within the start and end range.
		/// </summary>
		IReadOnlyList<HistoricReading> GetReadingsBetween(Guid documentID, DateTimeOffset start, DateTimeOffset end);

        /// <summary>
        /// The rows share the column array returned with them, so Entries[i] matches columns[i].
        /// </summary>
        Tuple<IList<IRowToReturn>, IRowToReturnColumnInformation[]> GetReadingsBetweenTable(Guid documentID, DateTimeOffset start, DateTimeOffset end);

        /// <summary>
        /// The same as GetReadingsBetweenTable, but limited to noReadings rows.
        /// </summary>
        Tuple<IList<IRowToReturn>, IRowToReturnColumnInformation[]> GetXReadingsBetweenTable(Guid documentID, DateTimeOffset start, DateTimeOffset end, int noReadings);

		IReadOnlyDictionary<SerialKey, ISensorSettings> GetListOfInstruments(Guid documentID);
		ILoggerType GetInstrumentType(SerialKey sk);
		string GetInstrumentName(SerialKey sk);

		string GetFileNameTitleString(Guid documentID);

		void UpdateMDIChildTitle(Guid controlID, string name);

		int GetNumberOfRowsInDocument(Guid documentID);

		bool IsDocumentReadOnly(Guid documentID);
	}
}
