using System.Collections.Generic;
using Ixdalin.Core.Remote;

namespace Ixdalin.Vms.Client.ConfigClient.LicenseManager
{
    /// <summary>
    /// Reports the status of the licences of one category.
    /// </summary>
    public interface ILicenseStatusDataProvider
    {
        IEnumerable<LicenseStatus> GetData();
    }
}
