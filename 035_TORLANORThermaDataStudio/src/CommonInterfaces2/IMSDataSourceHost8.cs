using System;
using System.Collections.Generic;
using TORLANOR.ThermaDataStudio.AddInViews;
using MSDataSource.AddInViews;
using IOptionsPage = TORLANOR.ThermaDataStudio.AddInViews.IOptionsPage;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces2
{
    /// <summary>
    /// MSDataSource Host 8
    /// </summary>
    /// <remarks>This differs from that in the MSDataSourceInterfaces project as it uses later versions of the inherited interfaces</remarks>
    public interface IMSDataSourceHost8 : IMSDataSourceHost7
    {
        /// <summary>
        /// Gets the email summary string.
        /// </summary>
        /// <returns>The email summary.</returns>
        string GetEmailSummaryString();

        /// <summary>
        /// Gets the email options.
        /// </summary>
        /// <returns>A list of options pages.</returns>
        List<IOptionsPage> GetEmailOptions();

        /// <summary>
        /// Builds a log file from auto-archived readings; sensor settings are paired with an int
        /// key in each tuple. Returns whether the file was created.
        /// </summary>
        bool CreateFileFromAutoArchive(string filename,
            IList<IHistoricReading> readings,
            IList<Tuple<int, ISensorSettings>> sensorInformation);

        /// <summary>
        /// Updates the progress in status bar.
        /// </summary>
        /// <param name="showProgress">if set to <c>true</c> [show progress].</param>
        /// <param name="position">The position.</param>
        /// <param name="maximum">The maximum.</param>
        /// <param name="text">The text.</param>
        void UpdateProgressInStatusBar(bool showProgress, int position, int maximum, string text);
    }
}
