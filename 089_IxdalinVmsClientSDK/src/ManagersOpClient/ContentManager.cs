namespace Ixdalin.Vms.ClientSDK.ManagersOpClient
{
    /// <summary>
    /// The SDK's manager of the operator client's cameo contents, handed to <see cref="OpClientSdkServiceHost"/>; its
    /// members are called by no file.
    /// </summary>
    public class ContentManager
    {
    }
}
