using System;
using System.IO;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Types
{
    /// <summary>
    /// Identity of a stored object: a 16-byte guid plus the class code of the object. Equality,
    /// hashing and ordering use the guid only, so an id read without its type (TypeCode.Null)
    /// still finds the object. Written as 16 guid bytes followed by the 8-byte code.
    /// </summary>
    [Serializable]
    public struct ObjectId : IComparable
    {
        public static readonly ObjectId Null = new ObjectId(System.Guid.Empty, TypeCode.Null);
        public static readonly ObjectId Empty = Null;
        /// <summary>Lowest id, used as the lower tie-break bound of value ranges.</summary>
        public static readonly ObjectId MinValue = Null;
        /// <summary>Highest id; also marks removed dependency entries in a class header.</summary>
        public static readonly ObjectId MaxValue = new ObjectId(new System.Guid("ffffffff-ffff-ffff-ffff-ffffffffffff"), TypeCode.Null);
        /// <summary>Owner of elements that belong to no object, such as the lookup entries of bit members.</summary>
        public static readonly ObjectId Stub = new ObjectId(new System.Guid("00000000-0000-0000-0000-000000000001"), TypeCode.Null);
        /// <summary>Put in place of a reference the reader may not see; such an element can never be written back.</summary>
        public static readonly ObjectId MissingAuthorization = new ObjectId(new System.Guid("00000000-0000-0000-0000-000000000002"), TypeCode.Null);

        private readonly System.Guid guid;
        private readonly TypeCode typeCode;

        public ObjectId(System.Guid guid, TypeCode typeCode)
        {
            this.guid = guid;
            this.typeCode = typeCode;
        }

        public ObjectId(byte[] guid, TypeCode typeCode) : this(guid, 0, typeCode) { }

        public ObjectId(byte[] buffer, int offset, TypeCode typeCode)
        {
            byte[] g = new byte[16];
            Array.Copy(buffer, offset, g, 0, 16);
            guid = new System.Guid(g);
            this.typeCode = typeCode;
        }

        /// <summary>Reads what GetObjectData wrote.</summary>
        public ObjectId(BinaryReader reader)
        {
            guid = new System.Guid(reader.ReadBytes(16));
            typeCode = (TypeCode)reader.ReadUInt64();
        }

        public static ObjectId NewId(TypeCode typeCode)
        {
            return new ObjectId(System.Guid.NewGuid(), typeCode);
        }

        /// <summary>The 16 guid bytes (a copy).</summary>
        public byte[] Guid
        {
            get { return guid.ToByteArray(); }
        }

        public TypeCode TypeCode
        {
            get { return typeCode; }
        }

        public string DebugInfo
        {
            get
            {
                Type classType = TypeManager.GetClassType(typeCode);
                return string.Format("{0} ({1})", guid, classType != null ? classType.Name : typeCode.ToString());
            }
        }

        public void GetObjectData(BinaryWriter writer)
        {
            writer.Write(guid.ToByteArray());
            writer.Write((ulong)typeCode);
        }

        public static implicit operator System.Guid(ObjectId id)
        {
            return id.guid;
        }

        public static bool operator ==(ObjectId a, ObjectId b) { return a.guid == b.guid; }
        public static bool operator !=(ObjectId a, ObjectId b) { return a.guid != b.guid; }

        public int CompareTo(ObjectId other)
        {
            return CompareGuids(guid.ToByteArray(), other.guid.ToByteArray());
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo((ObjectId)obj);
        }

        internal static int CompareGuids(byte[] a, byte[] b)
        {
            for (int i = 0; i < 16; i++)
                if (a[i] != b[i])
                    return a[i] > b[i] ? 1 : -1;
            return 0;
        }

        public override bool Equals(object obj)
        {
            if (obj is ObjectId)
                return ((ObjectId)obj).guid == guid;
            if (obj is ElementId)
                return ((ElementId)obj).Equals(this);
            return false;
        }

        public override int GetHashCode()
        {
            return guid.GetHashCode();
        }

        public override string ToString()
        {
            return guid.ToString();
        }
    }
}
