/*
 * A repository data package whose Install seeds one Generic list of RMON settings, built through
 * AddRMonSetting with shared default thresholds. Upgrade and ReintegrateBranch perform no
 * migration. GetRMonDefinitions is the static lookup other code uses to fetch a list by type from
 * the broker.
 */
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.SnmpTrap
{
    /// <summary>
    /// Holds the RMON setting definitions: one RMonSettingDefinitionsCollectionDataObject per
    /// list type. Install creates the Generic list with the RMON Ethernet statistics
    /// (RMON-MIB etherStatsTable, 1.3.6.1.2.1.16.1.1.1) and makes its first entry the default.
    /// </summary>
    [DataPackage(MajorVersion = 1, MinorVersion = 0)]
    public class RMonSettingsPackage : IDataPackage
    {
        /// <summary>
        /// Ends with a dot so each column number appended below forms a full OID; for example,
        /// EtherStats + "3" gives 1.3.6.1.2.1.16.1.1.1.3.
        /// </summary>
        private const string EtherStats = "1.3.6.1.2.1.16.1.1.1.";

        public void Install(ObjectBroker broker)
        {
            // This runs only once; existing definitions are kept as they are.
            if (broker[typeof(RMonSettingDefinitionsCollectionDataObject)].Exists())
            {
                return;
            }

            // Only the Generic list type is created here, so lookups for any other type throw
            // until something else adds one.
            var generic = new RMonSettingDefinitionsCollectionDataObject();
            generic.ListType = RMonListTypes.Generic;
            AddRMonSetting(generic, Resources.IDS_RMON_DROP_EVENTS, EtherStats + "3");
            AddRMonSetting(generic, Resources.IDS_RMON_OCTETS, EtherStats + "4");
            AddRMonSetting(generic, Resources.IDS_RMON_PKTS, EtherStats + "5");
            AddRMonSetting(generic, Resources.IDS_RMON_BROADCAST_PKTS, EtherStats + "6");
            AddRMonSetting(generic, Resources.IDS_RMON_MULTICAST_PKTS, EtherStats + "7");
            AddRMonSetting(generic, Resources.IDS_RMON_CRC_ALIGN_ERRORS, EtherStats + "8");
            AddRMonSetting(generic, Resources.IDS_RMON_UNDERSIZE_PACKETS, EtherStats + "9");
            AddRMonSetting(generic, Resources.IDS_RMON_OVERSIZE_PACKETS, EtherStats + "10");
            AddRMonSetting(generic, Resources.IDS_RMON_FRAGMENTS, EtherStats + "11");
            AddRMonSetting(generic, Resources.IDS_RMON_JABBERS, EtherStats + "12");
            AddRMonSetting(generic, Resources.IDS_RMON_COLLISIONS, EtherStats + "13");
            AddRMonSetting(generic, Resources.IDS_RMON_64_OCTET_PACKETS, EtherStats + "14");
            AddRMonSetting(generic, Resources.IDS_RMON_65TO127_OCTET_PACKETS, EtherStats + "15");
            AddRMonSetting(generic, Resources.IDS_RMON_128TO255_OCTET_PACKETS, EtherStats + "16");
            AddRMonSetting(generic, Resources.IDS_RMON_256TO511_OCTET_PACKETS, EtherStats + "17");
            AddRMonSetting(generic, Resources.IDS_RMON_512TO1023_OCTET_PACKETS, EtherStats + "18");
            AddRMonSetting(generic, Resources.IDS_RMON_1024TO1518_OCTET_PACKETS, EtherStats + "19");
            // Takes whatever the collection enumerates first and stops; if the list were empty,
            // Default would stay unset.
            foreach (RMonSettingDataObject first in generic.RMonSettings)
            {
                generic.Default = first;
                break;
            }
            // Added to the broker only after the list and its default are complete.
            broker.Add(generic);
        }

        public bool Upgrade(MigrationHelper helper, int majorVersion)
        {
            // There is nothing to migrate for any version, so false is returned unconditionally.
            return false;
        }

        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
        {
            // -1 marks that reintegration produced no version.
            resultingVersion = -1;
            return false;
        }

        private static void AddRMonSetting(RMonSettingDefinitionsCollectionDataObject list, string name, string oid)
        {
            // Every setting starts with the same default thresholds, interval and rising-error
            // flag; only the name and OID differ.
            list.RMonSettings.Add(new RMonSettingDataObject(name, oid, RMonSettingDataObject.Defaults.RisingTreshold,
                RMonSettingDataObject.Defaults.FallingTreshold, RMonSettingDataObject.Defaults.DeltaTime,
                RMonSettingDataObject.Defaults.ErrorOnRising, true));
        }

        /// <summary>
        /// Returns the first collection of the requested list type; throws when there is none.
        /// </summary>
        public static RMonSettingDefinitionsCollectionDataObject GetRMonDefinitions(ObjectBroker broker, RMonListTypes listType)
        {
            // Scans all stored collections; the first one of the requested type wins, so a later
            // one of the same type is never returned.
            foreach (RMonSettingDefinitionsCollectionDataObject obj in broker[typeof(RMonSettingDefinitionsCollectionDataObject)])
            {
                if (obj.ListType == listType)
                {
                    return obj;
                }
            }
            throw new RepositoryException("No RMON setting definitions of list type " + listType + " found.");
        }
    }
}
