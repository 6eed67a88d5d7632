// Stands in for Microsoft.Graph.DelegateAuthenticationProvider: adds the caller's token to each request.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Microsoft.Graph
{
    public class DelegateAuthenticationProvider
    {
        public DelegateAuthenticationProvider(Func<HttpRequestMessage, Task> authenticateRequestAsyncDelegate)
        {
            AuthenticateRequestAsyncDelegate = authenticateRequestAsyncDelegate;
        }

        /// <summary>
        /// Returns the delegate itself, whereas in Microsoft.Graph AuthenticateRequestAsync is a
        /// method that runs it.
        /// </summary>
        public Func<HttpRequestMessage, Task> AuthenticateRequestAsync => AuthenticateRequestAsyncDelegate;

        private Func<HttpRequestMessage, Task> AuthenticateRequestAsyncDelegate { get; }
    }
}
