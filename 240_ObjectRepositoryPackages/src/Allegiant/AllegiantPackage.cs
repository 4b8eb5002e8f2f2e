/*
 * Declares the Allegiant data package, version 4.6, which depends on VmsPackage. Install does
 * nothing, and both migration hooks return false.
 */
namespace ObjectRepository.Packages.Allegiant
{
    using System;

    using ObjectRepository.Packages.Vms;
    using ObjectRepository.TypeSystem;

    [DataPackageAttribute(new Type[] { typeof(VmsPackage) }, MajorVersion = 4, MinorVersion = 6)]
    public class AllegiantPackage : IDataPackage
    {
        private const int MaxLogicalNumber = 999;

        public void Install(ObjectBroker broker)
        {
        }

        public bool Upgrade(MigrationHelper helper, int newMajorVersion)
        {
            return false;
        }

        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
        {
            // The out value is set to -1, and false is returned for any branch.
            resultingVersion = -1;
            return false;
        }
    }
}
