/*
 * Declares the filter settings data package. On install it seeds the broker with default filter
 * definition collections, and it offers lookup of a collection by list type. Seeding adds one
 * Presets collection holding two entries and one empty Ignore collection. Upgrade and branch
 * reintegration are not handled and return false.
 */
using System;
using ObjectRepository.Packages.SnmpTrap;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.SnmpTrap
{
    [DataPackage(MajorVersion = 1, MinorVersion = 2)]
    public class SnmpTrapFilterSettingsPackage : IDataPackage
    {
        public void Install(ObjectBroker broker)
        {
            CreateDefaultSnmpTrapFilterSettings(broker);
        }


        public bool Upgrade(MigrationHelper helper, int majorVersion)
        {
            return false;
        }

        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
        {
            resultingVersion = -1;
            return false;
        }

        private void CreateDefaultSnmpTrapFilterSettings(ObjectBroker broker)
        {
            // Seeding is skipped if any definitions collection already exists, whatever its list
            // type. This keeps a second install from adding duplicate Presets or Ignore lists.
            if (broker[typeof(SnmpTrapFilterSettingDefinitionsCollectionDataObject)].Exists())
            {
                //nothing to do, object already exists...
                return;
            }

            //Create Presets
            var settings = new SnmpTrapFilterSettingDefinitionsCollectionDataObject();
            // Each entry pairs a resource display name with an OID and the value pattern "*".
            settings.ListType = SnmpTrapFilterListTypes.Presets;
            AddSnmpTrapFilterSetting(settings, Resources.IDS_TRAP_VCS_SIGNAL, "1.3.6.1.4.1.3967.0.3", "*");
            AddSnmpTrapFilterSetting(settings, Resources.IDS_TRAP_VCS_MOTION, "1.3.6.1.4.1.3967.0.6", "*");
            broker.Add(settings);

            //Create Ignore/RMon Idle
            settings = new SnmpTrapFilterSettingDefinitionsCollectionDataObject();
            settings.ListType = SnmpTrapFilterListTypes.Ignore;
            broker.Add(settings);

        }
        private void AddSnmpTrapFilterSetting(SnmpTrapFilterSettingDefinitionsCollectionDataObject TrapSettings, string Name, String OID, String Value)
        {
            // Passing true makes the entry also hold an aggregated copy of its name, OID and value
            // in OriginalDefaults.
            var trapObj = new SnmpTrapFilterSettingDataObject(Name, OID, Value, true);
            TrapSettings.SnmpTrapFilterSettings.Add(trapObj);
        }

        /// <summary>
        /// Returns the first collection in broker order whose ListType matches, or null if none
        /// does.
        /// </summary>
        public static SnmpTrapFilterSettingDefinitionsCollectionDataObject GetSnmpTrapFilterDefinitions(ObjectBroker broker, SnmpTrapFilterListTypes ListType)
        {
            foreach (SnmpTrapFilterSettingDefinitionsCollectionDataObject obj in broker[typeof(SnmpTrapFilterSettingDefinitionsCollectionDataObject)])
            {
                if (obj.ListType == ListType)
                {
                    return obj;
                }
            }
            return null;
        }

    }





}
