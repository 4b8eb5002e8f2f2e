/*
 * Declares the monitor layout package at version 5.1 and its migration rules: installing adds
 * nothing, and branch reintegration is always refused.
 */
namespace ObjectRepository.Packages.MonitorLayout
{
    using System.Collections.Generic;
    using ObjectRepository.TypeSystem;

    [DataPackage(MajorVersion = 5 , MinorVersion = 1 ) ]
    public sealed class MonitorLayoutPackage : IDataPackage
    {
        #region Public Methods

        public void Install(ObjectBroker broker)
        {
        }

        public bool Upgrade(MigrationHelper helper, int majorVersion)
        {
            // Majors 2 to 4 migrate with no change; for major 5 every stored
            // MonitorLayoutDataObject is removed through the broker; any other major returns
            // false.
            if (majorVersion == 2 || majorVersion == 3 || majorVersion == 4)
                return true;
            else if (majorVersion == 5)
            {
                foreach (MonitorLayoutDataObject item in helper.Broker[typeof(MonitorLayoutDataObject)])
                    helper.Broker.Remove(item);
                return true;
            }
            return false;
        }

        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
        {
            resultingVersion = -1;
            return false;
        }

        #endregion Public Methods
    }
}
