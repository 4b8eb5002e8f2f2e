using System;
using System.Collections.Generic;
using ObjectRepository;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Core.EventTree
{
    /// <summary>
    /// A node of the event tree (the tree of devices and their events the event and alarm pages show).
    /// </summary>
    public abstract class BaseNode
    {
        private readonly List<BaseNode> children = new List<BaseNode>();

        /// <summary>The node's children in the tree (the reports walk them).</summary>
        public BaseNode[] Children
        {
            get { return children.ToArray(); }
        }

        public int ChildCount
        {
            get { return children.Count; }
        }

        internal void AddChild(BaseNode child)
        {
            children.Add(child);
        }

        /// <summary>The node's caption in the tree.</summary>
        public string DisplayName { get; internal set; }

        /// <summary>True for the nodes that hold event settings: an event, or a value of a state event.</summary>
        public virtual bool CanStoreEventSettings
        {
            get { return false; }
        }

        /// <summary>Whether the node is shown on the configuration pages (every node is).</summary>
        public virtual bool IsConfigurable
        {
            get { return true; }
        }
    }

    /// <summary>
    /// The tree's root, standing for the repository's event tree root object.
    /// </summary>
    public class RootNode : BaseNode
    {
        public RootNode(DataObject dataObject)
        {
            DataObject = dataObject;
        }

        public DataObject DataObject { get; private set; }

        /// <summary>Reads the tree below this root as the builder's device types give it.</summary>
        public void BuildTree(EventTreeBuilder builder)
        {
            builder.Build(this);
        }
    }

    /// <summary>
    /// Groups the devices of one device type (its DeviceCategory attribute names the category).
    /// </summary>
    public class DeviceCategoryNode : BaseNode
    {
        public DeviceCategoryNode(Type deviceType)
        {
            DeviceType = deviceType;
        }

        public Type DeviceType { get; private set; }
    }

    /// <summary>
    /// A device, shown with the tree image of its data object type.
    /// </summary>
    public class DeviceNode : BaseNode
    {
        public DeviceNode(Type dataObjectType)
        {
            DataObjectType = dataObjectType;
        }

        public Type DataObjectType { get; private set; }
    }

    /// <summary>
    /// An event type of a device.
    /// </summary>
    public class EventNode : BaseNode
    {
        public EventNode(EventTypeDataObject eventTypeDO)
        {
            EventTypeDO = eventTypeDO;
        }

        public EventTypeDataObject EventTypeDO { get; private set; }

        public override bool CanStoreEventSettings
        {
            get { return true; }
        }
    }

    /// <summary>
    /// An event type that reports a state change; its state values are its children.
    /// </summary>
    public class StateEventNode : EventNode
    {
        public StateEventNode(EventTypeDataObject eventTypeDO) : base(eventTypeDO)
        {
        }

        /// <summary>Its state values hold the settings.</summary>
        public override bool CanStoreEventSettings
        {
            get { return false; }
        }
    }

    /// <summary>
    /// One value of a state event: the event under the condition that the state takes this value.
    /// </summary>
    public class StateValueNode : EventNode
    {
        public StateValueNode(EventTypeDataObject eventTypeDO, string stateCondition) : base(eventTypeDO)
        {
            StateCondition = stateCondition;
        }

        public string StateCondition { get; private set; }
    }
}
