using System;
using System.Collections.Generic;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.MultisiteServer;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer
{
    /// <summary>A node of the logical tree with its children (ILogicalTreeDAO).</summary>
    internal class LogicalTreeNodeDto : BaseDataTransferObject
    {
        private readonly List<LogicalTreeNodeDto> children = new List<LogicalTreeNodeDto>();

        internal LogicalTreeNodeDto(LogicalTreeNode node)
        {
            Node = node;
            foreach (LogicalTreeNode child in node.Children)
            {
                children.Add(new LogicalTreeNodeDto(child));
            }
        }

        public LogicalTreeNode Node { get; private set; }

        public ICollection<LogicalTreeNodeDto> Children
        {
            get { return children; }
        }
    }

    /// <summary>The logical tree's root.</summary>
    internal class LogicalTreeNodeRootDto : LogicalTreeNodeDto
    {
        internal LogicalTreeNodeRootDto(LogicalTreeNode root)
            : base(root)
        {
        }
    }

    /// <summary>An event type: its id and the device type whose devices raise it (IEventTypeDAO).</summary>
    internal class EventTypeDto : BaseDataTransferObject
    {
        internal EventTypeDto(EventTypeDataObject eventType)
        {
            EventType = eventType;
        }

        public EventTypeDataObject EventType { get; private set; }

        public int EventTypeId
        {
            get { return EventType.HashCode; }
        }

        public string DeviceSystemType
        {
            get { return EventType.DeviceType; }
        }
    }

    /// <summary>A device (IEventTypeDevicesDAO).</summary>
    internal class CoreDto : BaseDataTransferObject
    {
        internal CoreDto(DataObject device)
        {
            Device = device;
        }

        public DataObject Device { get; private set; }
    }

    /// <summary>A decoder channel (IDecoderChannelDAO).</summary>
    internal class DecoderChannelDto : BaseDataTransferObject
    {
        internal DecoderChannelDto(DecoderChannelDataObject channel)
        {
            Channel = channel;
        }

        public DecoderChannelDataObject Channel { get; private set; }
    }

    /// <summary>An analog monitor group (IAnalogMonitorGroupDAO).</summary>
    internal class AnalogMonitorGroupDto : BaseDataTransferObject
    {
        internal AnalogMonitorGroupDto(AnalogMonitorGroupDataObject group)
        {
            Group = group;
        }

        public AnalogMonitorGroupDataObject Group { get; private set; }
    }

    /// <summary>A server of the server list (IServerDAO); equal for the same server, as the server access model keys by it.</summary>
    internal class ServerDto : BaseDataTransferObject
    {
        internal ServerDto(ServerDataObject server)
        {
            Server = server;
        }

        public ServerDataObject Server { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as ServerDto;
            return other != null && Equals(other.Server, Server);
        }

        public override int GetHashCode()
        {
            return Server.GetHashCode();
        }
    }

    /// <summary>A column of the server list (IServerListDAO).</summary>
    internal class ServerListDto : BaseDataTransferObject
    {
        internal ServerListDto(ServerListDataObject column)
        {
            Column = column;
        }

        public ServerListDataObject Column { get; private set; }

        public bool Visible
        {
            get { return Column.Visible; }
        }
    }

    /// <summary>A group's access to one server; transient until the group's list holds it.</summary>
    internal class ServerAccessDto : BaseDataTransferObject
    {
        internal ServerAccessDto(ServerDto server, ServerAccessDataObject serverAccess, bool isTransient)
        {
            Server = server;
            ServerAccess = serverAccess;
            IsTransient = isTransient;
        }

        public ServerDto Server { get; private set; }

        public ServerAccessDataObject ServerAccess { get; private set; }

        public bool IsTransient { get; private set; }
    }

    /// <summary>Raised by a DTO whose content was read anew.</summary>
    internal class DTOChangedEventArgs : EventArgs
    {
    }
}
