using System.Reflection;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.SnmpTrap
{
    [DataClass(typeof(SnmpTrapFilterSettingsPackage))]
    public class SnmpTrapFilterSettingDefinitionsCollectionDataObject : CoreDataObject
    {
        /// <summary>
        /// Defines the kind of list this collection of SnmpTrapFilterSettingDataObject is
        /// </summary>
        [DataMember(typeof(int))]
        public SnmpTrapFilterListTypes ListType
        {
            // The enum is stored as an int, so renumbering SnmpTrapFilterListTypes would change
            // the meaning of stored data.
            get { return (SnmpTrapFilterListTypes)(int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (int)value; }
        }

        /// <summary>
        /// Defines a collection of a list from available SnmpTrapFilterSettingDataObject
        /// </summary>
        [DataMember(typeof(SnmpTrapFilterSettingDataObject), Binding.Aggregate)]
        public ValueCollection<SnmpTrapFilterSettingDataObject> SnmpTrapFilterSettings
        {
            get { return new ValueCollection<SnmpTrapFilterSettingDataObject>(this[MethodBase.GetCurrentMethod()], this); }
        }

    }

}
