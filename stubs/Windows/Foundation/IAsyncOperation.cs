// Stand-in for Windows.Foundation.IAsyncOperation<TResult> (Windows Runtime); awaited through
// System.WindowsRuntimeSystemExtensions.
namespace Windows.Foundation
{
    public interface IAsyncOperation<TResult>
    {
        TResult GetResults();
    }
}
