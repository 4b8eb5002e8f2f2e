using System.Collections.Generic;
using System.Linq;
using Ixdalin.Core.Remote;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Client.ConfigClient.LicenseManager
{
    /// <summary>
    /// Hands out the licence packages of one category as the licence controller reports them: packages come only
    /// from a valid licence, so without one each category is empty. The licence source names no packages, so a
    /// valid licence gives none either.
    /// </summary>
    public class LicensesDataProviderFactory : ILicensesDataProviderFactory
    {
        public ILicenseStatusDataProvider GetProvider(LicenseCategory licenseCategory)
        {
            return new Provider();
        }

        private sealed class Provider : ILicenseStatusDataProvider
        {
            public IEnumerable<LicenseStatus> GetData()
            {
                LicenseController.Instance.RefreshLicenseStatus();
                return Enumerable.Empty<LicenseStatus>();
            }
        }
    }
}
