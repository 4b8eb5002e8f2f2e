namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces
{
    /// <summary>
    /// What the wizard's pages gather for the configuration they make: the licences being activated, the user groups.
    /// </summary>
    public class MainModel : IMainModel
    {
        public LicensesModel CurrentLicenses { get; } = new LicensesModel();

        /// <summary>The user group tree of the configuration, as the user accounts page leaves it.</summary>
        public Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.UserAccess.IUserGroupRoot UserGroupRoot { get; set; }

        /// <summary>The devices the wizard adds to the configuration.</summary>
        public System.Collections.Generic.List<DeviceModel> Devices { get; } = new System.Collections.Generic.List<DeviceModel>();

        /// <summary>Whether the devices are reached through port mapping (from outside the local network).</summary>
        public bool EnablePortMapping { get; set; }

        /// <summary>The VRM the wizard records with, and whether its credentials are settled (false: the device
        /// passwords page asks for them).</summary>
        public System.Collections.Generic.KeyValuePair<DeviceData.IDevice, bool> VrmDevice { get; set; } = new System.Collections.Generic.KeyValuePair<DeviceData.IDevice, bool>(null, true);

        /// <summary>The devices of the configuration, each with the wizard's device for it.</summary>
        public System.Collections.Generic.Dictionary<Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.INetworkDevice, DeviceModel> ConfigurationDevices { get; } = new System.Collections.Generic.Dictionary<Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.INetworkDevice, DeviceModel>();

        /// <summary>The wizard's devices that have no (service) password.</summary>
        public System.Collections.Generic.IEnumerable<DeviceModel> PasswordNotProtectedDevices =>
            System.Linq.Enumerable.Where(Devices, device => string.IsNullOrEmpty(device.Password));

        /// <summary>The system settings the wizard makes.</summary>
        public SystemSettingsModel SystemSettings { get; } = new SystemSettingsModel();

        /// <summary>The system settings as the server had them.</summary>
        public SystemSettingsModel ServerSystemSettings { get; } = new SystemSettingsModel();
    }

    /// <summary>The devices' default password and whether it is enforced.</summary>
    public class SystemSettingsModel
    {
        public string DevicesDefaultPassword { get; set; }

        public bool EnforceDefaultPassword { get; set; }
    }

    /// <summary>
    /// The licences the wizard activates: the activation key the user enters.
    /// </summary>
    public class LicensesModel
    {
        public string LicenseActivationKey { get; set; }
    }
}
