// Stands in for Microsoft.Identity.Client.AuthenticationResult.
using System.Collections.Generic;

namespace Microsoft.Identity.Client
{
    public class AuthenticationResult
    {
        /// <summary>
        /// Settable here, while the MSAL result is read-only.
        /// </summary>
        public string AccessToken { get; set; }
        public IEnumerable<string> Scopes { get; set; }
        public IUser User { get; set; }
    }
}
