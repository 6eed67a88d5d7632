using System;
using System.Collections.Generic;
using MSDataSource.AddInViews;
using TORLANOR.ThermaDataStudio.CommonInterfaces4;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces5
{
    /// <summary>
    /// Extend the DataSourceHost with downloads holding several logs
    /// </summary>
    public interface IMSDataSourceHost12 : IMSDataSourceHost11
    {
        /// <summary>
        /// Opens a new document holding the readings of a download made of several logs
        /// </summary>
        /// <param name="readings">the downloaded readings</param>
        /// <param name="fileName">the name for the new document</param>
        /// <param name="additionalInformation">the serialised log information</param>
        /// <param name="logs">each log's number with its first and last reading time</param>
        void MassAddHistoricDataFromMultiLogForNewFile(IList<IHistoricReading> readings, string fileName, string additionalInformation, Dictionary<int, Tuple<DateTime, DateTime>> logs);
    }
}
