/*
 * Builds the event tree without a tree control. The constructor fetches the first
 * EventTreeRootNodeDataObject from the broker and wraps it in a RootNode. Build then fills a given
 * RootNode through EventTreeController.ChildrenSource.Read, attaching the nodes to that node
 * instead of to a new root.
 */
using System.Collections.Generic;
using ObjectRepository;
using ObjectRepository.Packages.EventsAndAlarms;
using DeviceTypeRecord = Ixdalin.Vms.Core.DeviceTypeRecord;

namespace Ixdalin.Vms.Core.EventTree
{
    /// <summary>
    /// Builds the configuration's event tree without a tree control (the reports): EventTreeRoot.BuildTree(builder)
    /// gives the root the children EventTreeController shows.
    /// </summary>
    public class EventTreeBuilder
    {
        private readonly EventTreeRootNodeDataObject rootDo;
        private readonly IDictionary<string, DeviceTypeRecord> deviceTypes;

        public EventTreeBuilder(IObjectBroker broker, IDictionary<string, DeviceTypeRecord> deviceTypes)
        {
            this.rootDo = broker[typeof(EventTreeRootNodeDataObject)].GetFirst<EventTreeRootNodeDataObject>();
            // A null map becomes empty, so Build then only sets the root's caption and adds no
            // categories.
            this.deviceTypes = deviceTypes ?? new Dictionary<string, DeviceTypeRecord>();
            EventTreeRoot = new RootNode(rootDo);
        }

        public RootNode EventTreeRoot { get; private set; }

        internal void Build(RootNode root)
        {
            // Read returns at once when rootDo is null, which leaves root without children.
            new EventTreeController.ChildrenSource().Read(rootDo, deviceTypes, root);
        }
    }
}
