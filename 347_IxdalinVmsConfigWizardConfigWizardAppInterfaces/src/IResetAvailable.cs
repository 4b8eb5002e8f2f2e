namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces
{
    /// <summary>
    /// A view model that can be put back into its starting state (e.g. before its dialog is shown again).
    /// </summary>
    public interface IResetAvailable
    {
        void Reset();
    }
}
