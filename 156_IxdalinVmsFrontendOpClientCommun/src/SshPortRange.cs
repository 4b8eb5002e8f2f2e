using System;
using System.Text;

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    /// <summary>
    ///     Represents a contiguous set of TCP port numbers. Provides minimum and maximum.
    /// </summary>
    public struct SshPortRange
    {
        /// <summary>
        /// default(SshPortRange) bypasses the constructor and yields Min 0 and Max 0.
        /// </summary>
        private readonly int min;
        private readonly int max;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SshPortRange" /> struct.
        /// </summary>
        /// <param name="min">The minimum TCP port number of the range.</param>
        /// <param name="max">The maximum TCP port number of the range.</param>
        public SshPortRange(int min, int max)
        {
            // Bounds are normalized so Min is never above Max; for example, new SshPortRange(2300,
            // 2200) gives Min 2200 and Max 2300. Equal bounds describe a single port.
            if (min <= max)
            {
                this.min = min;
                this.max = max;
            }
            else
            {
                this.min = max;
                this.max = min;
            }
        }

        /// <summary>
        ///     Gets the inclusive lower bound of this port range.
        /// </summary>
        /// <value>The minimum TCP port number of the range.</value>
        public int Min => this.min;

        /// <summary>
        ///     Gets the inclusive upper bound of this port range.
        /// </summary>
        /// <value>The maximum TCP port number of the range.</value>
        public int Max => this.max;

        /// <summary>Returns a value indicating whether this instance is equal to a specified <see cref="System.Object" /> value.</summary>
        /// <returns>
        ///   <see langword="true" /> if this instance is equal to <paramref name="obj" />; otherwise, <see langword="false" />.
        /// </returns>
        /// <remarks>
        ///   <para>
        ///     The <see cref="SshPortRange" /> value type redefines the <see cref="Equals" />
        ///     method to provide an efficient means of comparing <see cref="SshPortRange" />
        ///     values.
        ///   </para>
        /// </remarks>
        /// <param name="obj">An object to compare to this instance. </param>
        public override bool Equals(object obj)
        {
            // Null, other types and boxed ranges with different bounds are all unequal.
            if (!(obj is SshPortRange f))
            {
                return false;
            }

            return this.min == f.min && this.max == f.max;
        }

        /// <summary>Returns the hash code for this instance.</summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // XOR of the two bounds. Any single-port range hashes to 0, for example (22, 22), and
            // (2200, 2300) hashes to 2200 ^ 2300 = 100.
            return this.min.GetHashCode() ^ this.max.GetHashCode();
        }

        /// <summary>Returns a string that shows the bounds of this <see cref="SshPortRange" />.</summary>
        /// <returns>
        ///   The range in the form <c>SshPortRange(min, max)</c>.
        /// </returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("SshPortRange(");
            sb.Append(this.Min);
            sb.Append(", ");
            sb.Append(this.Max);
            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>Compares two <see cref="SshPortRange" /> objects to determine whether they are identical.</summary>
        /// <returns>
        ///   <see langword="true" /> if the values of <paramref name="left" /> and <paramref name="right" />
        ///   are identical; otherwise, <see langword="false" />.
        /// </returns>
        /// <param name="left">First value to compare.</param>
        /// <param name="right">Second value to compare.</param>
        public static bool operator ==(SshPortRange left, SshPortRange right)
        {
            // Compares the fields without boxing and agrees with Equals.
            return left.min == right.min && left.max == right.max;
        }

        /// <summary>
        ///     Compares two <see cref="SshPortRange" /> objects to determine whether they differ.
        /// </summary>
        /// <returns>
        ///     <see langword="true" /> if the values of <paramref name="left" /> and <paramref name="right" />
        ///     are different; otherwise, <see langword="false" />.
        /// </returns>
        /// <param name="left">First value to compare.</param>
        /// <param name="right">Second value to compare.</param>
        public static bool operator !=(SshPortRange left, SshPortRange right)
        {
            return !(left == right);
        }
    }
}
