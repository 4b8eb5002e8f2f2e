namespace Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector
{
    /// <summary>
    /// An RCP+ connector to one device (153's encoder adapter passes the factory on as its empty-password checker;
    /// nothing in the tree calls a member of the connector itself).
    /// </summary>
    public interface IRcppClientConnector
    {
    }

    public interface IRcppClientConnectorFactory
    {
        IRcppClientConnector Create(string protocol, string networkAddress, string password, bool hasLiveUser);
    }

    /// <summary>
    /// Finds the LUNs of the iSCSI targets behind a VRM (nothing in the tree calls a member of it yet).
    /// </summary>
    public interface IRcppIscsiDiscoverer
    {
    }

    public interface IRcppIscsiDiscovererFactory
    {
        IRcppIscsiDiscoverer Create(string protocol, string vrm, string username, string password);
    }
}
