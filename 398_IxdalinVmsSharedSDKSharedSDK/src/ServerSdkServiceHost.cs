namespace Ixdalin.Vms.Shared.SDK.SharedSDK
{
    /// <summary>
    /// The host of the Server SDK service that the client scripts' manager is made with (059); the service it hosts is
    /// in no part, and no file calls its members.
    /// </summary>
    public class ServerSdkServiceHost
    {
    }
}
