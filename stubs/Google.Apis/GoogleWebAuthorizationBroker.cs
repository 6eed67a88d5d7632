// Stands in for Google.Apis.Auth.OAuth2.GoogleWebAuthorizationBroker: signing in needs Google's
// sign-in service in a browser, which is not there, so it fails.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Google.Apis.Auth.OAuth2
{
    public static class GoogleWebAuthorizationBroker
    {
        public static string Folder { get; set; } = "Google.Apis.Auth";

        public static Task<UserCredential> AuthorizeAsync(ClientSecrets clientSecrets, IEnumerable<string> scopes, string user, CancellationToken taskCancellationToken, Util.Store.IDataStore dataStore = null, object codeReceiver = null)
        {
            var failed = new TaskCompletionSource<UserCredential>();
            failed.SetException(new GoogleApiException("OAuth2", "Google sign-in is not available."));
            return failed.Task;
        }
    }
}
