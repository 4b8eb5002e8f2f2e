/*
 * Declares the version 4.1 SNMP trap data package. Install and the major version 4 upgrade both
 * ensure a single SnmpSettingsDataObject exists. The upgrade to version 2 moves each base device's
 * old NetworkAddress string into the newer device list form. The upgrade to version 3 turns each
 * receiver's legacy filter references into a Custom rules collection with wildcard patterns.
 */
using ObjectRepository.Types;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.SnmpTrap
{
    [DataPackage(MajorVersion = 4, MinorVersion = 1)]
    public class SnmpTrapPackage : IDataPackage
    {
        #region Settings

        /// <summary>
        /// This value is passed to the SnmpSettingsDataObject constructor when the settings object
        /// is first created.
        /// </summary>
        const int DefaultSnmpGetPort = 12544;

        #endregion

        #region ctor

        public SnmpTrapPackage()
        {
        }

        #endregion


        #region IDataPackage Members

        public void Install(ObjectBroker broker)
        {
            CreateSnmpSettings(broker);
        }

        /// <summary>
        /// Handles major versions 2, 3 and 4, returning true for each, and returns false for any
        /// other version.
        /// </summary>
        public bool Upgrade(MigrationHelper helper, int newMajorVersion)
        {
            if (newMajorVersion == 2)
            {
                // This member code addresses the value stored under the old member name, so the
                // raw string can still be read through the helper.
                TypeCode addressCode = TypeManager.CreateMemberCode(typeof(SnmpTrapBaseDeviceDataObject), "NetworkAddress", typeof(string));
                foreach (SnmpTrapBaseDeviceDataObject sObj in helper.Broker[typeof(SnmpTrapBaseDeviceDataObject)])
                {
                    // Refactoring from Version 2.x to 3.0
                    // The old NetworkAddress member is converted to a new type SnmpTrapDeviceList
                    sObj.NetworkAddressList = new SnmpTrapDeviceListDataObject();
                    // A new empty device list is assigned first. The old stored address string is
                    // then written back through the NetworkAddress property.
                    string networkAddress = (string)helper.GetMemberValue(DataObject.GetObjectId(sObj), addressCode, ObjectRepository.TypeSystem.ValueDataType.String);
                    sObj.NetworkAddress = networkAddress;
                }
                return true;
            }
            else if (newMajorVersion == 3)
            {
                // SnmpTrapFilterSettingsReferencesCollection are deprecated, they are migrated to the new filter rules
                TypeCode snmpTrapSettingsCode = TypeManager.CreateMemberCode(typeof(SnmpTrapReceiverDeviceDataObject), "GenericSnmpTrapFilters", typeof(Deprecated.SnmpTrapFilterSettingReferencesCollectionDataObject));
                // Every receiver gets a fresh Custom rules collection, and the old references
                // object is then looked up by its stored id.
                foreach (SnmpTrapReceiverDeviceDataObject sObj in helper.Broker[typeof(SnmpTrapReceiverDeviceDataObject)])
                {
                    sObj.SnmpTrapFilterRules = new SnmpTrapFilterSettingDefinitionsCollectionDataObject();
                    sObj.SnmpTrapFilterRules.ListType = SnmpTrapFilterListTypes.Custom;


                    //Reading old list of setting references
                    ObjectId settingsId = (ObjectId)helper.GetMemberValue(DataObject.GetObjectId(sObj), snmpTrapSettingsCode, ObjectRepository.TypeSystem.ValueDataType.Reference);
                    Deprecated.SnmpTrapFilterSettingReferencesCollectionDataObject oldSettingReferences = helper.Broker.GetObjectById<Deprecated.SnmpTrapFilterSettingReferencesCollectionDataObject>(settingsId);

                    foreach (SnmpTrapFilterSettingDataObject currOid in oldSettingReferences.SnmpTrapFilterSettings)
                    {
                        //..and migrate the pre.12.1-style-settings to the new one...
                        //...At 1st, upgrade oid+value, if there is a custom one
                        string newOID = (currOid.OID == null ? "" : currOid.OID.Trim()) + "*";
                        // Example: OID " 1.3.6 " with value " abc " becomes "1.3.6*" and "*abc*".
                        // A null or empty value leaves "*", which is not given a trailing star.
                        string newValue = "*";
                        if (currOid.Value != null)
                        {
                            newValue += currOid.Value.Trim();
                        }

                        if (newValue.Length > 1)
                        {
                            newValue += "*";
                        }

                        // The migrated entry keeps the old alias name and stores no
                        // OriginalDefaults copy.
                        SnmpTrapFilterSettingDataObject newOIDSatzUmobj =
                            new SnmpTrapFilterSettingDataObject(currOid.AliasDisplayName,
                            newOID,
                            newValue,
                            false/*RememberDefaults*/);

                        sObj.SnmpTrapFilterRules.SnmpTrapFilterSettings.Add(newOIDSatzUmobj);
                    }
                }
                return true;
            }

            else if (newMajorVersion == 4)
            {
                // Running this again is harmless, because the helper creates the settings object
                // only when none exists.
                CreateSnmpSettings(helper.Broker);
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

        #region Helper

        private static void CreateSnmpSettings(ObjectBroker broker)
        {
            // The check keeps the settings object a singleton across Install and repeated
            // upgrades.
            if (!broker[typeof(SnmpSettingsDataObject)].Exists())
            {
                // create SNMP settings singleton if it didn't already exist
                var settingsObject = new SnmpSettingsDataObject(DefaultSnmpGetPort);
                broker.Add(settingsObject);
            }
        }

        #endregion
    }
}
