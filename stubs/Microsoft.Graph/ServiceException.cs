// Stands in for Microsoft.Graph.ServiceException.
namespace Microsoft.Graph
{
    public class ServiceException : System.Exception
    {
        public ServiceException(Error error) : base(error.Message)
        {
            Error = error;
        }

        public Error Error { get; }
    }
}
