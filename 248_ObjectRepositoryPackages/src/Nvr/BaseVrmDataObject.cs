/*
 * Models a VRM device as a repository data object. Most settings are persisted members, stored
 * through the base indexer under the MethodBase of each accessor. The address and the protocol can
 * be masked by transient overrides that are not persisted. NetworkAddress resolves the effective
 * address and is also the key for the static State, CanAuthenticate and HasWrongVersion
 * containers, so that runtime status is shared by every instance with the same address. Protocol,
 * Credentials and NetworkAddress together build the CmlibConnection string.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Reflection;

using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.Config;

using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.Network;

namespace ObjectRepository.Packages.Nvr
{
    [DataClass(typeof(NvrPackage)), AuditTrailClass(DomainCategory.Devices, "DeviceType_PrimaryVrm", true)]
    public abstract class BaseVrmDataObject
        : DeviceDataObject, IConfigurableNetworkDevice, IExtendedMappableNetworkDevice, IPingable, IProtectedDevice, IAssignable, ICmlibDevice
    {
        protected const string DefaultProtocol = "rcpp";
        protected const string SecureProtocol = "https";

        /// <summary>
        /// These three static containers carry no DataMember attribute, so the status they hold is
        /// not persisted. It is shared by every instance whose NetworkAddress resolves to the same
        /// key.
        /// </summary>
        private static readonly ValueContainer<string, bool> WrongVersion =
            new ValueContainer<string, bool>(false) { IgnoreNullKeys = true };

        private static readonly ValueContainer<string, State> States =
            new ValueContainer<string, State>(State.Unknown) { IgnoreNullKeys = true };

        private static readonly ValueContainer<string, AuthenticationState> AuthStates =
            new ValueContainer<string, AuthenticationState>(AuthenticationState.UnknownAuthentication) { IgnoreNullKeys = true };

        /// <summary>
        /// Per-instance overrides wrapped in TransientData together with this object; they are not
        /// data members, so they stay outside the persisted state.
        /// </summary>
        private TransientData<string> transientNetworkAddress;
        private TransientData<string> protocol;

        protected BaseVrmDataObject()
        {
        }

        protected BaseVrmDataObject(string networkAddress, string displayName)
        {
            // Goes through NetworkAddress, whose setter writes the persisted LocalNetworkAddress.
            NetworkAddress = networkAddress;
            _DisplayName = displayName;
            HttpPort = 80;
            HttpsPort = 443;
        }

        /// <summary>
        /// Persisted address, stored under the type key NetworkAddress; read it directly when you
        /// need the untranslated value that no transient override has masked, as Protocol does.
        /// </summary>
        [DataMember(TypeKey = "NetworkAddress"), AuditTrailMember(DomainType.Identifier, "NetworkAddress", IncludeMode.OnChange)]
        [NotNull(TriggerStringEmpty = true)]
        public string LocalNetworkAddress
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMemberReference]
        public string NetworkAddress
        {
            // A transient override wins over the stored address; otherwise the stored value is
            // passed through TranslateAddress. The setter only writes LocalNetworkAddress, so an
            // override that is still set keeps masking the new value.
            get { return TransientNetworkAddress ?? TranslateAddress(LocalNetworkAddress); }
            set { LocalNetworkAddress = value; }
        }

        public string TransientNetworkAddress
        {
            get { return transientNetworkAddress == null ? null : transientNetworkAddress.GetValue(); }
            set
            {
                transientNetworkAddress = new TransientData<string>(value, this);
            }
        }

        [DataMember, AuditTrailMember(DomainType.Main, "UserName", IncludeMode.Always)]
        public string UserName
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember, AuditTrailMember(DomainType.Main, "Password", IncludeMode.Always, ConverterType.PasswordMask)]
        public string Password
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        public NetworkCredential Credentials
        {
            // Builds a new NetworkCredential on each read, so changing the returned object does
            // not change UserName or Password; assign a credential back through the setter
            // instead.
            get { return new NetworkCredential(UserName, Password); }
            set
            {
                // A null credential clears both members to empty strings rather than storing null.
                if (value == null)
                {
                    UserName = string.Empty;
                    Password = string.Empty;
                }
                else
                {
                    UserName = value.UserName;
                    Password = value.Password;
                }
            }
        }

        public string Protocol
        {
            get
            {
                // An explicit transient protocol takes precedence; otherwise SecureConnection
                // picks the default, e.g. true gives "https" and false gives "rcpp". The choice is
                // then passed to TranslateProtocol together with the untranslated
                // LocalNetworkAddress.
                var localProtocol = protocol?.GetValue();
                localProtocol = localProtocol ?? (SecureConnection ? BaseVrmDataObject.SecureProtocol : BaseVrmDataObject.DefaultProtocol);
                return TranslateProtocol(localProtocol, LocalNetworkAddress);
            }
            set
            {
                protocol = new TransientData<string>(value, this);
            }
        }

        [DataMember, AuditTrailMember(DomainType.Main, "NetworkPortHttp")]
        public int HttpPort
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember, AuditTrailMember(DomainType.Main, "NetworkPortHttps")]
        public int HttpsPort
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember, AuditTrailMember(DomainType.Main, "SecureConnection")]
        public bool SecureConnection
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        // VSDK for VRM
        public string VsdkDeviceTypeName { get { return "dteSM"; } }

        public IEnumerable<PortAndProtocol> SupportedRoutedAccessPorts
        {
            get
            {
                // Iterator body, so the ports are read when the sequence is enumerated, not when
                // the property is fetched; the HTTPS port is yielded before the HTTP port.
                yield return new PortAndProtocol(HttpsPort, ObjectRepository.Packages.Network.Protocol.Https);
                yield return new PortAndProtocol(HttpPort, ObjectRepository.Packages.Network.Protocol.Http);
            }
        }

        public virtual State State
        {
            // Keyed by the effective NetworkAddress, so setting a transient address changes which
            // shared entry is read and written.
            get { return States[NetworkAddress]; }
            set { States[NetworkAddress] = value; }
        }

        public virtual AuthenticationState CanAuthenticate
        {
            get { return AuthStates[NetworkAddress]; }
            set { AuthStates[NetworkAddress] = value; }
        }

        [DataMember]
        public virtual AssignmentState AssignmentState
        {
            // Stored as int and cast back to the enum on read.
            get { return (AssignmentState)(int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        public string ChapPassword
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        public virtual bool HasWrongVersion
        {
            get { return WrongVersion[NetworkAddress]; }
            set { WrongVersion[NetworkAddress] = value; }
        }

        public string CmlibConnection
        {
            get { return Protocol + "://" + Credentials.UserName + ":" + Credentials.Password + "@" + NetworkAddress; }
        }
    }
}
