using System.Security.Principal;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Checks the rights of the current process.
    /// </summary>
    public static class PrivilegeUtil
    {
        /// <summary>
        /// True if the process runs with administrator rights (elevated, when user account control is on).
        /// </summary>
        public static bool IsRunAsAdministrator()
        {
            using (var identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
