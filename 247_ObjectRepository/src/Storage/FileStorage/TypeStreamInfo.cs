using System.IO;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository.Storage.FileStorage
{
    /// <summary>
    /// Entry of the file storage's type stream: at Version, the id stream of TypeCode started at
    /// IdIndex (-1 when the type has no id stream) and its content stream at ContentIndex.
    /// Written as the 8-byte type code, the 4-byte version and the two 8-byte heap indexes.
    /// </summary>
    internal class TypeStreamInfo
    {
        public const int SerializedSize = 28;

        public TypeCode TypeCode { get; }
        public ElementVersion Version { get; }
        public long IdIndex { get; }
        public long ContentIndex { get; }

        public TypeStreamInfo(TypeCode typeCode, ElementVersion version, long idIndex, long contentIndex)
        {
            TypeCode = typeCode;
            Version = version;
            IdIndex = idIndex;
            ContentIndex = contentIndex;
        }

        /// <summary>Reads what GetObjectData wrote.</summary>
        public TypeStreamInfo(BinaryReader reader)
        {
            TypeCode = new TypeCode(reader.ReadUInt64());
            Version = (ElementVersion)reader.ReadInt32();
            IdIndex = reader.ReadInt64();
            ContentIndex = reader.ReadInt64();
        }

        public void GetObjectData(BinaryWriter writer)
        {
            writer.Write((ulong)TypeCode);
            writer.Write((int)Version);
            writer.Write(IdIndex);
            writer.Write(ContentIndex);
        }
    }
}
