namespace Ixdalin.Vms.Client.Shared.Authentication
{
    /// <summary>Checks once whether the server answers.</summary>
    public interface IServerConnectionVerifier
    {
        bool IsServerReachable();
    }
}
