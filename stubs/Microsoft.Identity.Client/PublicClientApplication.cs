// Stands in for Microsoft.Identity.Client.PublicClientApplication (MSAL 1.x): no user is signed in,
// so a silent token needs the sign-in screen, and that sign-in service is not available here.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
    public class PublicClientApplication
    {
        private readonly List<IUser> users = new List<IUser>();

        public PublicClientApplication(string clientId, string authority, TokenCache userTokenCache)
        {
            ClientId = clientId;
            Authority = authority;
            UserTokenCache = userTokenCache;
        }

        public string ClientId { get; }
        public string Authority { get; }
        public TokenCache UserTokenCache { get; }
        /// <summary>
        /// Always empty here, whereas MSAL lists the users from its token cache.
        /// </summary>
        public IEnumerable<IUser> Users => users;

        /// <summary>
        /// The scopes and user are ignored, so this fails even for a user MSAL holds tokens for.
        /// </summary>
        public Task<AuthenticationResult> AcquireTokenSilentAsync(IEnumerable<string> scopes, IUser user)
        {
            return Failed(new MsalUiRequiredException("user_null", "No user is signed in."));
        }

        public Task<AuthenticationResult> AcquireTokenAsync(IEnumerable<string> scopes)
        {
            return Failed(new MsalException("service_not_available", "Office 365 sign-in is not available."));
        }

        public void Remove(IUser user)
        {
            users.Remove(user);
        }

        private static Task<AuthenticationResult> Failed(MsalException exception)
        {
            var failed = new TaskCompletionSource<AuthenticationResult>();
            failed.SetException(exception);
            return failed.Task;
        }
    }
}
