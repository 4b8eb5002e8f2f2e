/*
 * Installs and migrates the data of the analog monitor package. Install adds one global settings
 * object with default flags and one group structure root, each only when none exists, so running
 * it again creates no duplicates. Upgrade performs one major version step per call for versions 8
 * to 12 and returns false for any other version. The structure root that step 11 ensures is the
 * one the group factory methods attach new groups to. Branch reintegration is not supported.
 */
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Packages.Core
{
    [DataPackage(MajorVersion = 12, MinorVersion = 2)]
    public class AnalogMonitorPackage : IDataPackage
    {
        public void Install(ObjectBroker broker)
        {
            if (!broker[typeof (AmgGlobalSettings)].Exists())
            {
                AmgGlobalSettings settings = new AmgGlobalSettings();
                settings.EnableNotConfiguredWorkstations = true;
                settings.BlankNotUsedMonitors = false;
                settings.DecodersUseAnyStream = true;
                broker.Add(settings);
            }

            if (!broker[typeof(AnalogMonitorGroupStructureDataObject)].Exists())
            {
                AnalogMonitorGroupStructureDataObject amgRoot = new AnalogMonitorGroupStructureDataObject();
                broker.Add(amgRoot);
            }
        }

        public bool Upgrade(MigrationHelper helper, int newMajorVersion)
        {
            // Each branch returns right after its work, so one call performs exactly one step, and
            // a version without a branch, such as 7 or 13, returns false.
            if (newMajorVersion == 8)
            {
                // Nothing to do. This upgrade was just for adding Reintegration.
                return true;
            }

            if (newMajorVersion == 9)
            {
                // Uses the result of GetFirst directly, so the settings object created by Install
                // must already exist.
                helper.Broker[typeof(AmgGlobalSettings)].GetFirst<AmgGlobalSettings>().DecodersUseAnyStream = true;
                return true;
            }

            if (newMajorVersion == 10)
            {
                // The warning flag is set only when at least one group exists; workstation
                // assignments are then cleared from every group.
                if (helper.Broker[typeof(AnalogMonitorGroupDataObject)].Count > 0)
                    helper.Broker[typeof(AmgGlobalSettings)].GetFirst<AmgGlobalSettings>().WarnAboutExistingAmgConfiguration = true;
                foreach (AnalogMonitorGroupDataObject dataObject in helper.Broker[typeof(AnalogMonitorGroupDataObject)])
                {
                    dataObject.AssignedWorkstations.Clear();
                }
                return true;
            }
            if (newMajorVersion == 11)
            {
                //create amg configuration root node if it doesn't already exist in the database
                if (!helper.Broker[typeof(AnalogMonitorGroupStructureDataObject)].Exists())
                {
                    AnalogMonitorGroupStructureDataObject amgRoot = new AnalogMonitorGroupStructureDataObject();
                    helper.Broker.Add(amgRoot);
                }

                //Add existing AMG monitor nodes to amg configuration
                AnalogMonitorGroupStructureDataObject amgRootDataObject = helper.Broker[typeof(AnalogMonitorGroupStructureDataObject)].GetFirst<AnalogMonitorGroupStructureDataObject>();
                foreach (AnalogMonitorGroupDataObject dataObject in helper.Broker[typeof(AnalogMonitorGroupDataObject)])
                {
                    amgRootDataObject.AmgNodes.Add(dataObject);
                }
                return true;
            }
            if (newMajorVersion == 12)
            {
                foreach (LogicalTreeNode node in helper.Broker[typeof(LogicalTreeNode)])
                {
                    // Only tree nodes whose linked object is a group are touched, and those groups
                    // are marked as assigned; all other groups keep their state.
                    AnalogMonitorGroupDataObject amgDataObject = node.LinkedObject as AnalogMonitorGroupDataObject;
                    if (amgDataObject != null)
                    {
                        amgDataObject.AssignmentState = AssignmentState.IsAssigned;
                    }
                }
                return true;
            }
            return false;
        }

        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
        {
            // Sets the out value to -1 and returns false for every branch and version.
            resultingVersion = -1;
            return false;
        }
    }
}
