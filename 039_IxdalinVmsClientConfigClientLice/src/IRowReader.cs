/*
 * Declares a generic reader whose one method returns the checked rows' data as a List of T.
 */
using System.Collections.Generic;

namespace Ixdalin.Vms.Client.ConfigClient.LicenseManager
{
    public interface IRowReader<T>
    {
        List<T> GetCheckedRowsData();
    }
}
