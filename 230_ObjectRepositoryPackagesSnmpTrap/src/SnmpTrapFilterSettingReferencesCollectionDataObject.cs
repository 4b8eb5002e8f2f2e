/*
 * Exposes a data object's list of SNMP trap filter settings, plus a helper that returns the first
 * entry or null.
 */
namespace ObjectRepository.Packages.SnmpTrap
{
    using System.Linq;
    using System.Reflection;
    using Ixdalin;
    using Ixdalin.RuntimeExtension;
	using ObjectRepository.Packages.Core;
	using ObjectRepository.TypeSystem;

    [DataClass(typeof(SnmpTrapFilterSettingsPackage))] public class SnmpTrapFilterSettingReferencesCollectionDataObject : CoreDataObject
    {
        /// <summary>
        /// Each read builds a new ValueCollection over whatever this object's indexer returns when
        /// keyed by this getter's own MethodBase.
        /// </summary>
        [DataMember(typeof(SnmpTrapFilterSettingDataObject), Binding.Default)] public ValueCollection<SnmpTrapFilterSettingDataObject> SnmpTrapFilterSettings { get { return new ValueCollection<SnmpTrapFilterSettingDataObject>(this[MethodBase.GetCurrentMethod()], this); } }

        public SnmpTrapFilterSettingDataObject GetFirstReference()
        {
            if (this.SnmpTrapFilterSettings.Count == 0)
            {
                return null;
            }
            
            // The typed ToArray copy is cast back to the element array so that index 0 can be read
            // directly.
            SnmpTrapFilterSettingDataObject[] snmpTrapFilterSettingDataObjectArray = (SnmpTrapFilterSettingDataObject[])this.SnmpTrapFilterSettings.ToArray(typeof(SnmpTrapFilterSettingDataObject));
            if (snmpTrapFilterSettingDataObjectArray.Length <= 0)
            {
               return null;
            }
            
            return snmpTrapFilterSettingDataObjectArray[0];
        }
    }
}
