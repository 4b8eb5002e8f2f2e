/*
 * Builds the event tree from a broker and the event manager's device types, then walks it depth
 * first. Each leaf that is an EventNode is handed to a callback as an EventTreeNodesItem.
 */
namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    using System;

    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Core.EventTree;

    using ObjectRepository;

    internal static class EventingHelper
    {
        public const string EventPathSeparator = "/";

        /// <summary>
        /// A null add still builds and walks the tree but collects nothing. State-value nodes pass
        /// their StateCondition; other event nodes pass an empty string.
        /// </summary>
        public static void RetrieveEventTreeNodes(IObjectBroker broker, IEventManager eventManager, Action<EventTreeNodesItem> add)
        {
            var eventTreeBuilder = new EventTreeBuilder(broker, eventManager.DeviceTypes);
            eventTreeBuilder.EventTreeRoot.BuildTree(eventTreeBuilder);

            RootNode root = eventTreeBuilder.EventTreeRoot;
            RetrieveNodes(root.Children, root.DisplayName, (node, path) =>
                {
                    var eventNode = node as EventNode;
                    if (eventNode != null)
                    {
                        var conditionedEventNode = node as StateValueNode;
                        if (add != null)
                        {
                            add(new EventTreeNodesItem(eventNode, path, conditionedEventNode != null ? conditionedEventNode.StateCondition : string.Empty));
                        }
                    }
                });
        }

        /// <summary>
        /// Only leaves (ChildCount 0) reach add, and they receive the path of their ancestors
        /// rather than their own name. Example: root "Events" with child "Camera" holding leaf
        /// "Motion" gives the path "Events/Camera" for Motion.
        /// </summary>
        public static void RetrieveNodes(BaseNode[] nodes, string parentPath, Action<BaseNode, string> add)
        {
            foreach (BaseNode node in nodes)
            {
                if (node.ChildCount == 0)
                {
                    add(node, parentPath);
                }
                else
                {
                    RetrieveNodes(node.Children, String.Join("/", parentPath, node.DisplayName), add);
                }
            }
        }
    }
}
