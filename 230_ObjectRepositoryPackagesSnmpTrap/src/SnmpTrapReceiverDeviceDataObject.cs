/*
 * Represents an SNMP trap receiver device that extends the base device with its own aggregated set
 * of filter rules. The rules are kept as a filter definitions collection of list type Custom,
 * which the named constructor creates and the version 3 package upgrade fills from the older
 * references.
 */
using System.Reflection;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.SnmpTrap
{
    [DataClass(typeof(SnmpTrapPackage))]
    public class SnmpTrapReceiverDeviceDataObject : SnmpTrapBaseDeviceDataObject
    {
        #region ctor

        /// <summary>
        /// Leaves SnmpTrapFilterRules unset.
        /// </summary>
        public SnmpTrapReceiverDeviceDataObject()
        {
        }

        public SnmpTrapReceiverDeviceDataObject(string name, string address, ObjectBroker broker)
            : base(name, address)
        {
            // The rules collection starts empty and is marked Custom.
            this.SnmpTrapFilterRules = new SnmpTrapFilterSettingDefinitionsCollectionDataObject();
            this.SnmpTrapFilterRules.ListType = SnmpTrapFilterListTypes.Custom;
        }

        #endregion

        [DataMember(typeof(SnmpTrapFilterSettingDefinitionsCollectionDataObject), Binding.Aggregate)]
        public SnmpTrapFilterSettingDefinitionsCollectionDataObject SnmpTrapFilterRules
        {
            get { return (SnmpTrapFilterSettingDefinitionsCollectionDataObject)(DataObject)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }
    }
}
