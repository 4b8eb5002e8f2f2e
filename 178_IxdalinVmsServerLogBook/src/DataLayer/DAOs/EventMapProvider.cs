namespace Ixdalin.Vms.Server.LogBook.DataLayer.DAOs
{
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;

    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Server.LogBook.Commons.Configuration;

    /// <summary>
    /// Gives the logbook's id of each event type (LogContainer.EventInterfaceType; LogbookItems.EventId)
    /// from the Events table (Id, EventType), adding the types of a batch that the table does not
    /// hold yet. The map is read again in each batch's transaction, so ids of a rolled back batch are
    /// never kept.
    /// </summary>
    internal class EventMapProvider
    {
        private const string SelectEvents = "SELECT Id, EventType FROM Events";
        private const string InsertEvent = "INSERT INTO Events (EventType) VALUES (@Name); SELECT CAST(SCOPE_IDENTITY() AS int)";

        public EventMapProvider(SqlTransaction transaction, SqlConnection connection)
        {
            NameIdMap.Read(SelectEvents, transaction, connection, 0);
        }

        public IDictionary<string, int> CreateEventMap(SqlTransaction transaction, SqlConnection connection, IEnumerable<LogContainer> containers, DbConfiguration config)
        {
            var map = NameIdMap.Read(SelectEvents, transaction, connection, config.CommandTimeoutWriter);
            NameIdMap.AddMissing(map, containers.Select(c => c.EventInterfaceType), InsertEvent, transaction, connection, config.CommandTimeoutWriter);
            return map;
        }
    }

    /// <summary>
    /// Gives the logbook's id of each additional data attribute name (AdditionalDataValues.AttributeId)
    /// from the AdditionalDataAttributes table (Id, Name), adding the names of a batch that the table
    /// does not hold yet; keeps the last map for GetAdditionalDataAttributes.
    /// </summary>
    internal class AdditionalDataAttributesMapProvider
    {
        private const string SelectAttributes = "SELECT Id, Name FROM AdditionalDataAttributes";
        private const string InsertAttribute = "INSERT INTO AdditionalDataAttributes (Name) VALUES (@Name); SELECT CAST(SCOPE_IDENTITY() AS int)";

        private IDictionary<string, int> attributes;

        public AdditionalDataAttributesMapProvider(SqlTransaction transaction, SqlConnection connection)
        {
            attributes = NameIdMap.Read(SelectAttributes, transaction, connection, 0);
        }

        public IDictionary<string, int> CreateAttributesMap(SqlTransaction transaction, SqlConnection connection, IEnumerable<LogContainer> containers, DbConfiguration config)
        {
            var map = NameIdMap.Read(SelectAttributes, transaction, connection, config.CommandTimeoutWriter);
            NameIdMap.AddMissing(map, containers.Where(c => c.AditionalData != null).SelectMany(c => c.AditionalData.Keys), InsertAttribute, transaction, connection, config.CommandTimeoutWriter);
            attributes = map;
            return map;
        }

        public IEnumerable<KeyValuePair<int, string>> GetAdditionalDataAttributes()
        {
            return attributes.Select(a => new KeyValuePair<int, string>(a.Value, a.Key)).ToList();
        }
    }

    /// <summary>
    /// Reads and extends a name to id table of the logbook database.
    /// </summary>
    internal static class NameIdMap
    {
        public static IDictionary<string, int> Read(string select, SqlTransaction transaction, SqlConnection connection, int commandTimeout)
        {
            var map = new Dictionary<string, int>();
            using (var command = new SqlCommand(select, connection, transaction))
            {
                if (commandTimeout > 0)
                {
                    command.CommandTimeout = commandTimeout;
                }

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        map[reader.GetString(1)] = reader.GetInt32(0);
                    }
                }
            }

            return map;
        }

        public static void AddMissing(IDictionary<string, int> map, IEnumerable<string> names, string insert, SqlTransaction transaction, SqlConnection connection, int commandTimeout)
        {
            foreach (var name in names.Where(n => n != null && !map.ContainsKey(n)).Distinct().ToList())
            {
                using (var command = new SqlCommand(insert, connection, transaction))
                {
                    command.CommandTimeout = commandTimeout;
                    command.Parameters.AddWithValue("@Name", name);
                    map[name] = (int)command.ExecuteScalar();
                }
            }
        }
    }
}
