/*
 * Opens the LDAP server settings dialog modally when the command runs, but only if the form
 * reports the LDAP service as available; otherwise Execute does nothing.
 */
using Ixdalin.HostApplication.Api;

namespace Ixdalin.Vms.Config.UserAccessManagement.LdapGroups
{
    internal class LdapServerSettingsCommand : ICommand
    {
        #region ICommand Members

        public string Name
        {
            get { return "LdapServerSettingsCommand"; }
        }

        public void Execute()
        {
            LdapServerSettings ldapServerForm = new LdapServerSettings();

            if (ldapServerForm.LdapServiceAvailable == true)
            {
                ldapServerForm.ShowDialog();
            }
        }

        #endregion
    }
}
