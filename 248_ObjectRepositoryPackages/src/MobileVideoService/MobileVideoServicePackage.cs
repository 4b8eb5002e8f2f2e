/*
 * Declares this package at version 1.2 with no install work. Upgrade reports every version as
 * unhandled, and ReintegrateBranch always returns false with resultingVersion set to -1.
 */
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.MobileVideoService
{
    /// <summary>
    /// The MobileVideoServicePackage data package
    /// </summary>
    [DataPackage(MajorVersion = 1, MinorVersion = 2)]
    public class MobileVideoServicePackage : IDataPackage
    {
        public void Install(ObjectBroker broker)
        {
        }

        public bool Upgrade(MigrationHelper helper, int newMajorVersion)
        {
            return false;
        }

        public bool ReintegrateBranch(MigrationHelper helper, int sourceMajorVersion, string sourceBranch, out int resultingVersion)
        {
            resultingVersion = -1;
            return false;
        }
    }
}
