namespace Ixdalin.Vms.SDK
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A device of the system, known to SDK clients by its id.
    /// </summary>
    [Serializable]
    public class Device
    {
        public Device(Guid id)
        {
            this.Id = id;
        }

        public Guid Id { get; private set; }

        /// <summary>
        /// True for the empty object a manager hands out when it knows no device of that number.
        /// </summary>
        public bool IsNull
        {
            get { return this.Id == Guid.Empty; }
        }
    }

    /// <summary>
    /// One event as the server hands it to SDK clients: its type name and the device it came from.
    /// </summary>
    [Serializable]
    public class EventData
    {
        public EventData(string type, Device device)
        {
            this.Type = type;
            this.Device = device;
        }

        /// <summary>
        /// An event the central server hands to its event scripts: also the device's name, the time and the event's data.
        /// </summary>
        public EventData(string type, Device device, string deviceName, DateTime timeUtc, IDictionary<string, string> data)
            : this(type, device)
        {
            this.DeviceName = deviceName;
            this.TimeUtc = timeUtc;
            this.Data = data;
        }

        public string Type { get; private set; }

        public Device Device { get; private set; }

        public string DeviceName { get; private set; }

        public DateTime TimeUtc { get; private set; }

        public IDictionary<string, string> Data { get; private set; }

        public override string ToString()
        {
            return this.Device == null ? this.Type : this.Type + " (" + this.Device.Id + ")";
        }
    }

    public interface IEventReceiver
    {
        void OnEvent(EventData eventData);
    }

    /// <summary>
    /// Receives events from the server; passed by reference, so the server calls back into the client.
    /// </summary>
    public abstract class EventReceiver : MarshalByRefObject, IEventReceiver
    {
        public abstract void OnEvent(EventData eventData);

        /// <summary>
        /// Lives as long as the client holds it, so the server can call it back at any time.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>
    /// Registers event receivers for all events, the events of one type or of one device.
    /// </summary>
    public interface IEventManager
    {
        bool Register(EventReceiver eventReceiver, string eventType);

        bool Register(EventReceiver eventReceiver, Device device);

        bool Register(EventReceiver eventReceiver);

        bool Unregister(EventReceiver eventReceiver);

        IEnumerable<string> GetAllEventTypes();

        IEnumerable<string> GetEventTypes(Device device);

        IEnumerable<EventData> GetInitialEvents();
    }
}
