using System;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Shared.Events.EventInterfaces
{
    /// <summary>
    /// An event raised on the central server by a device.
    /// </summary>
    public interface IEvent
    {
        Guid Id { get; }

        /// <summary>
        /// Id of the event type data object in the configuration.
        /// </summary>
        Guid EventTypeId { get; }

        /// <summary>
        /// The event type's string id, e.g. "FaceRecognitionEventId".
        /// </summary>
        string EventTypeIdString { get; }

        /// <summary>
        /// Name of the device member the event is about, e.g. "RecordingMode".
        /// </summary>
        string ObjectRepositoryMemberName { get; }

        string Name { get; }

        DateTime TimeUtc { get; }

        IDevice Device { get; }
    }
}
