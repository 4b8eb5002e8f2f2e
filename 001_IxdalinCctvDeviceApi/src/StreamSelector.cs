using System;
using System.Globalization;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Represents the selected stream
    /// </summary>
    public class StreamSelector
    {
        /// <summary>
        /// Value of the UseOptimalStream
        /// </summary>
        private const string UseOptimalStreamString = "UseOptimalString";
        /// <summary>
        /// Format string for the streamnumber
        /// </summary>
        private const string StreamNumberFmt = "StreamNr. {0}";

        /// <summary>
        /// Create a stream selector that uses the optimal stream
        /// </summary>
        public StreamSelector()
        {
            // -1 marks that no specific stream is chosen. The numbered constructor rejects zero
            // and below, so -1 can only come from here.
            this.StreamNumber = -1;
            this.UseOptimalStream = true;
        }

        /// <summary>
        /// Create a stream selector with the given streamnumber
        /// </summary>
        /// <param name="streamNumber">Streamnumber</param>
        public StreamSelector(int streamNumber)
        {
            // Stream numbers start at 1.
            if (streamNumber <= 0)
            {
                throw new ArgumentOutOfRangeException("streamNumber");
            }

            this.StreamNumber = streamNumber;
            this.UseOptimalStream = false;
        }

        /// <summary>
        /// StreamNumber
        /// </summary>
        public int StreamNumber { get; private set; }

        /// <summary>
        /// True if the stream should be optimal
        /// </summary>
        public bool UseOptimalStream { get; private set; }

        /// <summary>
        /// Equals implementation, returns true if all values are equal 
        /// </summary>
        /// <param name="other">Object to compare with</param>
        /// <returns>True if both objects are equal</returns>
        protected bool Equals(StreamSelector other)
        {
            // There is no null check; this is reached only from Equals(object), after the null and
            // type checks.
            return this.StreamNumber == other.StreamNumber && UseOptimalStream.Equals(other.UseOptimalStream);
        }

        /// <summary>
        /// Equals implementation, returns true if all values are equal 
        /// </summary>
        /// <param name="obj">object to compare this instance with</param>
        /// <returns>True if both objects are equal</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Exact type match, so an instance of a derived class never equals a base instance.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return this.Equals((StreamSelector)obj);
        }

        /// <summary>
        /// Returns a hash code value
        /// </summary>
        /// <returns>Hashcode value based of the properties</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Example: stream 2 gives 794 XOR 0 = 794, and the default selector gives -397 XOR
                // 1 = -398. unchecked lets large numbers wrap.
                return (this.StreamNumber * 397) ^ this.UseOptimalStream.GetHashCode();
            }
        }

        /// <summary>
        /// String represenation of this instance
        /// </summary>
        /// <returns>string representation of the number or optimal</returns>
        public override string ToString()
        {
            // In optimal mode StreamNumber is ignored.
            if (this.UseOptimalStream)
            {
                return UseOptimalStreamString;
            }

            // Invariant culture keeps the digits culture-independent, e.g. StreamNr. 3.
            return string.Format(CultureInfo.InvariantCulture, StreamNumberFmt, this.StreamNumber);
        }
    }
}
