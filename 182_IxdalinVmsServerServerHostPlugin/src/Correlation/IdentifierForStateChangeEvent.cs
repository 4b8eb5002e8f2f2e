namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl.Correlation
{
    using System;

    /// <summary>
    /// Type specific identifier for state change events
    /// </summary>
    internal class IdentifierForStateChangeEvent : IEventTypeSpecificIdentifier
    {
        private readonly object state;

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentifierForStateChangeEvent" /> class.
        /// </summary>
        /// <param name="newState">The new state of the event</param>
        public IdentifierForStateChangeEvent(object newState)
        {
            // Rejecting null here lets GetHashCode and ToString call into the state without null
            // checks.
            this.state = newState ?? throw new ArgumentNullException("newState");
        }

        /// <inheritdoc />
        public bool Equals(IdentifierForStateChangeEvent other)
        {
            if (other == null)
            {
                return false;
            }

            // object.Equals defers to the state's own Equals. Two boxed values of the same type
            // and value match. A type without an override matches only the same instance.
            return object.Equals(this.state, other.state);
        }

        /// <summary>Determines whether the specified <see cref="object" />, is equal to this instance.</summary>
        /// <param name="other">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object other)
        {
            return this.Equals(other as IdentifierForStateChangeEvent);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="T:System.Object" />.</returns>
        public override int GetHashCode()
        {
            // The state's hash must agree with its Equals and stay fixed while the identifier is
            // used as a key.
            return this.state.GetHashCode();
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents the current <see cref="object" />.
        /// </summary>
        /// <returns>A <see cref="string" /> that represents the current <see cref="object" />.</returns>
        public override string ToString()
        {
            return this.state.ToString();
        }
    }
}
