using System;
using System.IO;
using ObjectRepository.Types;
using ObjectRepository.TypeSystem;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository.Elements
{
    /// <summary>
    /// One stored value: the member (type code) of an owner object, with its element id, version,
    /// content bytes and reference. An element held by an element set reports its changes to that
    /// set (and through it to the set's transaction); the Set... members change an element without
    /// any notification, as storages and simulations do.
    /// </summary>
    [Serializable]
    public class Element : IElement, ICloneable
    {
        /// <summary>
        /// Size of the fixed part GetHeaderData writes: id 16, owner 24, type code 8, version 4,
        /// reference 24, deleted 1, state 1, content length 4. The content follows it.
        /// </summary>
        internal const int HeaderSize = 82;

        private ElementData elementData;
        private ElementId id;
        private ObjectId ownerId;
        private TypeCode typeCode;
        private ElementVersion version;
        private byte[] content;
        private ObjectId refId;
        private bool isDeleted;
        private ElementState state;

        /// <summary>Slot in the owning set's item array, -1 while the element is in no set.</summary>
        [NonSerialized]
        internal int slot = -1;

        public Element(ElementSet elementSet, ElementId id, ObjectId ownerId, TypeCode typeCode, ElementVersion version, byte[] content, ObjectId refId, bool isDeleted, ElementState state)
        {
            this.elementData = elementSet;
            this.id = id;
            this.ownerId = ownerId;
            this.typeCode = typeCode;
            this.version = version;
            this.content = content;
            this.refId = refId;
            this.isDeleted = isDeleted;
            this.state = state;
        }

        /// <summary>Reads the fixed part GetHeaderData wrote; the content is read by the caller.</summary>
        internal static Element ReadHeader(BinaryReader reader, out int contentLength)
        {
            ElementId id = new ElementId(reader);
            ObjectId ownerId = new ObjectId(reader);
            TypeCode typeCode = new TypeCode(reader.ReadUInt64());
            ElementVersion version = (ElementVersion)reader.ReadInt32();
            ObjectId refId = new ObjectId(reader);
            bool isDeleted = reader.ReadBoolean();
            ElementState state = (ElementState)reader.ReadByte();
            contentLength = reader.ReadInt32();
            return new Element(null, id, ownerId, typeCode, version, null, refId, isDeleted, state);
        }

        /// <summary>Reads an element with its content, as GetHeaderData and the content bytes were written.</summary>
        internal static Element Read(BinaryReader reader)
        {
            int length;
            Element element = ReadHeader(reader, out length);
            if (length >= 0)
                element.content = length == 0 ? new byte[0] : reader.ReadBytes(length);
            return element;
        }

        /// <summary>
        /// Writes the fixed part of the element; a content length of -1 stands for null content.
        /// The content itself (when longer than 0) is written after it by the caller.
        /// </summary>
        public void GetHeaderData(BinaryWriter writer)
        {
            id.GetObjectData(writer);
            ownerId.GetObjectData(writer);
            writer.Write((ulong)typeCode);
            writer.Write((int)version);
            refId.GetObjectData(writer);
            writer.Write(isDeleted);
            writer.Write((byte)state);
            writer.Write(content == null ? -1 : content.Length);
        }

        public ElementId Id { get { return id; } }
        public ElementVersion Version { get { return version; } }
        public TypeCode TypeCode { get { return typeCode; } }
        public byte[] Content { get { return content; } }
        public ObjectId RefId { get { return refId; } }
        public ObjectId OwnerId { get { return ownerId; } }
        public bool IsDeleted { get { return isDeleted; } }
        public ElementState State { get { return state; } }

        /// <summary>Every state but Unchanged is written by a storage, ForMigration included.</summary>
        public bool IsModified { get { return state != ElementState.Unchanged; } }

        public IElementData ElementData { get { return elementData; } }

        internal ElementData Owner
        {
            get { return elementData; }
            set { elementData = value; }
        }

        /// <summary>
        /// Marks the element deleted. An element of a set checks that the set may be written and
        /// reports the change first.
        /// </summary>
        public void Delete()
        {
            if (isDeleted)
                return;
            if (elementData != null && slot >= 0)
            {
                elementData.CheckWriteable();
                elementData.NotifyModification(this, null, ObjectId.Null);
            }
            isDeleted = true;
            MarkModified();
        }

        /// <summary>
        /// Assigns new content and reference. The set's transaction validates and records the
        /// change before the values are taken over.
        /// </summary>
        public void AssignValues(byte[] content, ObjectId refId)
        {
            if (elementData != null && slot >= 0)
            {
                elementData.CheckWriteable();
                elementData.NotifyModification(this, content, refId);
            }
            this.content = content;
            this.refId = refId;
            MarkModified();
        }

        private void MarkModified()
        {
            if (state == ElementState.Unchanged)
                state = ElementState.Modified;
        }

        public ValueAccessor GetValue(ValueDataType valueDataType)
        {
            return new ValueAccessor(content, refId, valueDataType);
        }

        /// <summary>Sets content and reference without notification (masking, simulation, merging).</summary>
        public void SetValues(byte[] content, ObjectId refId)
        {
            this.content = content;
            this.refId = refId;
        }

        public void SetDeleted(bool deleted)
        {
            isDeleted = deleted;
        }

        public void SetState(ElementState state)
        {
            this.state = state;
        }

        public void SetVersion(ElementVersion version)
        {
            this.version = version;
        }

        /// <summary>Changes the identity; a set holding the element must not be searched by the old one.</summary>
        public void SetId(ElementId id)
        {
            this.id = id;
        }

        public void SetOwner(ObjectId ownerId)
        {
            this.ownerId = ownerId;
        }

        /// <summary>
        /// Takes content, reference and deleted flag of source into dest and gives dest the
        /// version, as a cache does with a change stored under that version.
        /// </summary>
        public static void CopyValues(Element source, Element dest, ElementVersion version)
        {
            dest.content = source.content;
            dest.refId = source.refId;
            dest.isDeleted = source.isDeleted;
            dest.version = version;
        }

        /// <summary>A copy that belongs to no set; content bytes are shared, as they are replaced, never changed.</summary>
        public object Clone()
        {
            Element clone = (Element)MemberwiseClone();
            clone.elementData = null;
            clone.slot = -1;
            return clone;
        }

        internal string DebugInfo
        {
            get
            {
                return string.Format("[id {0}; owner {1}; type {2}; version {3}; ref {4}; {5}{6}; content {7}]", id,
                    ownerId == ObjectId.Null ? "-" : ownerId.DebugInfo, typeCode.DebugInfo, version,
                    refId == ObjectId.Null ? "-" : refId.DebugInfo, state, isDeleted ? "; deleted" : string.Empty,
                    content == null ? "null" : content.Length + " bytes");
            }
        }

        public override string ToString()
        {
            return DebugInfo;
        }
    }
}
