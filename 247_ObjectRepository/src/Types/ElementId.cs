using System;
using System.IO;

namespace ObjectRepository.Types
{
    /// <summary>
    /// Identity of one element: a 16-byte guid. The owner element of an object carries the object's
    /// guid, so an ObjectId converts to the ElementId of its owner element. Lookup entries use small
    /// integer ids (FromInt / ToInt) held in the first four bytes.
    /// </summary>
    [Serializable]
    public struct ElementId : IComparable
    {
        public static readonly ElementId Null = new ElementId(System.Guid.Empty);

        [ThreadStatic]
        private static byte[] nextGuid;

        private readonly System.Guid guid;

        public ElementId(System.Guid guid)
        {
            this.guid = guid;
        }

        public ElementId(byte[] guid) : this(guid, 0) { }

        public ElementId(byte[] buffer, int offset)
        {
            byte[] g = new byte[16];
            Array.Copy(buffer, offset, g, 0, 16);
            guid = new System.Guid(g);
        }

        /// <summary>Reads what GetObjectData wrote.</summary>
        public ElementId(BinaryReader reader)
        {
            guid = new System.Guid(reader.ReadBytes(16));
        }

        /// <summary>
        /// A new id; if SetNextGuid gave one, that guid is used once (the merge tool keeps element
        /// ids the same across providers this way).
        /// </summary>
        public static ElementId NewId()
        {
            byte[] given = nextGuid;
            if (given != null)
            {
                nextGuid = null;
                return new ElementId(given);
            }
            return new ElementId(System.Guid.NewGuid());
        }

        public static void SetNextGuid(byte[] guid)
        {
            nextGuid = guid;
        }

        public static ElementId FromInt(int index)
        {
            byte[] g = new byte[16];
            Array.Copy(BitConverter.GetBytes(index), g, 4);
            return new ElementId(g);
        }

        public static int ToInt(ElementId id)
        {
            return BitConverter.ToInt32(id.guid.ToByteArray(), 0);
        }

        /// <summary>The 16 guid bytes (a copy).</summary>
        public byte[] Guid
        {
            get { return guid.ToByteArray(); }
        }

        public void GetObjectData(BinaryWriter writer)
        {
            writer.Write(guid.ToByteArray());
        }

        public static implicit operator ElementId(ObjectId id)
        {
            return new ElementId((System.Guid)id);
        }

        public static implicit operator System.Guid(ElementId id)
        {
            return id.guid;
        }

        public static bool operator ==(ElementId a, ElementId b) { return a.guid == b.guid; }
        public static bool operator !=(ElementId a, ElementId b) { return a.guid != b.guid; }

        public int CompareTo(ElementId other)
        {
            return ObjectId.CompareGuids(guid.ToByteArray(), other.guid.ToByteArray());
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo((ElementId)obj);
        }

        public override bool Equals(object obj)
        {
            if (obj is ElementId)
                return ((ElementId)obj).guid == guid;
            if (obj is ObjectId)
                return (System.Guid)(ObjectId)obj == guid;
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
