// Stands in for Google.GoogleApiException: an error reported by a Google service.
namespace Google
{
    public class GoogleApiException : System.Exception
    {
        public GoogleApiException(string serviceName, string message) : base(message)
        {
            ServiceName = serviceName;
        }

        public string ServiceName { get; }
    }
}
