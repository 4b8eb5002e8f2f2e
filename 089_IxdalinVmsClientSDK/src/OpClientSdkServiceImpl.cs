namespace Ixdalin.Vms.ClientSDK
{
    /// <summary>
    /// The Client SDK service that <see cref="OpClientSdkServiceHost"/> hosts. Its service contract and operations are
    /// in no part; the host reaches its dependencies through the host's static properties.
    /// </summary>
    public class OpClientSdkServiceImpl
    {
    }
}
