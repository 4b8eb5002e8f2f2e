using System;
using Ixdalin.Vms.Frontend.OpClient.Communication;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// What the server manager reads of a server's information service: its id, time zone and
    /// software version, from the server or from the client's cache of them.
    /// </summary>
    public interface IServerInformationClient : ISingleSiteClient, IProxyWithCache
    {
        bool HasConsistentData();

        Guid GetServerId();

        string GetSerializedTimeZoneInfo();

        bool TryGetSoftwareVersion(out Version version);
    }
}
