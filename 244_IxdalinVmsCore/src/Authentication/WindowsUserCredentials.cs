namespace Ixdalin.Vms.Core
{
    using System;
    using System.Security.Principal;

    /// <summary>
    /// Log-on as the Windows user of the process: UserName is the account name without its domain,
    /// Domain the part before the backslash (empty for a local account).
    /// </summary>
    [Serializable]
    public class WindowsUserCredentials : UserCredentials
    {
        public WindowsUserCredentials(WindowsIdentity windowsIdentity)
            : this(windowsIdentity.Name)
        {
        }

        private WindowsUserCredentials(string qualifiedName)
            : base(qualifiedName.Substring(qualifiedName.IndexOf('\\') + 1))
        {
            int separator = qualifiedName.IndexOf('\\');
            Domain = separator < 0 ? string.Empty : qualifiedName.Substring(0, separator);
        }

        public string Domain { get; }
    }
}
