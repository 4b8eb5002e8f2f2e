using System.Runtime.Serialization.Formatters.Binary;

namespace ObjectRepository.Serialization
{
    /// <summary>
    /// Helps with migration of old data format
    /// </summary>
    /// <remarks>
    /// The general idea is that once previously <see cref="BinaryFormatter">.NET</see> serialized data can be loaded,
    /// but only GUID serializer will be used, which guarantees that the object will be serialized with the new serializer and migrated completely.
    /// </remarks>
    public class BinaryFormatMigrator
    {
        /// <summary>
        /// Returns false, with deserialized null, for null input, non-NRBF data, unsupported record
        /// types or any decoding failure.
        /// </summary>
        public static bool TryDeserializeBinaryFormatted(byte[] data, out object deserialized)
            => BinaryFormatterDeserializer.TryDeserializeBinaryFormatted(data, out deserialized);
    }
}
