namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Describes the device state for which a display effect applies.
    /// </summary>
    public class EffectCondition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EffectCondition"/> class.
        /// </summary>
        /// <param name="state">The state</param>
        /// <param name="stateValue">The value of the state</param>
        /// <param name="deviceTypeId">The device type identifier</param>
        public EffectCondition(string state, string stateValue, string deviceTypeId)
        {
            State = state;
            StateValue = stateValue;
            DeviceTypeId = deviceTypeId;
        }

        /// <summary>
        /// Gets the state.
        /// </summary>
        public string State { get; private set; }

        /// <summary>
        /// Gets the value of the state.
        /// </summary>
        public string StateValue { get; private set; }

        /// <summary>
        /// Gets the device type identifier.
        /// </summary>
        public string DeviceTypeId { get; private set; }

        /// <summary>
        /// Compares state, state value and device type identifier.
        /// </summary>
        /// <param name="obj">Object to compare with</param>
        /// <returns>True if both objects are equal</returns>
        public override bool Equals(object obj)
        {
            // The as cast also accepts subclasses of EffectCondition.
            var other = obj as EffectCondition;
            if (other == null)
            {
                return false;
            }

            // String == compares ordinally and case-sensitively; two null values count as equal.
            return other.State == State && other.StateValue == StateValue && other.DeviceTypeId == DeviceTypeId;
        }

        /// <summary>
        /// Returns a hash code value
        /// </summary>
        /// <returns>Hashcode value based of the properties</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // A plain sum, so swapping values between fields gives the same hash; unchecked
                // lets the sum wrap instead of throwing.
                return State.GetHashCode() + StateValue.GetHashCode() + DeviceTypeId.GetHashCode();
            }
        }

        /// <summary>
        /// String representation of this instance
        /// </summary>
        /// <returns>State, state value and device type identifier</returns>
        public override string ToString()
        {
            // Each of the three values is followed by a comma and a space, including the last one.
            return string.Format("{0}, {1}, {2}, ", State, StateValue, DeviceTypeId);
        }
    }
}
