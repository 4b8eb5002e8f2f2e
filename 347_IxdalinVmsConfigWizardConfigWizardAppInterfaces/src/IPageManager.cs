namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces
{
    /// <summary>
    /// Manages one wizard page: puts its view model into the wizard and follows its work.
    /// </summary>
    public interface IPageManager
    {
        void ManagePage();
    }
}
