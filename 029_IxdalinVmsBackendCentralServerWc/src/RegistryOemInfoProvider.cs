using Ixdalin.Utilities;
using Microsoft.Win32;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.ServerInformation
{
    /// <summary>
    /// Reads the OEM data from the product's key below HKEY_LOCAL_MACHINE: the OEM product name
    /// and whether it is shown (non-zero). Missing values give no name and no OEM indication.
    /// </summary>
    internal class RegistryOemInfoProvider : IOemInfoProvider
    {
        private const string OemProductNameValueName = "OemProductName";
        private const string UseOemIndicationValueName = "UseOemIndication";

        public (string oemProductName, bool isUseOemIndicationEnabled) GetOemInfo()
        {
            string oemProductName = IxdalinRegistry.GetValue(Registry.LocalMachine, IxdalinRegistry.ApplicationKeyPath, OemProductNameValueName, string.Empty);
            int useOemIndication = IxdalinRegistry.GetValue(Registry.LocalMachine, IxdalinRegistry.ApplicationKeyPath, UseOemIndicationValueName, 0);
            return (oemProductName, useOemIndication != 0);
        }
    }
}
