namespace Ixdalin.Vms.Shared.Communication.Client
{
    /// <summary>
    /// Port mapping towards a server that is reached through a tunnel or NAT: tells which local
    /// port stands for a service port of the server.
    /// </summary>
    public interface IVmsServicePortMapping
    {
        bool TryGetMappedPort(int port, out int mappedPort);
    }
}
