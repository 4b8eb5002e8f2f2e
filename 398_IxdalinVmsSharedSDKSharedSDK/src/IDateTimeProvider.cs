namespace Ixdalin.Vms.Shared.SDK.SharedSDK
{
    /// <summary>
    /// The SDK's source of the current time (handed to the client scripts' API); its members are called by no file.
    /// </summary>
    public interface IDateTimeProvider
    {
    }
}
