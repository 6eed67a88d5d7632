/*
 * Blocks the caller until an async delegate finishes, running it on the thread pool so its awaits
 * do not resume on the caller's context.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TORLANOR.ThermaDataStudio.Standard
{
    public static class AsyncHelper
    {
        private static readonly TaskFactory _taskFactory = new
            TaskFactory(CancellationToken.None,
                TaskCreationOptions.None,
                TaskContinuationOptions.None,
                TaskScheduler.Default);


        public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            // Unwrap gives the inner task from StartNew, and GetResult rethrows its exception
            // directly rather than wrapped in an AggregateException.
            return _taskFactory.StartNew(func).Unwrap().GetAwaiter().GetResult();
        }

        public static void RunSync(Func<Task> func)
        {
            _taskFactory.StartNew(func).Unwrap().GetAwaiter().GetResult();
        }
    }
}
