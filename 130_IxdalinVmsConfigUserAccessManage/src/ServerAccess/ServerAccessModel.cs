/*
 * Builds the grid rows of server access for one user group, one row per server that has either a
 * saved access entry in the group or a transient one the group can create. The constructor copies
 * the input lists, builds the rows against only the visible columns, and subscribes to the group's
 * list-changed event, which rebuilds every row. Both that rebuild and any single row change are
 * reported through RaiseModelDataChanged.
 */
namespace Ixdalin.Vms.Config.UserAccessManagement.ServerAccess
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;
    using Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab;

    internal class ServerAccessModel : BaseUserAccessModel, IServerAccessModel
    {
        private readonly IServerAccessModelFilter filter;
        private readonly UserGroupDto userGroup;
        private readonly IList<ServerDto> serverList;
        private readonly IList<ServerListDto> serverColumns;
        private readonly List<ServerAccessModelRow> rows = new List<ServerAccessModelRow>();

        internal ServerAccessModel(IEnumerable<ServerDto> serverList, IEnumerable<ServerListDto> serverColumns, UserGroupDto userGroup,
            IServerAccessModelFilter filter)
        {
            if (userGroup == null)
            {
                throw new ArgumentNullException("userGroup");
            }

            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            if (serverList == null)
            {
                throw new ArgumentNullException("serverList");
            }

            if (serverColumns == null)
            {
                throw new ArgumentNullException("serverColumns");
            }
            this.filter = filter;
            this.userGroup = userGroup;
            // The copies are taken once, so each rebuild iterates the same servers and columns
            // rather than re-enumerating the caller's sequences.
            this.serverList = new List<ServerDto>(serverList);
            this.serverColumns = new List<ServerListDto>(serverColumns);

            // Rows only get the visible columns, while Columns still returns every column, hidden
            // ones included.
            InitializeRows(this.rows, this.serverList, this.serverColumns.Where(serverColumn => serverColumn.Visible), this.userGroup,
                this.OnRowChanged);

            // From here on, every change to the group's server access list triggers a full
            // rebuild.
            this.userGroup.ServerAccessListChanged += this.OnServerAccessListChanged;
        }

        internal delegate void RowChanged(ServerAccessModelRow sender, EventArgs e);

        public IEnumerable<ServerAccessModelRow> Rows
        {
            get
            {
                // The filter runs on each enumeration, so callers see its current state, and rows
                // it hides are still kept in the list.
                return this.rows.Where(this.filter.IsVisible);
            }
        }

        public IEnumerable<ServerListDto> Columns
        {
            get
            {
                return this.serverColumns;
            }
        }

        public override string ToString()
        {
            return string.Format("{0}; '{1}'; '{2}'", typeof(ServerAccessModel).Name, this.userGroup.DisplayName, this.ModelSummary());
        }

        private void OnServerAccessListChanged(object sender, DTOChangedEventArgs e)
        {
            // user group has changed the server access list, e.g. has gotten additional or different transient row(s)
            // we need to rebuild
            InitializeRows(this.rows, this.serverList, this.serverColumns.Where(serverColumn => serverColumn.Visible), this.userGroup,
                this.OnRowChanged);
            this.RaiseModelDataChanged(sender);
        }

        private static void InitializeRows(ICollection<ServerAccessModelRow> serverAccessRows, IEnumerable<ServerDto> servers,
            IEnumerable<ServerListDto> visibleServerColumns, UserGroupDto userGroup, RowChanged rowChanged)
        {
            // The same list instance is reused, so it is cleared first to make a rebuild replace
            // the rows rather than append to them.
            serverAccessRows.Clear();

            List<ServerListDto> visibleColumnList = visibleServerColumns.ToList();
            var persistentServerAccesses = new Dictionary<ServerDto, ServerAccessDto>();
            foreach (ServerAccessDto serverAccess in userGroup.ServerAccessList)
            {
                // Assigning through the indexer means a second entry for the same server
                // overwrites the first instead of throwing.
                persistentServerAccesses[serverAccess.Server] = serverAccess;
            }

            foreach (ServerDto server in servers)
            {
                ServerAccessDto serverAccess;
                
                // A saved entry takes precedence: for servers A and B with only A saved, A uses
                // its saved entry and B asks the group for a transient one.
                if (!persistentServerAccesses.TryGetValue(server, out serverAccess))
                {
                    userGroup.TryCreateTransientServerAccess(server, out serverAccess);
                }

                // If neither the saved lookup nor transient creation produced an access, the
                // server gets no row.
                if (serverAccess == null)
                {
                    continue;
                }

                serverAccessRows.Add(new ServerAccessModelRow(server, visibleColumnList, serverAccess, rowChanged));
            }
        }

        private void OnRowChanged(ServerAccessModelRow sender, EventArgs e)
        {
            this.RaiseModelDataChanged(sender);
        }

        private string ModelSummary()
        {
            int numAllRows = this.rows.Count;
            // The count covers all rows regardless of the filter, so 5 rows with 2 transient give
            // "Rows: All: 5/Pers: 3/Trans: 2".
            int numTransientRows = this.rows.Where(r => r.IsTransient).Count();
            int numPersistentRows = numAllRows - numTransientRows;
            return string.Format("Rows: All: {0}/Pers: {1}/Trans: {2}", numAllRows, numPersistentRows, numTransientRows);
        }
    }
}
