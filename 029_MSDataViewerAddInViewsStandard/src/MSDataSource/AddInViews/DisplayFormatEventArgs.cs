using System;

namespace MSDataSource.AddInViews
{
    /// <summary>
    /// Carries no data: handlers ask the host for the new display format.
    /// </summary>
    public class DisplayFormatEventArgs : EventArgs
    {
    }
}
