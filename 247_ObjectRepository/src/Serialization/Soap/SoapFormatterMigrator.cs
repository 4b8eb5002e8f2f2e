namespace ObjectRepository.Serialization.Soap
{
    /// <summary>
    /// Helps with migration of Soap data format
    /// </summary>
    /// <remarks>
    /// The general idea is that SoapFormatter serialized data can be loaded,
    /// but only Binary serializer will be used, which guarantees that the object will be serialized with the new serializer and migrated completely.
    /// </remarks>
    public class SoapFormatterMigrator
    {
        /// <summary>
        /// True only when the SOAP hashtable parses, the key maps to a byte array, and that array
        /// is NRBF data of a supported type. String values and missing keys give false.
        /// </summary>
        public static bool TryDeserialize(byte[] soapFormattedHashtableAsByteArray, string key, out object value)
        {
            value = null;

            if (SoapFormatterDeserializer.TryDeserializeSoapFormattedHashtable(soapFormattedHashtableAsByteArray, out var hashtable))
            {
                // A null key makes Hashtable.ContainsKey throw ArgumentNullException.
                if (hashtable.ContainsKey(key) && hashtable[key] is byte[] binFormatBlob)
                {
                    if (BinaryFormatterDeserializer.IsBinaryFormatterFormat(binFormatBlob))
                    {
                        return BinaryFormatterDeserializer.TryDeserializeBinaryFormatted(binFormatBlob, out value);
                    }
                }
            }

            return false;
        }
    }
}
