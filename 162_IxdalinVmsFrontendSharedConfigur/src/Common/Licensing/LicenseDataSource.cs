namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Common.Licensing
{
    /// <summary>Where the system's licence data comes from: the installed licence (the classical licence wizard).</summary>
    public enum LicenseDataSource
    {
        License,
    }
}
