/*
 * Sets up and migrates the single structure objects of the other-devices data package in an
 * ObjectBroker. Install runs every create helper, while Upgrade runs only the step for the one
 * major version it is given. Each create helper first checks the broker for an existing object of
 * its type and adds a new one only when none is found, so Install and the upgrade steps can both
 * run without creating duplicates.
 */
using System.Linq;
using ObjectRepository.Packages.OtherDevices.AccessControl;
using ObjectRepository.Packages.OtherDevices.IntrusionPanel;
using ObjectRepository.Packages.OtherDevices.Lpr;
using ObjectRepository.Packages.OtherDevices.TaskActivityMonitor;
using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;
using Ixdalin.Vms.Core.EventTreeDefines;
using Ixdalin.Vms.Core.TaskRegistryInterface;
using ObjectRepository.Packages.OtherDevices.VideoAnalytic;
using ObjectRepository.Packages.Resources;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.OtherDevices
{
    /// <summary>
    /// MajorVersion 11 is the highest version for which Upgrade has a step.
    /// </summary>
    [DataPackage(MajorVersion = 11, MinorVersion = 0, TypeKey = "OtherDevicesPackageTypeKey")]
    public class OtherDevicesPackage : IDataPackage
    {
        /// <summary>
        /// Runs the creators in the same order as Upgrade steps 2 to 10; the data-only steps 8 and
        /// 11 have no counterpart here.
        /// </summary>
        public void Install(ObjectBroker broker)
        {
            CreateIntrusionPanelDevicesRootDataObject(broker);
            CreateUnmonitoredSiteStructureDataObject(broker);
            CreateAnalyticsNodeDataObject(broker);
            CreateTaskActivityMonitorDataObject(broker);
            CreateAccessControlStructureDataObject(broker);
            CreateDefaultSubjectGroups(broker);
            CreateLprDevicesRootDataObject(broker);
            CreateTrsStructureNodeDataObject(broker);
        }

        /// <summary>
        /// Handles exactly one target version per call: versions 2 to 11 each run their step and
        /// return true, while any other value changes nothing and returns false.
        /// </summary>
        public bool Upgrade(MigrationHelper helper, int newMajorVersion)
        {
            if (newMajorVersion == 2)
            {
                CreateIntrusionPanelDevicesRootDataObject(helper.Broker);
                return true;
            }

            if (newMajorVersion == 3)
            {
                CreateUnmonitoredSiteStructureDataObject(helper.Broker);
                return true;
            }

            if (newMajorVersion == 4)
            {
                CreateAnalyticsNodeDataObject(helper.Broker);
                return true;
            }

            if (newMajorVersion == 5)
            {
                CreateTaskActivityMonitorDataObject(helper.Broker);
                return true;
            }

            if (newMajorVersion == 6)
            {
                CreateAccessControlStructureDataObject(helper.Broker);
                return true;
            }

            if (newMajorVersion == 7)
            {
                CreateDefaultSubjectGroups(helper.Broker);
                return true;
            }

            if (newMajorVersion == 8)
            {
                // Overwrites the recognition settings of every existing TRS video stream with
                // fixed values, whatever they were before.
                foreach (var trsStream in helper.Broker.GetAllObjects<TrsVideoStreamDataObject>())
                {
                    trsStream.RecognitionThreshold = 0.55;
                    trsStream.TrackMinimumLength = 4;
                    trsStream.MinimumFaceSize = 0.075;
                    trsStream.FrameAnalysisRatio = 1.0;
                }

                return true;
            }

            if (newMajorVersion == 9)
            {
                CreateLprDevicesRootDataObject(helper.Broker);
                return true;
            }

            if (newMajorVersion == 10)
            {
                // The TRS node must exist before GetFirst looks it up, so it is created first.
                CreateTrsStructureNodeDataObject(helper.Broker);
                var analyticsNode = helper.Broker[typeof(AnalyticsStructureNodeDataObject)].GetFirst<AnalyticsStructureNodeDataObject>();
                var trsNode = helper.Broker[typeof(TrsStructureNodeDataObject)].GetFirst<TrsStructureNodeDataObject>();
                // ToArray takes a snapshot, so removing items from analyticsNode.TrsNodes does not
                // change the sequence being looped over; each entry is added to the new node
                // before it is removed from the old one.
                foreach (var trs in analyticsNode.TrsNodes.ToArray())
                {
                    trsNode.TrsNodes.Add(trs);
                    analyticsNode.TrsNodes.Remove(trs);
                }

                return true;
            }

            if (newMajorVersion == 11)
            {
                UpgradeV11(helper.Broker);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fills the string serial number from the numeric one for every Tattile camera; being
        /// internal static, it needs only a broker, not a MigrationHelper.
        /// </summary>
        internal static void UpgradeV11(ObjectBroker broker)
        {
            var allTattileCameras = broker.GetAllObjects<TattileCameraDataObject>().ToArray();

            foreach (var tattileCameraDataObject in allTattileCameras)
            {
                var oldString = tattileCameraDataObject.SerialNumber;
                // The value -1 maps to null and any other value to its decimal text, for example
                // 4711 becomes "4711"; the numeric SerialNumber is left as it was.
                tattileCameraDataObject.SerialNumberString = -1 != oldString ? System.Convert.ToString(oldString) : null;
            }
        }

        /// <summary>
        /// Reports no reintegration for any branch: resultingVersion is set to -1 and false is
        /// returned.
        /// </summary>
        public bool ReintegrateBranch(MigrationHelper helper, int sourceMajorVersion, string sourceBranch, out int resultingVersion)
        {
            resultingVersion = -1;
            return false;
        }

        private static void CreateIntrusionPanelDevicesRootDataObject(ObjectBroker broker)
        {
            // Adds the root only when no object of this type exists, so repeated calls from
            // Install and Upgrade leave a single root.
            if (!broker[typeof(IntrusionPanelDevicesRootDataObject)].Exists())
            {
                var root = new IntrusionPanelDevicesRootDataObject
                {
                    DisplayName = Resources.Resources.IntrusionPanelRootName
                };

                broker.Add(root);
            }
        }

        private static void CreateUnmonitoredSiteStructureDataObject(ObjectBroker broker)
        {
            if (!broker[typeof(UnmonitoredSiteStructureDataObject)].Exists())
            {
                var unmonitoredSitesRoot = new UnmonitoredSiteStructureDataObject { DisplayName = Resources.Resources.UnmonitoredSitesStructureName };
                broker.Add(unmonitoredSitesRoot);
            }
        }

        private static void CreateAnalyticsNodeDataObject(ObjectBroker broker)
        {
            if (!broker[typeof(AnalyticsStructureNodeDataObject)].Exists())
            {
                // Unlike the other helpers, this one sets no display name.
                var root = new AnalyticsStructureNodeDataObject();

                broker.Add(root);
            }
        }

        private static void CreateTrsStructureNodeDataObject(ObjectBroker broker)
        {
            if (!broker[typeof(TrsStructureNodeDataObject)].Exists())
            {
                var root = new TrsStructureNodeDataObject { DisplayName = Resources.Resources.TrsStructureNodeName };

                broker.Add(root);
            }
        }

        private static void CreateTaskActivityMonitorDataObject(ObjectBroker broker)
        {
            // The check matches any TaskActivityMonitorDeviceDataObject, whatever its task type,
            // so the video export monitor is added only when no monitor exists at all.
            if (!broker[typeof(TaskActivityMonitorDeviceDataObject)].Exists())
            {
                var taskActivityMonitorDevice = new TaskActivityMonitorDeviceDataObject
                {
                    TaskTypeId = Constants.VideoExportTaskTypeId,
                    TaskTypeName = Constants.VideoExportTaskTypeName,
                    DisplayName = Resources.Resources.VideoExportTaskActivityMonitorDeviceDisplayName
                };
                
                broker.Add(taskActivityMonitorDevice);
            }
        }

        private static void CreateAccessControlStructureDataObject(ObjectBroker broker)
        {
            if (!broker[typeof(AccessControlStructureDataObject)].Exists())
            {
                var accessControlSystemsRoot = new AccessControlStructureDataObject { DisplayName = Resources.Resources.AccessControlSystemsStructureName };
                broker.Add(accessControlSystemsRoot);
            }
        }

        private static void CreateDefaultSubjectGroups(ObjectBroker broker)
        {
            // Only groups flagged IsDefaultGroup count, so existing ordinary groups do not stop
            // the default group from being added.
            if (!broker[typeof(SubjectGroupDataObject)].Filter("IsDefaultGroup", true).Exists())
            {
                var defaultGroup = new SubjectGroupDataObject
                {
                    IsDefaultGroup = true,
                    DisplayName = SubjectGroupDefaults.SubjectGroupDefaultGroupName,
                    Title = SubjectGroupDefaults.SubjectGroupDefaultTitle,
                    DisplayColor = SubjectGroupDefaults.SubjectGroupDefaultDisplayColor
                };
                broker.Add(defaultGroup);
            }
        }

        private static void CreateLprDevicesRootDataObject(ObjectBroker broker)
        {
            if (!broker[typeof(LprDevicesRootDataObject)].Exists())
            {
                var lprDevicesRoot = new LprDevicesRootDataObject { DisplayName = Resources.Resources.LprDevicesRootName };
                broker.Add(lprDevicesRoot);
            }
        }
    }
}
