/*
 * Defines the single settings record for multisite access tokens: a signing-certificate property
 * string, a chain flag, how many certificates to include, and the token lifetime. Each property
 * stores its value in the base data object's indexer, and Initialize supplies defaults before the
 * package adds the record to the broker.
 */
using System.Reflection;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.MultisiteServer
{
    [InstanceLimit(1)]
    [DataClass(typeof(MultisiteServerPackage), SecurityCheck = Secured.ExistsQuery)]
    public class MultisiteAccessTokenSettingsDataObject : DataObject
    {

        public const char ValuesSeparator = ';';
        public const char KeyValueSeparator = '=';

        /// <summary>
        /// Each accessor passes its own MethodBase to the base indexer, and the getter casts the
        /// stored object straight back, so the stored value must be of the property's type.
        /// </summary>
        [DataMember]
        public string SigningCertificateProperties
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool IncludeCertificateChain
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int NumberOfIncludedCertificates
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int AccessTokenLifetimeInMinutes
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Called by MultisiteServerPackage before the object is added: 2 certificates and a
        /// 720-minute lifetime, which is 12 hours (720 / 60).
        /// </summary>
        public void Initialize()
        {
            NumberOfIncludedCertificates = 2;
            AccessTokenLifetimeInMinutes = 720;
        }

    }
}
