using System;
using System.Collections.Generic;

namespace MSDataSource.AddInViews
{
    /// <summary>
    /// Add-in view of a data source: the host initialises it, shows its buttons and options pages
    /// and passes button presses and probe edits back to it.
    /// </summary>
    public interface IMSDataSource : IDisposable
    {
        IList<IButtonRequestObject> Buttons { get; }

        bool InhibitReadings { get; set; }

        string Name { get; }

        IList<IOptionsPage> OptionsPages { get; }

        IList<SupportedFileTypes> supportedFileTypes { get; }

        Version Version { get; }

        /// <summary>
        /// Returns false when the data source cannot work with this host.
        /// </summary>
        bool InitialiseDataSource(IMSDataSourceHost host, bool runOnStart, UnitsType currentUnits);

        LoadForPreviewReturnType LoadForPreview(string filename);

        void OpenFile(string Filename);

        bool ShouldOpenBlankDocument();

        void ButtonStateChangeOccured(Guid buttonID, bool newState);

        void DeviceChange(IntPtr hWnd, IntPtr lParam, int msg, IntPtr wParam);

        void UpdateProbeInformation(int probeID, string probeName, decimal highLimit, decimal lowLimit, decimal offset);
    }
}
