// Stands in for Google.Apis.Auth.OAuth2.Flows.GoogleAuthorizationCodeFlow: no token is ever stored here.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2.Responses;

namespace Google.Apis.Auth.OAuth2.Flows
{
    public class GoogleAuthorizationCodeFlow
    {
        public class Initializer
        {
            public IEnumerable<string> Scopes { get; set; }
            public ClientSecrets ClientSecrets { get; set; }
            public Util.Store.IDataStore DataStore { get; set; }
        }

        public GoogleAuthorizationCodeFlow(Initializer initializer)
        {
        }

        public Util.IClock Clock => Util.SystemClock.Default;

        /// <summary>
        /// The answer is always null here, while Google's loads the user's stored token from its
        /// DataStore.
        /// </summary>
        public Task<TokenResponse> LoadTokenAsync(string userId, CancellationToken taskCancellationToken)
        {
            return Task.FromResult<TokenResponse>(null);
        }
    }
}
