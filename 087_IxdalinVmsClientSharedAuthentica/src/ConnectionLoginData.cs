using System.Collections.Generic;
using System.Linq;
using Ixdalin.Controls.EventItemBasedComboBox;
using Microsoft.Win32;

namespace Ixdalin.Vms.Client.Shared.Authentication
{
    /// <summary>
    /// The connection of the last log-on and the list of recent connections, kept per kind of
    /// connection; an entry is stored as its display text and its data.
    /// </summary>
    public interface IConnectionLoginData
    {
        /// <summary>
        /// <see cref="EventItemEntry.Empty"/> when none is stored.
        /// </summary>
        EventItemEntry GetConnection();

        void SetConnection(EventItemEntry connection);

        IEnumerable<EventItemEntry> GetConnectionList();

        /// <summary>
        /// Keeps the first maxEntries distinct entries of the list.
        /// </summary>
        void SetConnectionList(IEnumerable<EventItemEntry> connections, int maxEntries);
    }

    public class ConnectionLoginData : IConnectionLoginData
    {
        /// <summary>
        /// The central servers the operator client connected to.
        /// </summary>
        public static readonly ConnectionLoginData OnsiteConnectionLoginData = new ConnectionLoginData("Onsite");

        /// <summary>
        /// The central servers the configuration client connected to.
        /// </summary>
        public static readonly ConnectionLoginData OnsiteConfigConnectionLoginData = new ConnectionLoginData("OnsiteConfig");

        private readonly string connectionValue;
        private readonly string connectionListValue;

        protected ConnectionLoginData(string name)
        {
            connectionValue = name + "Connection";
            connectionListValue = name + "ConnectionList";
        }

        public EventItemEntry GetConnection()
        {
            return ToEntries(LoginDataStore.Get(connectionValue) as string[]).FirstOrDefault() ?? EventItemEntry.Empty;
        }

        public void SetConnection(EventItemEntry connection)
        {
            LoginDataStore.Set(connectionValue, ToValues(new[] { connection ?? EventItemEntry.Empty }), RegistryValueKind.MultiString);
        }

        public IEnumerable<EventItemEntry> GetConnectionList()
        {
            return ToEntries(LoginDataStore.Get(connectionListValue) as string[]);
        }

        public void SetConnectionList(IEnumerable<EventItemEntry> connections, int maxEntries)
        {
            LoginDataStore.Set(connectionListValue, ToValues(connections.Distinct().Take(maxEntries)), RegistryValueKind.MultiString);
        }

        private static string[] ToValues(IEnumerable<EventItemEntry> entries)
        {
            return entries.SelectMany(entry => new[] { entry.DisplayText, entry.AdditionalData }).ToArray();
        }

        private static IEnumerable<EventItemEntry> ToEntries(string[] values)
        {
            var entries = new List<EventItemEntry>();
            for (var i = 0; values != null && i + 1 < values.Length; i += 2)
            {
                entries.Add(new EventItemEntry(values[i], values[i + 1]));
            }

            return entries;
        }
    }

    /// <summary>
    /// The enterprise management server of the last log-on through the management server list.
    /// </summary>
    public class EmsConnectionLoginData : ConnectionLoginData
    {
        public EmsConnectionLoginData()
            : base("Ems")
        {
        }
    }
}
