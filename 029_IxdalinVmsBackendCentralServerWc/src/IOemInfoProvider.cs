namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.ServerInformation
{
    /// <summary>
    /// The OEM data the product name is taken from.
    /// </summary>
    public interface IOemInfoProvider
    {
        (string oemProductName, bool isUseOemIndicationEnabled) GetOemInfo();
    }
}
