using System;
using System.Collections.Generic;
using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;

namespace Ixdalin.Vms.Config.UserAccessManagement.ServerAccess
{
    internal interface IServerAccessModel : IUserAccessModel
    {
        IEnumerable<ServerAccessModelRow> Rows { get; }

        IEnumerable<ServerListDto> Columns { get; }
    }

    /// <summary>Which rows of the server access list the page's filter shows.</summary>
    internal interface IServerAccessModelFilter
    {
        bool IsVisible(ServerAccessModelRow row);
    }

    /// <summary>One server of the server access list with the group's access to it and the visible columns.</summary>
    internal class ServerAccessModelRow
    {
        private readonly ServerAccessModel.RowChanged rowChanged;

        internal ServerAccessModelRow(ServerDto server, IList<ServerListDto> columns, ServerAccessDto serverAccess, ServerAccessModel.RowChanged rowChanged)
        {
            Server = server;
            Columns = columns;
            ServerAccess = serverAccess;
            this.rowChanged = rowChanged;
        }

        public ServerDto Server { get; private set; }

        public IList<ServerListDto> Columns { get; private set; }

        public ServerAccessDto ServerAccess { get; private set; }

        public bool IsTransient
        {
            get { return ServerAccess.IsTransient; }
        }
    }
}
