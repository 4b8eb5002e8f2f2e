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

        internal LogicalTreeNodeDto(LogicalTreeNode node, LogicalTreeNodeDto parent = null)
        {
            Node = node;
            Parent = parent;
            foreach (LogicalTreeNode child in node.Children)
            {
                children.Add(new LogicalTreeNodeDto(child, this));
            }
        }

        public LogicalTreeNode Node { get; private set; }

        public LogicalTreeNodeDto Parent { get; private set; }

        public string DisplayName
        {
            get { return Node.DisplayName; }
        }

        public object LinkedObject
        {
            get { return Node.LinkedObject; }
        }

        /// <summary>True (and the camera) when the node stands for a camera.</summary>
        public bool TryGetLinkedObjectAsCamera(out CameraDto camera)
        {
            var cameraDataObject = Node.LinkedObject as CameraDataObject;
            camera = cameraDataObject != null ? new CameraDto(cameraDataObject) : null;
            return camera != null;
        }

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

    /// <summary>A camera of the logical tree.</summary>
    internal class CameraDto : BaseDataTransferObject
    {
        internal CameraDto(CameraDataObject camera)
        {
            Camera = camera;
        }

        public CameraDataObject Camera { get; private set; }

        public string DisplayName
        {
            get { return Camera.DisplayName; }
        }
    }

    /// <summary>A group's permissions on one camera: its directive, or (transient) the group's default camera permission.</summary>
    internal class CameraDirectiveDto : BaseDataTransferObject
    {
        internal CameraDirectiveDto(ICameraPermission permission, bool isTransient)
        {
            Permission = permission;
            IsTransient = isTransient;
        }

        public ICameraPermission Permission { get; private set; }

        public bool IsTransient { get; private set; }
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

        public string DisplayName
        {
            get { return Channel.DisplayName; }
        }
    }

    /// <summary>An analog monitor group (IAnalogMonitorGroupDAO).</summary>
    internal class AnalogMonitorGroupDto : BaseDataTransferObject
    {
        internal AnalogMonitorGroupDto(AnalogMonitorGroupDataObject group)
        {
            Group = group;
        }

        public AnalogMonitorGroupDataObject Group { get; private set; }

        public string DisplayName
        {
            get { return Group.DisplayName; }
        }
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
