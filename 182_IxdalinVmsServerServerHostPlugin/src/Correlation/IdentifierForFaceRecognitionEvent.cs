namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl.Correlation
{
    using System;

    /// <summary>
    /// Type specific identifier for FaceRecognition MatchFound events
    /// </summary>
    internal class IdentifierForFaceRecognitionEvent : IEventTypeSpecificIdentifier
    {
        /// <summary>
        /// Only the subject decides identity, so two MatchFound events for the same subject
        /// correlate. Guid is a value type, so this key is never null.
        /// </summary>
        private readonly Guid subjectId;

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentifierForFaceRecognitionEvent" /> class.
        /// </summary>
        /// <param name="subjectId">The subject identifier of the subject associated with the MatchFound event</param>
        public IdentifierForFaceRecognitionEvent(Guid subjectId)
        {
            this.subjectId = subjectId;
        }

        /// <inheritdoc />
        public bool Equals(IdentifierForFaceRecognitionEvent other)
        {
            // A null argument, or any other type passed in through the object overload, yields
            // false rather than throwing.
            if (other == null)
            {
                return false;
            }

            return this.subjectId == other.subjectId;
        }

        /// <summary>Determines whether the specified <see cref="object" />, is equal to this instance.</summary>
        /// <param name="other">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object other)
        {
            // The "as" cast gives null for other identifier types, so a face identifier never
            // equals a state-change identifier.
            return this.Equals(other as IdentifierForFaceRecognitionEvent);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="T:System.Object" />.</returns>
        public override int GetHashCode()
        {
            // Hashes the same field that equality compares, so equal identifiers land in the same
            // bucket.
            return this.subjectId.GetHashCode();
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents the current <see cref="object" />.
        /// </summary>
        /// <returns>A <see cref="string" /> that represents the current <see cref="object" />.</returns>
        public override string ToString()
        {
            return this.subjectId.ToString();
        }
    }
}
