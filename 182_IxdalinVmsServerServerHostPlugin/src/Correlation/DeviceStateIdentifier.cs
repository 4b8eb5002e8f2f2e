/*
 * Identifies an alarm by device, event type and optional event-specific identifier, with value
 * equality over all three parts. The hash code uses the same three parts, so equal keys hash alike
 * in hash-based collections.
 */
using System;

namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl.Correlation
{
    /// <summary>
    /// Aggregation key of an alarm: device, event type and the optional event-specific part.
    /// Two keys are equal when all three parts are equal.
    /// </summary>
    internal sealed class DeviceStateIdentifier : IEquatable<DeviceStateIdentifier>
    {
        public DeviceStateIdentifier(Guid deviceId, Guid eventTypeId, IEventTypeSpecificIdentifier optionalIdentifier)
        {
            DeviceId = deviceId;
            EventTypeId = eventTypeId;
            OptionalIdentifier = optionalIdentifier;
        }

        public Guid DeviceId { get; }

        public Guid EventTypeId { get; }

        public IEventTypeSpecificIdentifier OptionalIdentifier { get; }

        public bool Equals(DeviceStateIdentifier other)
        {
            // A null other gives false; the static object.Equals counts two null optional
            // identifiers as equal and otherwise uses the identifier's own Equals.
            return other != null
                && DeviceId == other.DeviceId
                && EventTypeId == other.EventTypeId
                && Equals(OptionalIdentifier, other.OptionalIdentifier);
        }

        public override bool Equals(object obj)
        {
            // An object of another type casts to null and so compares unequal.
            return Equals(obj as DeviceStateIdentifier);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = DeviceId.GetHashCode();
                hash = (hash * 397) ^ EventTypeId.GetHashCode();
                // A null optional identifier hashes as 0, matching Equals treating two nulls as
                // equal.
                return (hash * 397) ^ (OptionalIdentifier == null ? 0 : OptionalIdentifier.GetHashCode());
            }
        }
    }
}
