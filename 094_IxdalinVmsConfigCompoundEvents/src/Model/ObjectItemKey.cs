/*
 * A key for an item identified by state name, state value, device type and an optional state path,
 * with a flag that marks state-value nodes. Unlike EventKey, the path takes part in equality and
 * hashing, while the flag does not. StatePath can be set after construction, so it can change the
 * key's identity.
 */
using System;

namespace Ixdalin.Vms.Config.CompoundEvents.Model
{
    class ObjectItemKey : IEquatable<ObjectItemKey>
    {
        private readonly string stateName;
        private readonly string stateValue;
        private readonly Type deviceType;
        private string statePath;
        private bool isStateValueNode;

        public ObjectItemKey(string stateName, string stateValue, Type deviceType)
        {
            this.stateName = stateName;
            this.stateValue = stateValue;
            this.deviceType = deviceType;
        }

        /// <summary>
        /// The three-argument constructor leaves StatePath null, and this constructor fills it in.
        /// </summary>
        public ObjectItemKey(string stateName, string stateValue, Type deviceType, string statePath):this(stateName, stateValue, deviceType)
        {
            this.statePath = statePath;
        }

        public string StateName
        {
            get { return stateName; }
        }

        public string StateValue
        {
            get { return stateValue; }
        }

        public Type DeviceType
        {
            get { return deviceType; }
        }

        /// <summary>
        /// Changing StatePath while the key sits in a hash set or dictionary changes its hash and
        /// its equality, so the entry can no longer be found; set the path before the key is
        /// stored.
        /// </summary>
        public string StatePath
        {
            get { return statePath; }
            set { statePath = value; }
        }

        public bool IsStateValueNode
        {
            get { return isStateValueNode; }
            set { isStateValueNode = value; }
        }

        public bool Equals(ObjectItemKey other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Equals(other.stateName, stateName) && Equals(other.stateValue, stateValue) && Equals(other.deviceType, deviceType) && Equals(other.statePath, statePath);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != typeof(ObjectItemKey)) return false;
            return Equals((ObjectItemKey)obj);
        }

        public override int GetHashCode()
        {
            // Null fields contribute 0, so a key with all four fields null hashes to 0; each step
            // multiplies the running value by 397 and XORs in the next field's hash.
            int hkey = stateName != null ? stateName.GetHashCode() : 0;
            hkey = (hkey * 397) ^ (stateValue != null ? stateValue.GetHashCode() : 0);
            hkey = (hkey * 397) ^ (deviceType != null ? deviceType.GetHashCode() : 0);
            hkey = (hkey * 397) ^ (statePath != null ? statePath.GetHashCode() : 0);
            return hkey;
        }

        public static bool operator ==(ObjectItemKey left, ObjectItemKey right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(ObjectItemKey left, ObjectItemKey right)
        {
            return !Equals(left, right);
        }
    }
}
