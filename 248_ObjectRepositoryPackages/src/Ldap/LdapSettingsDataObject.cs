/*
 * Holds LDAP connection and lookup settings as a repository data object under LdapPackage: server
 * and port, secure-connection mode, authentication mechanism, user and group search bases and
 * filters, anonymous access, and proxy credentials. Each property goes through the base indexer,
 * keyed by the accessor's MethodInfo. SetDefault assigns only two of these values. LdapPackage
 * calls it when creating the first object and again when upgrading to major version 2.
 */
namespace ObjectRepository.Packages.Ldap
{
    using System.DirectoryServices.Protocols;
    using System.Reflection;
    using ObjectRepository.TypeSystem;
    using ObjectRepository.Packages.Core;

    [DataClass(typeof(LdapPackage))]
    public class LdapSettingsDataObject : CoreDataObject
    {
        /// <summary>
        /// AuthType comes from System.DirectoryServices.Protocols. All other properties keep
        /// whatever is already stored, so calling this on a configured object resets only the
        /// mechanism and the anonymous flag.
        /// </summary>
        public void SetDefault()
        {
            this.LdapAuthenticationMechanism = AuthType.Negotiate;
            this.LdapAnonymousUser = false;
        }

        #region Properties

        [DataMember]
        public string LdapServer
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public uint LdapServerPort
        {
            // The stored value is unboxed as int and then converted to uint, so in an unchecked
            // context a stored -1 would read back as 4294967295.
            get { return (uint)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int LdapSecureConnection
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public AuthType LdapAuthenticationMechanism
        {
            // The enum is kept as an int: the setter converts it to its numeric value, and the
            // getter unboxes that int before casting back to AuthType.
            get { return (AuthType)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        public string LdapUserBase
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string LdapUserFilter
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string LdapGroupBase
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string LdapGroupFilter
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool LdapAnonymousUser
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string LdapProxyUser
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string LdapProxyPassword
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string LdapGroupSearchFilter
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        #endregion
    }
}
