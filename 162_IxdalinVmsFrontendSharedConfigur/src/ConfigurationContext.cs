using System;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Base;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Recording;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Users;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.UserAccess;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi
{
    /// <summary>
    /// The configuration API on the configuration client's repository (ObjectRepositoryAccess.Latest). It is open
    /// once made (the Config Wizard uses it without opening it; its save and activation tasks close and reopen it to
    /// see the committed configuration).
    /// </summary>
    public class ConfigurationContext : IConfigurationContext
    {
        private BaseManagement.Registry registry;
        private UserAccessManagement userAccessManagement;
        private SystemSettingsManagement systemSettingsManagement;
        private RecordingManagement recordingManagement;
        private Devices.DeviceManagement deviceManagement;

        public ConfigurationContext()
        {
            Open();
        }

        /// <summary>
        /// Starts on the repository's latest configuration with no wrappers made yet.
        /// </summary>
        public void Open()
        {
            registry = new BaseManagement.Registry(ObjectRepositoryAccess.Latest);
            SystemSettings.SystemSettings.Retriever.Registry = registry;
            SystemSettings.VideoNetwork.Retriever.Registry = registry;
            SystemSettings.PortMappingSettings.Retriever.Registry = registry;
            SystemSettings.PortRange.Retriever.Registry = registry;
            Schedule.Retriever.Registry = registry;
            VcsRecordingSet.Retriever.Registry = registry;
            UserGroupRoot.Retriever.Registry = registry;
            UserGroupBase.Retriever.Registry = registry;
            User.Retriever.Registry = registry;
            userAccessManagement = new UserAccessManagement(registry);
            systemSettingsManagement = new SystemSettingsManagement(registry);
            recordingManagement = new RecordingManagement(registry);
            deviceManagement = new Devices.DeviceManagement(registry);
        }

        public bool IsOpen()
        {
            return registry != null;
        }

        public void Close()
        {
            registry = null;
            userAccessManagement = null;
            systemSettingsManagement = null;
            recordingManagement = null;
            deviceManagement = null;
        }

        /// <summary>
        /// Commits the changes made to the repository's latest configuration.
        /// </summary>
        public void Save()
        {
            ObjectRepositoryAccess.Commit();
        }

        // The event/alarm and logical tree management of the configuration API are in no file (the device factory they
        // create devices with is not in the build); the device management reads the configuration's devices.
        public IDeviceManagement DeviceManagement => deviceManagement;

        public IEventAlarmManagement EventAlarmManagement { get { throw new NotImplementedException("The configuration API's event and alarm management is not in the build."); } }

        public ILogicalTreeManagement LogicalTreeManagement { get { throw new NotImplementedException("The configuration API's logical tree management is not in the build."); } }

        public IUserAccessManagement UserAccessManagement => userAccessManagement;

        public IRecordingManagement RecordingManagement => recordingManagement;

        public ISystemSettingsManagement SystemSettingsManagement => systemSettingsManagement;
    }

    /// <summary>The system settings of the configuration.</summary>
    internal class SystemSettingsManagement : BaseManagement, ISystemSettingsManagement
    {
        internal SystemSettingsManagement(Registry registry) : base(registry)
        {
        }

        public If.SystemSettings.ISystemSettings GetSystemSettings() =>
            SystemSettings.SystemSettings.Retriever.Retrieve(SystemSettingsDataObject);

        /// <summary>Sets whether the devices' default password is enforced, in the repository (committed by Save).</summary>
        public void SetEnforceDefaultPassword(bool enforceDefaultPassword) => SystemSettingsDataObject.EnforceDefaultPassword = enforceDefaultPassword;

        /// <summary>Sets the devices' default password, in the repository (committed by Save).</summary>
        public void SetDefaultPassword(string defaultPassword) => SystemSettingsDataObject.DefaultPassword = defaultPassword;

        private ObjectRepository.Packages.SystemSettings.SystemSettingsDataObject SystemSettingsDataObject =>
            ManagementRegistry.Broker[typeof(ObjectRepository.Packages.SystemSettings.SystemSettingsDataObject)].GetFirst<ObjectRepository.Packages.SystemSettings.SystemSettingsDataObject>();
    }

    /// <summary>No member of the recording management is called in the files.</summary>
    internal class RecordingManagement : BaseManagement, IRecordingManagement
    {
        internal RecordingManagement(Registry registry) : base(registry)
        {
        }
    }
}
