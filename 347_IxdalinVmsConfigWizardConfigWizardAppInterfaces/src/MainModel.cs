namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces
{
    /// <summary>
    /// What the wizard's pages gather for the configuration they make: the licences being activated.
    /// </summary>
    public class MainModel
    {
        public LicensesModel CurrentLicenses { get; } = new LicensesModel();
    }

    /// <summary>
    /// The licences the wizard activates: the activation key the user enters.
    /// </summary>
    public class LicensesModel
    {
        public string LicenseActivationKey { get; set; }
    }
}
