using System;

namespace VisualImageFinder.Common
{
    /// <summary>
    /// The program's registration state, from the registry flags that the Register screen writes.
    /// </summary>
    public static class AppManager
    {
        public static bool IsAppRegistered()
        {
            return IsFlagSet("IsOnlineRegistered");
        }

        public static bool IsAppLocalRegistered()
        {
            return IsFlagSet("IsOfflineRegistered");
        }

        /// <summary>
        /// Stand-in for the maker's licence server, which cannot be reached from this code:
        /// it always refuses, so no key is ever accepted online.
        /// </summary>
        public static AppManagerResponse OnlineVerifyKey(string email, string key)
        {
            return new AppManagerResponse
            {
                Success = false,
                Message = "Your license key could not be verified.",
                Status = AppStatus.Unregistered
            };
        }

        private static bool IsFlagSet(string name)
        {
            bool flag;
            return bool.TryParse(Convert.ToString(RegistryHelper.GetRegistryKeyValue(name)), out flag) && flag;
        }
    }
}
