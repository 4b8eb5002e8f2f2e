/*
 * Wraps one subscriber's EventReceiver with an optional filter and forwards only matching events
 * to it. Only one filter ever applies: a non-empty device-id list takes precedence over an
 * event-type string, and with neither set every event passes through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.SDK;

namespace Ixdalin.Vms.ServerSdkEventBroker.TestApplication
{
    internal class ClientConnection
    {
        private readonly EventReceiver eventReceiver;
        /// <summary>
        /// Null unless the event-type constructor was used, and compared to the event's type by
        /// exact string equality in OnEvent.
        /// </summary>
        private readonly string eventTypeFilter;

        public ClientConnection(EventReceiver eventReceiver, string eventTypeFilter)
            : this(eventReceiver)
        {
            this.eventTypeFilter = eventTypeFilter;
        }

        public ClientConnection(EventReceiver eventReceiver, Device device)
            : this(eventReceiver)
        {
            deviceIdsFilter.Add(device.Id);
        }

        public ClientConnection(EventReceiver eventReceiver, IEnumerable<Device> devices)
            : this(eventReceiver)
        { 
            // An empty sequence leaves the list empty, so this connection then receives every
            // event, the same as the unfiltered constructor.
            deviceIdsFilter.AddRange(devices.Select(d => d.Id));
        }

        /// <summary>
        /// The field initializer runs before any constructor body, so the chained constructors
        /// above can add to it even though it is declared after them.
        /// </summary>
        private readonly List<Guid> deviceIdsFilter = new List<Guid>();

        public ClientConnection(EventReceiver eventReceiver)
        {
            this.eventReceiver = eventReceiver;
        }

        public EventReceiver EventReceiver { get { return eventReceiver; } }

        public void OnEvent(EventData eventData)
        {
            if ( deviceIdsFilter.Any() )
            {
                // Example: with devices A and B in the filter, an event from A is forwarded and
                // one from C is dropped, whatever the type filter says.
                if ( deviceIdsFilter.Contains(eventData.Device.Id))
                {
                    eventReceiver.OnEvent(eventData);
                }
            }
            else if ( eventTypeFilter != null )
            {
                if ( eventTypeFilter == eventData.Type )
                {
                    eventReceiver.OnEvent(eventData);
                }
            }
            else
            {
                eventReceiver.OnEvent(eventData);
            }
        }
    }
}
