using System;
using System.Collections.Generic;
using System.Globalization;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces
{
    public static class EventSinkExtender
    {
        /// <summary>
        /// Fires a peak event of the device; without event data the event gets the current time
        /// and no data.
        /// </summary>
        public static void FireEvent(this IPeakEventSink sink, IDeviceLocal device, LogContainer eventData)
        {
            sink.Fire(device, eventData ?? new LogContainer(DateTime.UtcNow));
        }

        /// <summary>
        /// Fires a peak event with the given values added to the event's additional data.
        /// </summary>
        public static void FireEvent(this IPeakEventSink sink, IDeviceLocal device, LogContainer eventData, IDictionary<string, object> additionalData)
        {
            eventData = eventData ?? new LogContainer(DateTime.UtcNow);
            foreach (var pair in additionalData)
            {
                eventData.AddAdditionalData(pair.Key, Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            }

            sink.Fire(device, eventData);
        }
    }
}
