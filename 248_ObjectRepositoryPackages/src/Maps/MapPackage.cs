/*
 * Registers the map data classes at package version 4.1 and brings existing stores up to date.
 * Install creates the single MapConfigurationDataObject when none exists. Upgrade is called with
 * one major version at a time and handles 2, 3 and 4, returning false for any other value.
 */
using System.Diagnostics.CodeAnalysis;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Maps
{
    [DataPackage(MajorVersion = 4, MinorVersion = 1)]
    public class MapPackage : IDataPackage
    {
        public void Install(ObjectBroker broker)
        {
            // Checking Exists first keeps a repeated install from adding a second configuration,
            // which InstanceLimit(1) forbids.
            if (!(broker[typeof (MapConfigurationDataObject)].Exists()))
            {
                MapConfigurationDataObject config = new MapConfigurationDataObject();
                broker.Add(config);
            }
        }

        public bool Upgrade(MigrationHelper helper, int majorVersion)
        {
            // Version 2 only makes sure a configuration exists, the same check Install performs.
            if(majorVersion == 2)
            {
                if(!helper.Broker[typeof(MapConfigurationDataObject)].Exists())
                { 
                    helper.Broker.Add(new MapConfigurationDataObject());
                }
                return true;
            }

            if (majorVersion == 3)
            {
                var config = helper.Broker.GetFirst<MapConfigurationDataObject>();
                
                // Sets a fixed provider id, which makes IsUsageOfOnlineMapsEnabled true.
                config.MapProviderId = "here";  
             
                return true;
            }

            if(majorVersion == 4)
            {
                var config = helper.Broker.GetFirst<MapConfigurationDataObject>();

                /*
                 * Migrate the geo map setup to a state in which no geo map provider is configured.
                 */
                config.MapProviderId = null;

                /*
                 * Delete all geo maps from the configuration.
                 * Their previous map type is unknown, thus deletion is the only save option.
                 */
                foreach (var viewport in helper.Broker[typeof(MapViewportDataObject)])
                {
                    helper.Broker.Remove(viewport);
                }

                foreach (var submap in helper.Broker[typeof(SubMapDataObject)])
                {
                    helper.Broker.Remove(submap);
                }

                return true;
            }

            return false;
        }

        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
        {
            // No branch reintegration is supported: the out value is -1 and the method reports
            // false.
            resultingVersion = -1;
            return false;
        }
    }
}
