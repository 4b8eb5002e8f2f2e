using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Ixdalin.Vms.Client.Shared.Authentication.ManagementServerList.Wpf
{
    /// <summary>
    /// A server of the management server list: its address, the credentials to log on with (only
    /// for the enterprise management server itself), what the list shows of it and the values of
    /// the list's custom columns, in column order.
    /// </summary>
    [XmlInclude(typeof(RoutedManagementServer))]
    public class ManagementServer
    {
        public ManagementServer()
            : this(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, new string[0])
        {
        }

        public ManagementServer(string privateAddress, string userName, string password, string serverDisplayName,
            string description, IEnumerable<string> customFields)
        {
            PrivateAddress = privateAddress;
            UserName = userName;
            Password = password;
            ServerDisplayName = serverDisplayName;
            Description = description;
            CustomFields = customFields.ToList();
        }

        public string PrivateAddress { get; set; }

        [XmlIgnore]
        public string UserName { get; set; }

        [XmlIgnore]
        public string Password { get; set; }

        public string ServerDisplayName { get; set; }

        public string Description { get; set; }

        public List<string> CustomFields { get; set; }

        /// <summary>
        /// The value of the custom column at position; empty when the server has none there.
        /// </summary>
        public string this[int position]
        {
            get { return position >= 0 && position < CustomFields.Count ? CustomFields[position] : string.Empty; }
        }
    }

    /// <summary>
    /// A server that is also reachable through a routed (public) address.
    /// </summary>
    public class RoutedManagementServer : ManagementServer
    {
        public RoutedManagementServer()
        {
            PublicAddress = string.Empty;
        }

        public RoutedManagementServer(string publicAddress, string privateAddress, string userName, string password,
            string serverDisplayName, string description, IEnumerable<string> customFields)
            : base(privateAddress, userName, password, serverDisplayName, description, customFields)
        {
            PublicAddress = publicAddress;
        }

        public string PublicAddress { get; set; }
    }

    /// <summary>
    /// A custom column of the list: its position among the custom fields and its title.
    /// </summary>
    public class Column
    {
        public Column()
        {
        }

        public Column(int position, string name)
        {
            Position = position;
            Name = name;
        }

        public int Position { get; set; }

        public string Name { get; set; }
    }

    public class ColumnNameList
    {
        public List<Column> ColumnNames { get; set; } = new List<Column>();
    }

    public class ServerList
    {
        public List<ManagementServer> Servers { get; set; } = new List<ManagementServer>();
    }
}
