/*
 * Immutable pair of unsigned codec values that compares by value and orders first by CodecStream1,
 * then by CodecStream2. Equality operators go through the static object.Equals into the
 * type-checked Equals override. The ordering operators call CompareTo.
 */
using System;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities
{
    public class CodecPair : IComparable<CodecPair>
    {
        public CodecPair(uint codecStream1, uint codecStream2)
        {
            CodecStream1 = codecStream1;
            CodecStream2 = codecStream2;
        }

        public uint CodecStream1 { get; }
        public uint CodecStream2 { get; }

        #region Comparable

        /// <summary>
        /// A null argument returns -1, so a non-null pair sorts before null. For example, (1,9)
        /// against (2,0) returns -1 because the first values decide, while (3,2) against (3,7)
        /// reaches the second comparison and also returns -1.
        /// </summary>
        public int CompareTo(CodecPair other)
        {
            if (other is null)
                return -1;

            if (CodecStream1 < other.CodecStream1)
                return -1;

            if (CodecStream1 > other.CodecStream1)
                return 1;

            if (CodecStream2 < other.CodecStream2)
                return -1;

            if (CodecStream2 > other.CodecStream2)
                return 1;

            return 0;
        }

        #endregion

        #region Equables

        protected bool Equals(CodecPair other)
        {
            if (other is null)
                return false;
                
            return CodecStream1 == other.CodecStream1 && CodecStream2 == other.CodecStream2;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so an instance of a derived type never equals a
            // plain CodecPair holding the same values.
            if (obj.GetType() != GetType()) return false;

            return Equals((CodecPair) obj);
        }

        public override int GetHashCode()
        {
            return (int) CodecStream1 * 397 ^ (int) CodecStream2;
        }

        /// <summary>
        /// A pair (3,7) prints as "3,7".
        /// </summary>
        public override string ToString()
        {
            return CodecStream1 + "," + CodecStream2;
        }

        public static bool operator ==(CodecPair left, CodecPair right)
        {
            // Static object.Equals returns true when both sides are null and false when only one
            // is, before reaching the override.
            return Equals(left, right);
        }

        public static bool operator !=(CodecPair left, CodecPair right)
        {
            return !Equals(left, right);
        }

        public static bool operator <(CodecPair left, CodecPair right)
        {
            if (left is null)
                return false;
            return left.CompareTo(right) < 0;
        }

        public static bool operator >(CodecPair left, CodecPair right)
        {
            if (left is null)
                return false;
            return left.CompareTo(right) > 0;
        }

        /// <summary>
        /// A null left always yields false here, so null &lt;= null is false even though null ==
        /// null is true.
        /// </summary>
        public static bool operator <=(CodecPair left, CodecPair right)
        {
            if (left is null)
                return false;
            return left.CompareTo(right) <= 0;
        }

        public static bool operator >=(CodecPair left, CodecPair right)
        {
            if (left is null)
                return false;
            return left.CompareTo(right) >= 0;
        }

        #endregion
    }
}
