/*
 * Declares a factory that picks an ILicenseStatusDataProvider for a given LicenseCategory.
 */
namespace Ixdalin.Vms.Client.ConfigClient.LicenseManager
{
    public interface ILicensesDataProviderFactory
    {
        ILicenseStatusDataProvider GetProvider(LicenseCategory licenseCategory);
    }
}
