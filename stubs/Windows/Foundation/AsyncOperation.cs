// Stand-in helper behind Windows.Foundation.IAsyncOperation<TResult>: an operation carried by a Task.
using System.Threading.Tasks;

namespace Windows.Foundation
{
    internal class AsyncOperation<TResult> : IAsyncOperation<TResult>
    {
        internal AsyncOperation(Task<TResult> task)
        {
            Task = task;
        }

        internal Task<TResult> Task { get; }

        public TResult GetResults()
        {
            // This blocks on an unfinished task; Windows's GetResults throws instead.
            return Task.Result;
        }

        internal static IAsyncOperation<TResult> FromResult(TResult result)
        {
            return new AsyncOperation<TResult>(System.Threading.Tasks.Task.FromResult(result));
        }
    }
}
