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
        public System.Collections.Generic.List<DeviceData.DeviceModel> Devices { get; } = new System.Collections.Generic.List<DeviceData.DeviceModel>();

        /// <summary>Whether the devices are reached through port mapping (from outside the local network).</summary>
        public bool EnablePortMapping { get; set; }
    }

    /// <summary>
    /// The licences the wizard activates: the activation key the user enters.
    /// </summary>
    public class LicensesModel
    {
        public string LicenseActivationKey { get; set; }
    }
}
