namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces
{
    /// <summary>
    /// A task that changes the configuration: tells whether it has changes not yet saved.
    /// </summary>
    public interface IConfigurationChanger
    {
        bool HasPendingChanges { get; }
    }
}
