/*
 * Stores a byte as a one-element array; null data reads back as 0, while an empty array throws
 * when indexed, which TryDeserializePayload turns into a failure.
 */
using System;

namespace ObjectRepository.Serialization
{
    internal class ByteSerializer : BaseSerializer<byte>
    {
        protected internal override Guid Id { get; } = new Guid("638FF8CE-F35F-4D07-B943-402A6A87C2D5");

        protected internal override byte[] Serialize(byte graph)
        {
            return new byte[] { graph };
        }

        protected internal override byte DeSerialize(byte[] data)
        {
            return data != null ? data[0] : (byte)0;
        }

        protected internal override Type ValueType()
        {
            return typeof(byte);
        }
    }
}
