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
    }

    /// <summary>
    /// The licences the wizard activates: the activation key the user enters.
    /// </summary>
    public class LicensesModel
    {
        public string LicenseActivationKey { get; set; }
    }
}
