using Microsoft.Win32;

namespace Ixdalin.Vms.Client.Shared.Authentication
{
    /// <summary>
    /// Where the login dialogs keep what they offer at the next log-on: values under
    /// HKEY_CURRENT_USER\Software\Ixdalin\Login.
    /// </summary>
    internal static class LoginDataStore
    {
        private const string KeyName = @"Software\Ixdalin\Login";

        internal static object Get(string name)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(KeyName))
            {
                return key?.GetValue(name);
            }
        }

        internal static void Set(string name, object value, RegistryValueKind kind)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KeyName))
            {
                key.SetValue(name, value, kind);
            }
        }
    }
}
