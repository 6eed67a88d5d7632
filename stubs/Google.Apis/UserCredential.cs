// Stands in for Google.Apis.Auth.OAuth2.UserCredential: a signed-in Google user; refreshing needs
// Google's sign-in service, so it fails here.
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;

namespace Google.Apis.Auth.OAuth2
{
    public class UserCredential : Http.IConfigurableHttpClientInitializer
    {
        public UserCredential(GoogleAuthorizationCodeFlow flow, string userId, TokenResponse token)
        {
            Flow = flow;
            UserId = userId;
            Token = token;
        }

        public GoogleAuthorizationCodeFlow Flow { get; }
        public string UserId { get; }
        public TokenResponse Token { get; set; }

        public Task<bool> RefreshTokenAsync(CancellationToken taskCancellationToken)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Makes no request here; the library revokes the token through the flow.
        /// </summary>
        public Task<bool> RevokeTokenAsync(CancellationToken taskCancellationToken)
        {
            Token = null;
            return Task.FromResult(true);
        }
    }
}
