/*
 * Declares the version 1.0 data package that owns the device list and device range classes.
 * Install adds no objects. Upgrade and branch reintegration both return false, and reintegration
 * reports version -1.
 */
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.SnmpTrap
{
    [DataPackage(MajorVersion = 1, MinorVersion = 0)]
    public class SnmpTrapDeviceListPackage : IDataPackage
    {

        public void Install(ObjectBroker broker)
        {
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
    }
}
