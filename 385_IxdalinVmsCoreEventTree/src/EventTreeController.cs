/*
 * Builds an in-memory tree of event nodes from the configuration's event types and feeds it to an
 * UltraTreeController, which asks ChildrenSource for children and captions by node object.
 * ChildrenSource.Read walks the device types in id order and groups each type's events by their
 * DeviceDataObject string. It records every node in a parent-to-children map and in a caption map.
 * RebuildTree reads into a fresh source and only swaps it in and refills the control when the
 * signature differs, so edits that keep the same device type keys and event ids leave the shown
 * tree as it was.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Win.UltraWinTree;
using Ixdalin.Controls.Toolkit;
using ObjectRepository;
using ObjectRepository.Packages.EventsAndAlarms;
using DeviceTypeRecord = Ixdalin.Vms.Core.DeviceTypeRecord;

namespace Ixdalin.Vms.Core.EventTree
{
    /// <summary>
    /// Chooses which children of an event tree node are shown.
    /// </summary>
    public interface IChildrenFilter
    {
        /// <summary>
        /// Receives a node's full child list on every lookup; what it returns is exactly what the
        /// control shows and counts.
        /// </summary>
        IEnumerable FilterChildren(IEnumerable children);
    }

    /// <summary>
    /// Shows the configuration's event tree in a tree control: root, a category node per device type that has
    /// event types, a node per device class (the event types' DeviceDataObject), the event types, and the state
    /// values of state events. The node path is Root\Category\Device\Event\StateValue.
    /// </summary>
    public class EventTreeController
    {
        private readonly UltraTreeController ultraTreeController;
        /// <summary>
        /// This single instance provides both children and captions; rebuilds replace its maps in
        /// place, so the controller keeps the same provider object.
        /// </summary>
        private readonly ChildrenSource children = new ChildrenSource();

        public EventTreeController(UltraTree tree, ObjectBroker broker, IChildrenFilter childrenFilter, ImageProvider imageProvider, IDictionary<string, DeviceTypeRecord> deviceTypes)
        {
            // The filter stays on this provider across rebuilds, because CopyFrom replaces the
            // maps and root but not Filter.
            children.Filter = childrenFilter;
            ultraTreeController = new UltraTreeController(tree);
            ultraTreeController.ChildrenProvider = children;
            ultraTreeController.CaptionProvider = children;
            ultraTreeController.ImageProvider = imageProvider;
            ultraTreeController.AutoSelectNewNodes = false;
            // The first call always fills the control, because children.Root is still null.
            RebuildTree(broker, deviceTypes);
        }

        public UltraTreeController UltraTreeController
        {
            get { return ultraTreeController; }
        }

        /// <summary>
        /// Brings the shown nodes in line with the tree.
        /// </summary>
        public void Update()
        {
            ultraTreeController.Update();
        }

        /// <summary>
        /// True when the configuration holds event types of device types the tree does not know, which it
        /// therefore does not show.
        /// </summary>
        public bool HasMissingEventNodes()
        {
            // Reflects the last read that was swapped in; a rebuild that finds nothing changed
            // keeps the earlier value.
            return children.Missing;
        }

        /// <summary>
        /// Reads the tree anew; true (and the control refilled) when its event types or device types changed.
        /// </summary>
        public bool RebuildTree(ObjectBroker broker, IDictionary<string, DeviceTypeRecord> deviceTypes)
        {
            var root = broker[typeof(EventTreeRootNodeDataObject)].GetFirst<EventTreeRootNodeDataObject>();
            var source = new ChildrenSource { Filter = children.Filter };
            // With a null root, Read returns at once, so source.Root and source.Signature stay
            // null.
            source.Read(root, deviceTypes ?? new Dictionary<string, DeviceTypeRecord>());
            // A renamed event keeps the same signature, so false is returned and the old caption
            // stays shown. A root that disappears gives a null signature, which differs from the
            // old one.
            if (children.Root != null && source.Signature == children.Signature)
            {
                return false;
            }

            children.CopyFrom(source);
            ultraTreeController.UltraTree.Nodes.Clear();
            // When the new root is null the control is left empty and true is still returned.
            if (children.Root != null)
            {
                ultraTreeController.AddRoot(children.Root);
            }
            return true;
        }

        internal class ChildrenSource : ChildrenProvider, CaptionProvider
        {
            /// <summary>
            /// Every added node gets an entry, leaves included, with an empty list; objects that
            /// were never added have no entry.
            /// </summary>
            private Dictionary<object, List<object>> map = new Dictionary<object, List<object>>();
            private Dictionary<object, string> captions = new Dictionary<object, string>();

            public IChildrenFilter Filter { get; set; }

            public RootNode Root { get; private set; }

            public bool Missing { get; private set; }

            public string Signature { get; private set; }

            public void Read(EventTreeRootNodeDataObject rootDo, IDictionary<string, DeviceTypeRecord> deviceTypes, RootNode root = null)
            {
                if (rootDo == null)
                {
                    return;
                }
                // When EventTreeBuilder passes a RootNode, the nodes are attached to it instead of
                // to a new one.
                Root = root ?? new RootNode(rootDo);
                Add(null, Root, rootDo.DisplayName);
                var eventTypes = rootDo.Children.OfType<EventTypeDataObject>().ToList();
                // Sorted device type keys, a bar, then sorted event ids, each list joined with
                // ';'. For example, keys B and A with ids 2 and 1 give A;B|1;2. Captions, order
                // and state values are not part of it.
                Signature = string.Join(";", deviceTypes.Keys.OrderBy(k => k)) + "|" + string.Join(";", eventTypes.Select(e => e.Id).OrderBy(i => i));
                // Categories follow DeviceTypeId order, and a device type without event types gets
                // no category node.
                foreach (var record in deviceTypes.Values.OrderBy(r => r.DeviceTypeId))
                {
                    var ofDevice = eventTypes.Where(e => e.DeviceType == record.DeviceTypeId).ToList();
                    if (ofDevice.Count == 0)
                    {
                        continue;
                    }
                    // The category caption is the DeviceTypeId itself.
                    var category = Add(Root, new DeviceCategoryNode(record.DeviceType), record.DeviceTypeId);
                    foreach (var group in ofDevice.GroupBy(e => e.DeviceDataObject))
                    {
                        // Type.GetType resolves the string as a type name; when it returns null,
                        // the raw string becomes the device caption.
                        Type dataObjectType = Type.GetType(group.Key);
                        var device = Add(category, new DeviceNode(dataObjectType), dataObjectType != null ? dataObjectType.Name : group.Key);
                        // Events are sorted by OrderBy within each device group.
                        foreach (var eventType in group.OrderBy(e => e.OrderBy))
                        {
                            AddEvent(device, eventType);
                        }
                    }
                }
                // Events whose DeviceType is null or missing from deviceTypes were skipped above,
                // and this flag records that. A null DeviceType is looked up as an empty string so
                // ContainsKey does not throw.
                Missing = eventTypes.Any(e => !deviceTypes.ContainsKey(e.DeviceType ?? string.Empty));
            }

            private void AddEvent(object device, EventTypeDataObject eventType)
            {
                // Falls back to Name when DisplayName is null or empty.
                string caption = string.IsNullOrEmpty(eventType.DisplayName) ? eventType.Name : eventType.DisplayName;
                // Without a StateType the event is a leaf. Otherwise it gets one child per state
                // condition, ordered by OrderBy and captioned with the condition text.
                if (string.IsNullOrEmpty(eventType.StateType))
                {
                    Add(device, new EventNode(eventType), caption);
                    return;
                }
                var eventNode = Add(device, new StateEventNode(eventType), caption);
                foreach (var state in eventType.Children.OfType<EventStateConditionDataObject>().OrderBy(s => s.OrderBy))
                {
                    Add(eventNode, new StateValueNode(eventType, state.StateCondition), state.StateCondition);
                }
            }

            /// <summary>
            /// The parent must have been added first, or map[parent] throws KeyNotFoundException.
            /// The node is linked in both the map and the parent's own child list.
            /// </summary>
            private BaseNode Add(object parent, BaseNode node, string caption)
            {
                if (parent != null)
                {
                    map[parent].Add(node);
                    ((BaseNode)parent).AddChild(node);
                }
                map[node] = new List<object>();
                captions[node] = caption;
                node.DisplayName = caption;
                return node;
            }

            public void CopyFrom(ChildrenSource source)
            {
                // Takes the other source's maps by reference rather than copying them.
                map = source.map;
                captions = source.captions;
                Root = source.Root;
                Missing = source.Missing;
                Signature = source.Signature;
            }

            public bool HasChildren(object parent)
            {
                return ChildrenCount(parent) > 0;
            }

            /// <summary>
            /// A null or unknown parent yields an empty array; otherwise the stored list passes
            /// through Filter when one is set.
            /// </summary>
            public IEnumerable Children(object parent)
            {
                List<object> list;
                if (parent == null || !map.TryGetValue(parent, out list))
                {
                    return new object[0];
                }
                return Filter != null ? Filter.FilterChildren(list) : list;
            }

            public int ChildrenCount(object parent)
            {
                // Counts after filtering, so HasChildren agrees with what Children returns.
                return Children(parent).Cast<object>().Count();
            }

            public string Caption(object tag)
            {
                string caption;
                // An object without a recorded caption falls back to Convert.ToString, which gives
                // an empty string for null.
                return tag != null && captions.TryGetValue(tag, out caption) ? caption : Convert.ToString(tag);
            }
        }
    }
}
