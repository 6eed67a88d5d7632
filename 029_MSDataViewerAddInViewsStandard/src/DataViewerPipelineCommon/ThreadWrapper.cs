using System.Threading;

namespace DataViewerPipelineCommon
{
    /// <summary>
    /// Starts worker threads for add-ins.
    /// </summary>
    public static class ThreadWrapper
    {
        /// <summary>
        /// Starts a new thread running <paramref name="start"/> with <paramref name="value"/> and
        /// returns it, so the caller can Join it later.
        /// </summary>
        public static Thread StartThread(ParameterizedThreadStart start, object value)
        {
            var thread = new Thread(start);
            thread.Start(value);
            return thread;
        }
    }
}
