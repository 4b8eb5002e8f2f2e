/*
 * Holds the system's identity provider settings: which provider kind is in use, plus the string
 * values that describe its tenant, client, application, claim and addresses. Each property reads
 * and writes the base DataObject storage, keyed by the running accessor's MethodBase. Every member
 * carries an audit trail attribute in the settings domain with IncludeMode.Both, so its changes
 * feed the settings audit trail. The class is declared with an instance limit of one.
 */
using System.Reflection;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.SystemSettings
{
    [DataClass(typeof(SystemSettingsPackage))]
    [InstanceLimit(1)]
    [AuditTrailClass(DomainCategory.DeviceType_Settings, "DeviceType_Settings", true)]
    public class IdentitySettingsDataObject : DataObject
    {
        public IdentitySettingsDataObject()
        {
        }

        /// <summary>
        /// This is the only member here whose audit entry uses the CaseDict converter, which fits a
        /// value drawn from a fixed set of enum cases.
        /// </summary>
        [DataMember]
        [AuditTrailMember(DomainType.Settings, "AuditTrail_IdentityProviderId", IncludeMode.Both, ConverterType.CaseDict)]
        public IdentityProviderTypeId TypeId
        {
            // The value is held as an int, so the getter unboxes to int first and then casts to
            // the enum. An unboxing cast straight to the enum would fail on a boxed int. An int
            // outside the defined cases still comes back, so 5 yields (IdentityProviderTypeId)5.
            get { return (IdentityProviderTypeId)(int)base[MethodBase.GetCurrentMethod()]; }
            // The setter stores the integer value, so CustomId writes 2. This keeps the stored
            // type in step with the getter's unboxing cast.
            set { base[MethodBase.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        [AuditTrailMember(DomainType.Settings, "AuditTrail_TenantId", IncludeMode.Both)]
        public string TenantId
        {
            get { return (string)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        [AuditTrailMember(DomainType.Settings, "AuditTrail_ClientId", IncludeMode.Both)]
        public string ClientId
        {
            get { return (string)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        [AuditTrailMember(DomainType.Settings, "AuditTrail_ApplicationId", IncludeMode.Both)]
        public string ApplicationId
        {
            get { return (string)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The secret's audit entry goes through the Sha256Hash converter, while the other string
        /// members use the default converter.
        /// </summary>
        [DataMember]
        [AuditTrailMember(DomainType.Settings, "AuditTrail_ApplicationSecret", IncludeMode.Both, ConverterType.Sha256Hash)]
        public string ApplicationSecret
        {
            get { return (string)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        [AuditTrailMember(DomainType.Settings, "AuditTrail_ClaimName", IncludeMode.Both)]
        public string ClaimName
        {
            get { return (string)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        [AuditTrailMember(DomainType.Settings, "AuditTrail_Issuer", IncludeMode.Both)]
        public string Issuer
        {
            get { return (string)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        [AuditTrailMember(DomainType.Settings, "AuditTrail_ExternalAddress", IncludeMode.Both)]
        public string ExternalAddress
        {
            get { return (string)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        [AuditTrailMember(DomainType.Settings, "AuditTrail_ProxyServer", IncludeMode.Both)]
        public string ProxyServer
        {
            get { return (string)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }
    }
}
