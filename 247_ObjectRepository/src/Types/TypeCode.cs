/*
 * Wraps one ulong, and all its behaviour follows from that value. The byte constructor and Bytes
 * both go through BitConverter, so Bytes can be read back by the byte constructor. Equality,
 * hashing and ordering use the raw value. DebugInfo is the only member that consults TypeManager,
 * to add a registered name to the hex form.
 */
using System;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Types
{
    /// <summary>
    /// 64-bit code of a package, class or member (see TypeManager.CreateClassCode and
    /// CreateMemberCode). Stored as 8 little-endian bytes; 0 is the null code.
    /// </summary>
    [Serializable]
    public struct TypeCode : IComparable
    {
        public static readonly TypeCode Null = new TypeCode(0UL);

        private readonly ulong code;

        public TypeCode(ulong code)
        {
            this.code = code;
        }

        public TypeCode(byte[] data) : this(data, 0) { }

        public TypeCode(byte[] data, int offset)
        {
            // Reads the 8 bytes starting at offset; BitConverter throws if data holds fewer than
            // offset + 8 bytes.
            code = BitConverter.ToUInt64(data, offset);
        }

        /// <summary>The code as the 8 bytes written to storage.</summary>
        public byte[] Bytes
        {
            get { return BitConverter.GetBytes(code); }
        }

        /// <summary>The code in hex with the registered member or class name, for logs.</summary>
        public string DebugInfo
        {
            get
            {
                DataMemberAttribute attr = TypeManager.GetMemberAttribute(this);
                // Uses the member name if there is one, otherwise the name of the member's value
                // type; with neither, or no registered attribute, only the hex form is returned.
                string name = attr == null ? null : (attr.MemberName ?? (attr.ValueType != null ? attr.ValueType.Name : null));
                return name == null ? ToString() : string.Format("{0} ({1})", ToString(), name);
            }
        }

        public static explicit operator ulong(TypeCode typeCode) { return typeCode.code; }
        public static explicit operator TypeCode(ulong code) { return new TypeCode(code); }
        /// <summary>
        /// Unchecked casts keep the bit pattern both ways: code 0xFFFFFFFFFFFFFFFF becomes -1 and
        /// -1 converts back to the same code.
        /// </summary>
        public static explicit operator long(TypeCode typeCode) { return unchecked((long)typeCode.code); }
        public static explicit operator TypeCode(long code) { return new TypeCode(unchecked((ulong)code)); }

        public static bool operator ==(TypeCode a, TypeCode b) { return a.code == b.code; }
        public static bool operator !=(TypeCode a, TypeCode b) { return a.code != b.code; }

        /// <summary>
        /// Orders by the unsigned value, so codes with the top bit set sort after all others,
        /// unlike their long form; obj must be a boxed TypeCode or the cast throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            return code.CompareTo(((TypeCode)obj).code);
        }

        public override bool Equals(object obj)
        {
            return obj is TypeCode && ((TypeCode)obj).code == code;
        }

        public override int GetHashCode()
        {
            return code.GetHashCode();
        }

        public override string ToString()
        {
            // X16 pads to 16 hex digits: code 255 prints as 0x00000000000000FF.
            return "0x" + code.ToString("X16");
        }
    }
}
