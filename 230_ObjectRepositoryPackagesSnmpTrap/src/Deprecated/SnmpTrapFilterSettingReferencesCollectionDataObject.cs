/*
 * Keeps an older collection of filter settings so that the SnmpTrapPackage upgrade to major
 * version 3 can read it and copy its entries into new filter rules. Each access to
 * SnmpTrapFilterSettings wraps the stored member in a new ValueCollection. GetFirstReference
 * returns the first entry, or null when the collection is empty.
 */
using System.Reflection;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.SnmpTrap.Deprecated
{
    [DataClass(typeof(SnmpTrapFilterSettingsPackage))]
    public class SnmpTrapFilterSettingReferencesCollectionDataObject : CoreDataObject
    {
        /// <summary>
        /// Defines a collection of a list from available SnmpTrapFilterSettingDataObject
        /// </summary>
        [DataMember(typeof(SnmpTrapFilterSettingDataObject), Binding.Aggregate)]
        public ValueCollection<SnmpTrapFilterSettingDataObject> SnmpTrapFilterSettings
        {
            get { return new ValueCollection<SnmpTrapFilterSettingDataObject>(this[MethodBase.GetCurrentMethod()], this); }
        }



        public SnmpTrapFilterSettingDataObject GetFirstReference()
        {
            if (SnmpTrapFilterSettings.Count == 0)
            {
                return null;
            }

            // ToArray returns an array of the requested element type. Its length is checked again
            // before element 0 is read.
            SnmpTrapFilterSettingDataObject[] tempObjs = (SnmpTrapFilterSettingDataObject[])SnmpTrapFilterSettings.ToArray(typeof(SnmpTrapFilterSettingDataObject));
            if (tempObjs.Length == 0)
            {
                return null;
            }
            else
            {
                return tempObjs[0];
            }
        }
    }

}
