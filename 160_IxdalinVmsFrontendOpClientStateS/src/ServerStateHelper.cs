/*
 * Keeps a process-wide cache from server network address to the InstanceIds of leaf logical tree
 * nodes linked to that server, and turns it into connection-state event args.
 * FillRelatedNodesCache must run before the Get methods for related nodes to show up; otherwise
 * they return only the given server id, or nothing. Each arg carries the ServerConnectionState
 * type, its name, the value, the connection-state resource id and a localized text.
 */
namespace Ixdalin.Vms.Frontend.OpClient.StateService
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using Ixdalin.Utilities;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Frontend.OpClient.Wcf;
    using Ixdalin.Vms.Shared.EventsResources;
    using ObjectRepository.Packages.Trees;

    public static class ServerStateHelper
    {
        private static readonly ConcurrentDictionary<string, List<InstanceId>> ServerToRelatedLogicalTreeNodes = new ConcurrentDictionary<string, List<InstanceId>>();

        public static void FillRelatedNodesCache(LogicalTreeNode logicalTreeNode)
        {
            // Only leaves are inspected: a node with children is descended into but its own linked
            // object is never checked. Example: root → folder → server leaf records just the leaf.
            foreach (var child in logicalTreeNode.Children)
            {
                if (child.Children.Count > 0)
                {
                    FillRelatedNodesCache(child);
                }
                else
                {
                    var server = child.LinkedObject as ObjectRepository.Packages.MultisiteServer.ServerDataObject;
                    if (server != null)
                    {
                        var serverNodeId = new InstanceId(server.DataObjectId, server.ServerId);
                        // The first id for an address creates the list and later ones append to
                        // it. Nothing is de-duplicated, so filling from the same tree twice lists
                        // each id twice.
                        ServerToRelatedLogicalTreeNodes.AddOrUpdate(
                            server.NetworkAddress,
                            serverAddress => new List<InstanceId> {serverNodeId},
                            (serverAddress, oldList) =>
                            {
                                oldList.Add(serverNodeId);
                                return oldList;
                            });
                    }
                }
            }
        }

        public static IEnumerable<DeviceStateClient.StateChangedEventArgs> GetServerAndServerRelatedNodesStateChangedArgs(string serverAddress, InstanceId serverInstanceId, ServerConnectionState serverConnectionState)
        {
            // The server's own id comes first. If it is also cached under the address, it appears
            // twice and gets two events.
            var targetInstanceIds = new List<InstanceId>() {serverInstanceId };

            var relatedServerTargetIds = GetRelatedServerStateInstances(serverAddress);

            targetInstanceIds.AddRange(relatedServerTargetIds);

            // Select is lazy, so the args, including the localized text, are rebuilt on each
            // enumeration.
            return targetInstanceIds.Select(serverToNotify => new DeviceStateClient.StateChangedEventArgs(serverToNotify,
                typeof(ServerConnectionState),
                typeof(ServerConnectionState).Name, serverConnectionState, Resource.IdConnectionState,
                StateLocalizer.GetServerConnectionStateLocalizedValue(serverConnectionState)));
        }

        public static IEnumerable<InstanceId> GetRelatedServerStateInstances(string serverAddress)
        {
            // An unknown address yields an empty list rather than null. A known one yields the
            // cached list itself.
            if (!ServerToRelatedLogicalTreeNodes.TryGetValue(serverAddress, out var nodeIds))
            {
                nodeIds = new List<InstanceId>();
            }

            return nodeIds;
        }

        public static IEnumerable<DeviceStateClient.StateChangedEventArgs> GetAllServerNodesStateChangedArgs(ServerConnectionState serverConnectionState)
        {
            return GetAllServerStateInstances().Select(serverToNotify =>
                new DeviceStateClient.StateChangedEventArgs(serverToNotify, typeof(ServerConnectionState),
                    typeof(ServerConnectionState).Name, serverConnectionState, Resource.IdConnectionState,
                    StateLocalizer.GetServerConnectionStateLocalizedValue(serverConnectionState)));
        }

        public static IEnumerable<InstanceId> GetAllServerStateInstances()
        {
            // Flattens every address's list, so an id cached under two addresses is returned
            // twice.
            return ServerToRelatedLogicalTreeNodes.SelectMany(serverToNodes => serverToNodes.Value);
        }
    }
}
