using Microsoft.Win32;

namespace Ixdalin.Vms.Client.Shared.Authentication
{
    /// <summary>
    /// The user name of the last log-on, offered again at the next one, and whether it used the
    /// credentials of the Windows session.
    /// </summary>
    public static class UserLoginData
    {
        private const string UserValue = "User";
        private const string UseWindowsSessionValue = "UseWindowsSession";

        /// <summary>
        /// An empty string when no user was stored.
        /// </summary>
        public static string GetUser()
        {
            return LoginDataStore.Get(UserValue) as string ?? string.Empty;
        }

        public static void SetUser(string userName)
        {
            LoginDataStore.Set(UserValue, userName ?? string.Empty, RegistryValueKind.String);
        }

        public static void SetUseWindowsSession(bool useWindowsSession)
        {
            LoginDataStore.Set(UseWindowsSessionValue, useWindowsSession ? 1 : 0, RegistryValueKind.DWord);
        }
    }
}
