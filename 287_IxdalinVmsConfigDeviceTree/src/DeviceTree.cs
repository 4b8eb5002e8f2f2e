using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ObjectRepository;

namespace Ixdalin.Vms.Config.DeviceTree
{
    /// <summary>
    /// The device tree of the configuration client: the extensions add their structure nodes under its root.
    /// </summary>
    public class DeviceTree
    {
        /// <summary>
        /// The root node, under which the extensions add their nodes and which the device tree page shows; it shows the
        /// intrusion panels' root object, on which 102 hangs its editor and menu.
        /// </summary>
        public static DeviceTreeNode Root { get; set; } = new DeviceTreeStructureNode("Devices", null,
            new[] { typeof(ObjectRepository.Packages.OtherDevices.IntrusionPanel.IntrusionPanelDevicesRootDataObject) });

        /// <summary>Raised when the state of an object shown in the tree changed, so its node is drawn anew.</summary>
        public static event Action<DataObject> OnNodeStateChanged;
    }

    /// <summary>
    /// A node of the device tree: its name and icon, the nodes added under it, and the objects of the
    /// configuration it shows (<see cref="Extent"/>).
    /// </summary>
    public abstract class DeviceTreeNode
    {
        private readonly List<DeviceTreeNode> nodes = new List<DeviceTreeNode>();

        protected DeviceTreeNode(string displayName, Image image)
        {
            DisplayName = displayName;
            Image = image;
        }

        public string DisplayName { get; }

        public Image Image { get; }

        public IList<DeviceTreeNode> Nodes
        {
            get { return nodes.AsReadOnly(); }
        }

        public void AddNode(DeviceTreeNode node)
        {
            nodes.Add(node);
        }

        /// <summary>The configuration's objects shown under this node.</summary>
        public abstract IList Extent(ObjectBroker broker);

        /// <summary>
        /// Groups the children that are of the given type by their own type (in order of its name), each group in
        /// the order the children came in; other children stay ahead of them.
        /// </summary>
        protected static void SortChildrenPerType(IList children, Type type)
        {
            var ofType = children.Cast<object>().Where(type.IsInstanceOfType).ToList();
            var sorted = children.Cast<object>().Where(c => !type.IsInstanceOfType(c))
                .Concat(ofType.OrderBy(c => c.GetType().FullName, StringComparer.Ordinal)).ToList();
            children.Clear();
            foreach (var child in sorted)
            {
                children.Add(child);
            }
        }
    }

    /// <summary>
    /// A structure node (an adapter or container node): it shows the broker's objects of its child types.
    /// </summary>
    public class DeviceTreeStructureNode : DeviceTreeNode
    {
        private readonly Type[] childTypes;

        public DeviceTreeStructureNode(string displayName, Image image)
            : this(displayName, image, new Type[0])
        {
        }

        public DeviceTreeStructureNode(string displayName, Image image, Type[] childTypes)
            : base(displayName, image)
        {
            this.childTypes = childTypes;
        }

        public override IList Extent(ObjectBroker broker)
        {
            var objects = new ArrayList();
            lock (broker.SyncRoot)
            {
                foreach (Type childType in childTypes)
                {
                    objects.AddRange(broker[childType]);
                }
            }
            return objects;
        }
    }
}
