/*
 * An immutable key that names an event state by state name, state value, state path and device
 * type. Equality compares only device type, state value and state name, so two keys that differ
 * only in path are equal. The hash combines the same three fields, which keeps it consistent with
 * Equals.
 */
using System;

namespace Ixdalin.Vms.Config.CompoundEvents.Model
{
    /// <summary>
    /// Identifies an event by device type, state name and state value
    /// </summary>
    class EventKey : IEquatable<EventKey>
    {
        private readonly string stateName;
        private readonly string stateValue;
        private readonly string statePath;
        private readonly Type deviceType;

        public EventKey(string stateName, string stateValue, string statePath, Type deviceType)
        {
            this.stateName = stateName;
            this.stateValue = stateValue;
            this.statePath = statePath;
            this.deviceType = deviceType;
        }

        public string StateName
        {
            get { return stateName; }
        }

        public string StateValue
        {
            get { return stateValue; }
        }

        public string StatePath
        {
            get { return statePath; }
        }

        public Type DeviceType
        {
            get { return deviceType; }
        }

        public bool Equals(EventKey other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Equals(other.deviceType, deviceType) && Equals(other.stateValue, stateValue) && Equals(other.stateName, stateName);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check means an instance of a derived type never equals an EventKey.
            if (obj.GetType() != typeof(EventKey)) return false;
            return Equals((EventKey)obj);
        }

        public override int GetHashCode()
        {
            // Calls GetHashCode on all three fields, so each must be non-null when the key is
            // hashed; the running value is multiplied by 397 and XORed with the next field's hash.
            int hashKey = deviceType.GetHashCode();
            hashKey = (hashKey * 397) ^ stateValue.GetHashCode();
            hashKey = (hashKey * 397) ^ stateName.GetHashCode();
            return hashKey;
        }

        public static bool operator ==(EventKey left, EventKey right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(EventKey left, EventKey right)
        {
            return !Equals(left, right);
        }
    }
}
