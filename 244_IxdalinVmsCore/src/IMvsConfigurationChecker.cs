namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Tells whether the configuration holds a mobile video service at a client address, and in
    /// which state it is (the server information and data access services ask it).
    /// </summary>
    public interface IMvsConfigurationChecker
    {
        MvsConfigurationCheckResult CheckIfConfigurationContainsMvs(string mvsClientAddress);
    }

    /// <summary>
    /// The outcome of <see cref="IMvsConfigurationChecker.CheckIfConfigurationContainsMvs"/>;
    /// NotMvsConfiguration: no mobile video service of the configuration has that address.
    /// </summary>
    public enum MvsConfigurationCheckResult
    {
        Success,
        MvsInMaintenanceMode,
        MvsDisabled,
        Error,
        NotMvsConfiguration,
    }
}
