using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Client.ConfigClient.Application
{
    /// <summary>
    /// The event manager as the configuration client knows it: the device types the event pages (090, 094) and the
    /// SNMP settings (126) group the configuration's event types by, read from the logged-on configuration's event
    /// types (their device type id and the data object type their devices are made from). An event type whose device
    /// data object type is not loaded here gives no device type, so the event tree reports it missing. The client holds
    /// no running devices and raises no system events.
    /// </summary>
    public class ConfigClientEventManager : IEventManager
    {
        private readonly ObjectBroker broker;

        public ConfigClientEventManager(ObjectBroker broker)
        {
            this.broker = broker;
        }

        public IDictionary<string, DeviceTypeRecord> DeviceTypes
        {
            get
            {
                var deviceTypes = new Dictionary<string, DeviceTypeRecord>();
                foreach (EventTypeDataObject eventType in broker[typeof(EventTypeDataObject)].Cast<EventTypeDataObject>().Where(e => !string.IsNullOrEmpty(e.DeviceType)))
                {
                    Type dataObjectType = Type.GetType(eventType.DeviceDataObject ?? string.Empty);
                    if (dataObjectType != null && !deviceTypes.ContainsKey(eventType.DeviceType))
                    {
                        deviceTypes.Add(eventType.DeviceType, new DeviceTypeRecord(dataObjectType, "IdSystemCategory", eventType.DeviceType));
                    }
                }

                return deviceTypes;
            }
        }

        public IDevice GetDevice(Guid deviceId)
        {
            return null;
        }

        public IEnumerable<IDevice> GetAllDevices()
        {
            return new IDevice[0];
        }

        public void SendSystemError(string text)
        {
            throw new NotSupportedException("The configuration client raises no system events.");
        }

        public void SendSystemWarning(string text)
        {
            throw new NotSupportedException("The configuration client raises no system events.");
        }
    }
}
