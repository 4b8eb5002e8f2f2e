namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent
{
    /// <summary>Why a content shows no picture.</summary>
    public enum ContentNotAvailableReason
    {
        NoVideoAvailable,
    }
}
