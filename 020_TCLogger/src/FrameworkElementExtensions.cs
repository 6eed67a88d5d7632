using System;
using System.Windows;

namespace TCLogger
{
    internal static class FrameworkElementExtensions
    {
        /// <summary>
        /// Releases an options page's resources when it holds any.
        /// </summary>
        internal static void Dispose(this FrameworkElement element)
        {
            (element as IDisposable)?.Dispose();
        }
    }
}
