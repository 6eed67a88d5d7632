// Stands in for Microsoft.Graph.GraphServiceClient: me/sendMail. The request is authenticated as the
// real client does, then refused, as there is no Office 365 service here.
using System.Net.Http;
using System.Threading.Tasks;

namespace Microsoft.Graph
{
    public class GraphServiceClient
    {
        private readonly DelegateAuthenticationProvider authenticationProvider;

        public GraphServiceClient(DelegateAuthenticationProvider authenticationProvider)
        {
            this.authenticationProvider = authenticationProvider;
        }

        public UserRequestBuilder Me => new UserRequestBuilder(authenticationProvider);

        public class UserRequestBuilder
        {
            private readonly DelegateAuthenticationProvider authenticationProvider;

            internal UserRequestBuilder(DelegateAuthenticationProvider authenticationProvider)
            {
                this.authenticationProvider = authenticationProvider;
            }

            /// <summary>
            /// The message and saveToSentItems are dropped here, while the Graph builder sends them
            /// in the request body.
            /// </summary>
            public UserSendMailRequestBuilder SendMail(Message message, bool? saveToSentItems)
            {
                return new UserSendMailRequestBuilder(authenticationProvider);
            }
        }

        public class UserSendMailRequestBuilder
        {
            private readonly DelegateAuthenticationProvider authenticationProvider;

            internal UserSendMailRequestBuilder(DelegateAuthenticationProvider authenticationProvider)
            {
                this.authenticationProvider = authenticationProvider;
            }

            public UserSendMailRequestBuilder Request()
            {
                return this;
            }

            public async Task PostAsync()
            {
                await authenticationProvider.AuthenticateRequestAsync(new HttpRequestMessage(HttpMethod.Post, "me/sendMail"));
                throw new ServiceException(new Error { Code = "serviceNotAvailable", Message = "Office 365 is not available." });
            }
        }
    }
}
