using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Ixdalin.Vms.Client.Shared.Authentication.ServerLookup
{
    /// <summary>
    /// The server list an enterprise management server publishes: the servers it manages with the
    /// values of its custom columns, and the version of that list.
    /// </summary>
    [ServiceContract]
    public interface IServerLookupService
    {
        /// <summary>
        /// Needs no log-on, so a client can see whether its cached list is still current.
        /// </summary>
        [OperationContract]
        string GetServerListVersion();

        [OperationContract]
        ServerListData GetServerListData();
    }

    [DataContract]
    public class ServerListData
    {
        /// <summary>
        /// The titles of the custom columns, in column order.
        /// </summary>
        [DataMember]
        public List<string> ColumnNames { get; set; } = new List<string>();

        /// <summary>
        /// Each server with the values of the custom columns, in column order.
        /// </summary>
        [DataMember]
        public List<KeyValuePair<ServerInfo, List<AuxProperty>>> ServerInfoData { get; set; } = new List<KeyValuePair<ServerInfo, List<AuxProperty>>>();
    }

    [DataContract]
    public class ServerInfo
    {
        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string NetworkAddress { get; set; }

        /// <summary>
        /// The address the server is reached at from outside its network; empty when none.
        /// </summary>
        [DataMember]
        public string RoutedAccessNetworkAddress { get; set; }
    }

    /// <summary>
    /// The value of a custom column for one server.
    /// </summary>
    [DataContract]
    public class AuxProperty
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
