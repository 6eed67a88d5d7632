// Stands in for Google.Apis.Services.BaseClientService.
namespace Google.Apis.Services
{
    public abstract class BaseClientService : System.IDisposable
    {
        public class Initializer
        {
            public Http.IConfigurableHttpClientInitializer HttpClientInitializer { get; set; }
            public string ApplicationName { get; set; }
        }

        /// <summary>
        /// The initializer is ignored, unlike Google's, which builds the service's HTTP client from
        /// it.
        /// </summary>
        protected BaseClientService(Initializer initializer)
        {
        }

        public void Dispose()
        {
        }
    }
}
