using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Core.EventTree;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Config.SnmpConfiguration
{
    /// <summary>
    /// The event types below a node of the event tree: the node's own, or those of all events under it.
    /// </summary>
    public abstract class SnmpEventsCheckState
    {
        private readonly ChildrenProvider childrenProvider;

        protected SnmpEventsCheckState(ChildrenProvider childrenProvider, List<EventTypeDataObject> deniedEventTypes)
        {
            this.childrenProvider = childrenProvider;
            this.DeniedEventTypes = deniedEventTypes;
        }

        protected List<EventTypeDataObject> DeniedEventTypes { get; private set; }

        protected IEnumerable<EventTypeDataObject> EventTypes(object tag)
        {
            EventNode eventNode = tag as EventNode;
            if (eventNode != null)
            {
                return new[] { eventNode.EventTypeDO };
            }
            return this.childrenProvider.Children(tag).Cast<object>().SelectMany(this.EventTypes);
        }
    }

    /// <summary>
    /// Checks the events for which traps are sent: an event is unchecked when its type is denied; a node above
    /// events is checked when all are, unchecked when none is, else indeterminate.
    /// </summary>
    public class SnmpEventsCheckStateProvider : SnmpEventsCheckState, CheckStateProvider
    {
        public SnmpEventsCheckStateProvider(ChildrenProvider childrenProvider, List<EventTypeDataObject> deniedEventTypes)
            : base(childrenProvider, deniedEventTypes)
        {
        }

        public CheckState CheckState(object tag)
        {
            List<bool> denied = this.EventTypes(tag).Select(eventType => this.DeniedEventTypes.Contains(eventType)).ToList();
            if (denied.Count == 0 || denied.All(d => d))
            {
                return System.Windows.Forms.CheckState.Unchecked;
            }
            return denied.Any(d => d) ? System.Windows.Forms.CheckState.Indeterminate : System.Windows.Forms.CheckState.Checked;
        }
    }

    /// <summary>
    /// Takes the user's check: a checked node takes the event types under it out of the denied list, an unchecked
    /// one adds them; then tells that the check states changed.
    /// </summary>
    public class SnmpEventsCheckStateConsumer : SnmpEventsCheckState, CheckStateConsumer
    {
        public SnmpEventsCheckStateConsumer(ChildrenProvider childrenProvider, List<EventTypeDataObject> deniedEventTypes)
            : base(childrenProvider, deniedEventTypes)
        {
        }

        public event EventHandler NotifyCheckStateChanged;

        public void CheckState(object tag, CheckState checkState)
        {
            foreach (EventTypeDataObject eventType in this.EventTypes(tag).ToList())
            {
                if (checkState == System.Windows.Forms.CheckState.Checked)
                {
                    this.DeniedEventTypes.Remove(eventType);
                }
                else if (!this.DeniedEventTypes.Contains(eventType))
                {
                    this.DeniedEventTypes.Add(eventType);
                }
            }
            if (this.NotifyCheckStateChanged != null)
            {
                this.NotifyCheckStateChanged(this, EventArgs.Empty);
            }
        }
    }
}
