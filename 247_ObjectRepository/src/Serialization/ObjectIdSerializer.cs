/*
 * Stores an ObjectId as the bytes its own GetObjectData writes to a BinaryWriter, and reads them
 * back through the ObjectId constructor that takes a BinaryReader, so those two members define the
 * layout and must stay in step.
 */
using ObjectRepository.Types;

using System;
using System.IO;

namespace ObjectRepository.Serialization
{
    internal class ObjectIdSerializer : BaseSerializer<ObjectId>
    {
        protected internal override Guid Id { get; } = new Guid("B7C63C73-F572-4512-A4A4-8EFDFE44331B");

        protected internal override byte[] Serialize(ObjectId graph)
        {
            using (var outputStream = new MemoryStream())
            {
                using (var binaryWriter = new BinaryWriter(outputStream))
                {
                    graph.GetObjectData(binaryWriter);
                    return outputStream.ToArray();
                }
            }
        }

        protected internal override ObjectId DeSerialize(byte[] data)
        {
            // Null data makes the MemoryStream constructor throw; TryDeserializePayload catches
            // that as a failure.
            using (var inputStream = new MemoryStream(data))
            {
                using (var binaryReader = new BinaryReader(inputStream))
                {
                    return new ObjectId(binaryReader);
                }
            }
        }

        protected internal override Type ValueType()
        {
            return typeof(ObjectId);
        }
    }
}
