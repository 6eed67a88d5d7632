using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Handlers.Reading;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces.Host
{
    /// <summary>
    /// Adds per-document access by Guid. Sensors here are keyed by SerialKey, not by the int keys
    /// CreateDocumentFile takes. Range limits are DateTimeOffset values, which compare by instant,
    /// so 10:00 +01:00 equals 09:00 +00:00. Sensor info passed to AddReadingsToDocument is appended
    /// only for sensors the document lacks.
    /// </summary>
    public interface IFileSupportExtensionHost : IStudioExtensionHost, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Requests sensor information of a given document
        /// </summary>
        /// <param name="documentID">The id of the document to request info for</param>
        /// <returns>The sensor information for the sensors in the document</returns>
        IReadOnlyDictionary<SerialKey, ISensorSettings> RequestSensorInformationForDocument(Guid documentID);

        /// <summary>
        /// Gets historic reading information between the two limits in the requested document
        /// </summary>
        /// <param name="documentID">The id of the document</param>
        /// <param name="start">The start time to pull readings from</param>
        /// <param name="end">The end time to pull reading to</param>
        /// <returns>The list of readings requested</returns>
        IReadOnlyList<HistoricReading> GetReadingsBetween(Guid documentID, DateTimeOffset start, DateTimeOffset end);

        /// <summary>
        /// Adds the supported readings to the requested document
        /// </summary>
        /// <param name="documentID">They id to add readings to</param>
        /// <param name="readings">The readings to add to the document</param>
        /// <param name="sensorInfo">Sensor information to append if the sensors don't exist already</param>
        void AddReadingsToDocument(Guid documentID, IReadOnlyList<HistoricReading> readings, IReadOnlyDictionary<SerialKey, ISensorSettings> sensorInfo);
    }
}
