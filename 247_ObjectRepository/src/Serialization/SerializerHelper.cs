/*
 * Frames serialized values and routes them to the registered serializers. Each non-null value is
 * written as an 18-byte header followed by that serializer's payload; the header holds the header
 * length, the schema version and the serializer's Guid. Serialization picks the serializer from
 * the declared type. Deserialization validates the header first, then picks the serializer either
 * from an expected type or from the Guid in the header. Results are (Success, Error) tuples, where
 * Error is set only when a serializer threw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using log4net;

namespace ObjectRepository.Serialization
{
    internal static class SerializerHelper
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SerializerHelper));

        /// <summary>
        /// Every new value type must be added here; ToDictionary below throws on a duplicate
        /// ValueType or Id, which would make this class's static initialization fail.
        /// </summary>
        private static readonly IValueSerializer[] AllSerializers =
        {
            new ColorSerializer(),
            new PointFSerializer(),
            new BitmapSerializer(),
            new ByteSerializer(),
            new DateTimeSerializer(),
            new TimeSpanSerializer(),
            new ObjectIdSerializer()
        };

        private static readonly IDictionary<Type, IValueSerializer> SerializerBySystemType = AllSerializers
            .ToDictionary(x => x.ValueType(), x => x);

        private static readonly IDictionary<Guid, IValueSerializer> SerializerById = AllSerializers
            .ToDictionary(x => x.Id, x => x);

        private const byte SchemaVersion1 = 1;

        private const byte CurrentSchemaVersion = SchemaVersion1;

        /// <summary>
        /// 18 = 1 length byte + 1 version byte + 16 Guid bytes, the layout WriteHeaderData writes.
        /// </summary>
        private const byte HeaderLength = 18;

        /// <summary>
        /// The lookup matches systemType exactly, so a derived type or a nullable wrapper such as
        /// Color? finds no serializer and returns (false, null).
        /// </summary>
        internal static (bool Success, Exception Error) TrySerialize(Type systemType, object value, out byte[] serialized)
        {
            serialized = null;

            // No Value is a valid value to Serialize
            if (value == null)
            {
                return (Success: true, Error: null);
            }

            if (!SerializerBySystemType.TryGetValue(systemType, out var serializer))
            {
                return (Success: false, Error: null);
            }

            using (var dataStream = new MemoryStream())
            {
                // The header goes first so the payload starts at offset 18, where both readers
                // skip to.
                Header.WriteHeaderData(dataStream, serializer);
                var (success, error) = TrySerializePayload(serializer, value, out var payload);
                if (!success) return (false, error);

                dataStream.Write(payload, 0, payload.Length);
                serialized = dataStream.ToArray();
            }

            return (Success: true, Error: null);
        }

        /// <summary>
        /// The serializer comes from valueType; the header's Guid only has to name some registered
        /// serializer and is not compared with it.
        /// </summary>
        internal static (bool Success, Exception Error) TryDeserialize(Type valueType, byte[] data, out object deserialized)
        {
            deserialized = null;

            if (!SerializerBySystemType.TryGetValue(valueType, out var serializer))
                return (Success: false, Error: null);

            if (!Header.TryReadHeaderData(data, out var headerData))
                return (Success: false, Error: null);

            // Data exactly 18 bytes long leaves an empty payload for the serializer.
            var payload = data.Skip(headerData.HeaderLength).ToArray();
            return TryDeserializePayload(serializer, payload, out deserialized);
        }

        /// <summary>
        /// Self-describing read: the serializer is the one named by the header's Guid, so no
        /// expected type is needed.
        /// </summary>
        internal static (bool Success, Exception Error) TryDeserialize(byte[] data, out object deserialized)
        {
            deserialized = null;

            if (!Header.TryReadHeaderData(data, out var headerData))
                return (Success: false, Error: null);

            var payload = data.Skip(headerData.HeaderLength).ToArray();
            return TryDeserializePayload(headerData.Serializer, payload, out deserialized);
        }

        private static (bool Success, Exception Error) TrySerializePayload(IValueSerializer serializer, object graph, out byte[] payload)
        {
            payload = null;
            try
            {
                payload = serializer.SerializeValue(graph);
            }
            catch (Exception e)
            {
                // The serialize log includes the full exception, while the deserialize log below
                // includes only its message.
                Logger.Error($"Failed to serialize {serializer.ValueType().Name} with error: {e.Message} - Exception: {e}");
                return (Success: false, Error: e);
            }

            return (Success: true, Error: null);
        }

        private static (bool Success, Exception Error) TryDeserializePayload(IValueSerializer serializer, byte[] payload, out object deserialized)
        {
            deserialized = null;
            try
            {
                deserialized = serializer.DeSerializeValue(payload);
            }
            catch (Exception e)
            {
                Logger.Error($"Failed to deserialize {serializer.ValueType().Name} with error: {e.Message}");
                return (Success: false, Error: e);
            }

            return (Success: true, Error: null);
        }

        private static class Header
        {
            /// <summary>
            /// Byte 0 is HeaderLength, byte 1 is the schema version, and bytes 2 to 17 are the Guid
            /// from ToByteArray, which new Guid(byte[]) in TryReadHeaderData turns back into the
            /// same Guid.
            /// </summary>
            internal static void WriteHeaderData(Stream stream, IValueSerializer serializer)
            {
                stream.WriteByte(HeaderLength);
                stream.WriteByte(CurrentSchemaVersion);

                var serializerTypeId = serializer.Id.ToByteArray();
                stream.Write(serializerTypeId, 0, serializerTypeId.Length);
            }

            internal static bool TryReadHeaderData(byte[] data, out (byte HeaderLength, byte Version, IValueSerializer Serializer) headerData)
            {
                headerData = default;
                // For null data the lifted comparison is false, so null and arrays shorter than 18
                // bytes are both rejected.
                if (!(data?.Length >= HeaderLength)) return false;

                var hd = (
                    Length: data[0],
                    Version: data[1],
                    TypeId: new Guid(data.Skip(2).Take(16).ToArray()));

                // A different length byte, another schema version or an unregistered Guid each
                // reject the data.
                if (hd.Length != HeaderLength || hd.Version != CurrentSchemaVersion || !SerializerById.TryGetValue(hd.TypeId, out var serializer))
                    return false;

                headerData = (hd.Length, hd.Version, serializer);
                return true;
            }
        }
    }
}
