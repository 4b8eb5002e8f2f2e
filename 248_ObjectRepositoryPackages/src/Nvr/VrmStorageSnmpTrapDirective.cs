using System.Reflection;

using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Nvr
{
    /// <summary>
    /// Contains setting for the sending trap of changed storage information to the registered SNMP manager.
    /// </summary>
    [DataClass(typeof(NvrPackage))]
    public class VrmStorageSnmpTrapDirective : DataObject
    {
       /// <summary>
        /// Creates a new instance of the <see cref="VrmStorageSnmpTrapDirective"/> type.
        /// </summary>
        public VrmStorageSnmpTrapDirective()
        {
        }

        /// <summary>
        /// Gets the assigned target DataObject.
        /// </summary>
        [DataMember(Binding.Aggregate)]
        [NotNull]
        [Unique]
        public DataObject Target
        {
            // Soft binding, not null and unique: each target can have at most one trap directive.
            get => (DataObject)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Gets the internal (constant) name of the configured trap directive.
        /// </summary>
        [DataMember(CaseInsensitive = true)]
        [NotNull(TriggerStringEmpty = true)]
        [Unique]
        public string InternalName
        {
            // Uniqueness is case-insensitive and an empty string counts as missing, so "Abc" and
            // "abc" collide and "" is rejected.
            get => (string)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Gets the StorageType that triggers this directive.
        /// </summary>
        [DataMember(typeof(int))]
        public ValueCollection<int> SupportedStorageTypes => new ValueCollection<int>(this[MethodBase.GetCurrentMethod()]);
    }
}
