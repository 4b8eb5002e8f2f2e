namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces
{
    /// <summary>A view model that shows the licence state and reloads it from a licence check's result.</summary>
    public interface ILicenseAware
    {
        void ReloadLicense(object tag);
    }
}
