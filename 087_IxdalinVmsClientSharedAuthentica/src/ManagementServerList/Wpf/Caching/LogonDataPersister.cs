using System;
using System.Security.Cryptography;
using System.Text;
using Ixdalin.Controls.EventItemBasedComboBox;
using Microsoft.Win32;

namespace Ixdalin.Vms.Client.Shared.Authentication.ManagementServerList.Wpf.Caching
{
    /// <summary>
    /// The log-on data of the enterprise management server kept for the next log-on: address and
    /// user as the stored EMS connection, the password protected for the current Windows user.
    /// </summary>
    public class LogonDataPersister
    {
        private const string PasswordValue = "EmsPassword";
        private readonly IConnectionLoginData connectionLoginData = new EmsConnectionLoginData();

        public void GetLogonData(out string serverAddress, out string userName, out string password)
        {
            var connection = connectionLoginData.GetConnection();
            serverAddress = connection.AdditionalData;
            userName = connection.DisplayText;
            var protectedPassword = LoginDataStore.Get(PasswordValue) as byte[];
            password = protectedPassword == null
                ? string.Empty
                : Encoding.UTF8.GetString(ProtectedData.Unprotect(protectedPassword, null, DataProtectionScope.CurrentUser));
        }

        public void SaveLogonData(string serverAddress, string userName, string password)
        {
            connectionLoginData.SetConnection(new EventItemEntry(userName ?? string.Empty, serverAddress));
            LoginDataStore.Set(PasswordValue,
                ProtectedData.Protect(Encoding.UTF8.GetBytes(password ?? string.Empty), null, DataProtectionScope.CurrentUser),
                RegistryValueKind.Binary);
        }
    }
}
