using Microsoft.Identity.Client;

namespace TORLANOR.ThermaDataStudio.EmailAlerts
{
    /// <summary>
    /// The one cache of Office 365 sign-ins the Microsoft sign-in client keeps for this user.
    /// </summary>
    internal static class TokenCacheHelper
    {
        private static TokenCache usertokenCache;

        public static TokenCache GetUserCache()
        {
            if (usertokenCache == null)
            {
                usertokenCache = new TokenCache();
            }
            return usertokenCache;
        }
    }
}
