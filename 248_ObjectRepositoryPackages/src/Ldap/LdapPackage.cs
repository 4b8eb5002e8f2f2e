/*
 * Keeps a single LDAP settings object in the repository. Install creates one with defaults only
 * when the broker has none, and Upgrade to major version 2 reapplies the defaults to every stored
 * copy.
 */
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Ldap
{
    [DataPackage(MajorVersion = 2, MinorVersion = 0)]
    public class LdapPackage : IDataPackage
    {
        #region IDataPackage Members

        public void Install(ObjectBroker broker)
        {
            LdapSettingsDataObject ldapSettings;

            ldapSettings = broker[typeof(LdapSettingsDataObject)].GetFirst() as LdapSettingsDataObject;

            // Only when GetFirst gives no settings object is a new default one added, so repeated
            // Install calls leave existing settings untouched.
            if (ldapSettings == null)
            {
                ldapSettings = new LdapSettingsDataObject();
                ldapSettings.SetDefault();
                broker.Add(ldapSettings);
            }
        }

        public bool Upgrade(MigrationHelper helper, int majorVersion)
        {
            // version update necessary, when default configuration of LDAP settings has been changed
            if (majorVersion == 2)
            {
                foreach (LdapSettingsDataObject oLdapSettingsDataObject in helper.Broker[typeof(LdapSettingsDataObject)])
                {
                    // SetDefault touches only the authentication mechanism and the anonymous flag,
                    // so server, bases, filters and proxy credentials survive the upgrade.
                    oLdapSettingsDataObject.SetDefault();
                }
                return true;
            }
            return false;
        }

        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
        {
            resultingVersion = -1;
            return false;
        }

        #endregion
    }
}
