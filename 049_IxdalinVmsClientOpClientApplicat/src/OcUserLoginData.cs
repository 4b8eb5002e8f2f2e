/*
 * Remembers the last user name entered in the operator client in the CurrentUser store under a
 * fixed key. SetUser writes it, and GetUser reads it back, passing Admin as the default value to
 * Read.
 */
using SystemDI = System.Windows.Forms;

using Ixdalin.Utilities;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    /// <summary>
    /// Contains member functions to get or set user login data for Operator Client
    /// </summary>
    internal static class OcUserLoginData
    {
        #region constants
        private const string DefaultUserName = "Admin";
        private const string SubKeyLastGartevoUser = "LastOcGartevoUser";
        #endregion constants

        #region internal methods
        internal static string GetUser()
        {
            return CurrentUser.Read(SubKeyLastGartevoUser, DefaultUserName);
        }

        internal static void SetUser(string user)
        {
            CurrentUser.Save(SubKeyLastGartevoUser, user);
        }
        #endregion internal methods
    }    
}
