// Stands in for Google.Apis.Requests.ClientServiceRequest: a request to a Google service. There is
// no Google service here, so executing one fails as an unreachable service would.
using System.Threading.Tasks;

namespace Google.Apis.Requests
{
    public class ClientServiceRequest<TResponse>
    {
        private readonly string serviceName;

        public ClientServiceRequest(string serviceName)
        {
            this.serviceName = serviceName;
        }

        public TResponse Execute()
        {
            throw new GoogleApiException(serviceName, "The Google service cannot be reached.");
        }

        public Task<TResponse> ExecuteAsync()
        {
            return Task.Run(() => Execute());
        }
    }
}
