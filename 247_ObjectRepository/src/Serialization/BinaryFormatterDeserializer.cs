/*
 * Rebuilds values from legacy BinaryFormatter payloads by reading the NRBF record structure with
 * NrbfDecoder, without running BinaryFormatter itself. The byte-array entry wraps the data in a
 * MemoryStream and hands it to the stream overload. That overload checks the payload header and
 * decodes the root record. It converts the record only when it is a primitive or a class record
 * for Bitmap, Color, PointF or ObjectId. Any other root record, a member mismatch or a thrown
 * exception gives false with a null result.
 */
using System;
using System.Drawing;
using System.Formats.Nrbf;
using System.IO;

using log4net;

using ObjectRepository.Types;

using PointCore = System.Drawing.Point;
using SizeCore = System.Drawing.Size;
using SizeFCore = System.Drawing.SizeF;
using RectangleCore = System.Drawing.Rectangle;
using RectangleFCore = System.Drawing.RectangleF;

using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository.Serialization
{
    internal class BinaryFormatterDeserializer
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(BinaryFormatterDeserializer));

        /// <returns>true if format matches, otherwise false</returns>
        internal static bool IsBinaryFormatterFormat(byte[] data)
        {
            // Only inspects the leading header bytes; a true result does not mean the full payload
            // decodes.
            return data != null && NrbfDecoder.StartsWithPayloadHeader(data);
        }

        internal static bool TryDeserializeBinaryFormatted(byte[] data, out object deserialized)
        {
            if (data == null)
            {
                deserialized = null;
                return false;
            }

            using (var stream = new MemoryStream(data))
            {
                return TryDeserializeBinaryFormatted(stream, out deserialized);
            }
        }

        /// <summary>
        /// Exceptions from decoding, or from reading missing or mistyped members, are all caught
        /// below, logged as warnings and reported as false.
        /// </summary>
        private static bool TryDeserializeBinaryFormatted(Stream stream, out object deserialized)
        {
            deserialized = null;

            try
            {
                if (!NrbfDecoder.StartsWithPayloadHeader(stream))
                {
                    Logger.Warn("Data is not serialized in BinaryFormatter format");
                    return false;
                }

                SerializationRecord result = NrbfDecoder.Decode(stream);

                // for value types simply extract the value
                if (result is PrimitiveTypeRecord primitiveTypeRecord)
                {
                    deserialized = primitiveTypeRecord.Value;
                    return true;
                }

                // this is complicated, we need to create types from scratch
                if (result is ClassRecord classRecord)
                {
                    // Bitmap records are expected to carry the encoded image in a byte array
                    // member named Data; if that member is not a byte array, the checks continue
                    // and the method ends with false.
                    if (classRecord.TypeNameMatches(typeof(Bitmap)))
                    {
                        if (classRecord.GetArrayRecord("Data") is SZArrayRecord<byte> dataArray)
                        {
                            deserialized = new Bitmap(new MemoryStream(dataArray.GetArray()));
                            return true;
                        }
                    }

                    if (classRecord.TypeNameMatches(typeof(Color)))
                    {
                        var red_green_blue = classRecord.GetInt64("value");
                        var name = classRecord.GetString("name");
                        var knownColor = classRecord.GetInt16("knownColor");
                        var state = classRecord.GetInt16("state");

                        // Flags are tested in the order name, known color, ARGB value, so a state
                        // of 0x0009 restores by name even though the known flag is also set; a
                        // state with none of these bits, such as 0, gives false.
                        if ((state & ColorConstants.StateNameValid) != 0)
                        {
                            deserialized = Color.FromName(name);
                            return true;
                        }

                        if ((state & ColorConstants.StateKnownValid) != 0)
                        {
                            deserialized = Color.FromKnownColor((KnownColor)knownColor);
                            return true;
                        }

                        if ((state & ColorConstants.StateValueMask) != 0)
                        {
                            // The cast keeps the low 32 bits of the stored long, which FromArgb
                            // reads as alpha, red, green and blue.
                            deserialized = Color.FromArgb((int)red_green_blue);
                            return true;
                        }

                        return false;
                    }

                    if (classRecord.TypeNameMatches(typeof(PointF)))
                    {
                        deserialized = new PointF(classRecord.GetSingle("x"), classRecord.GetSingle("y"));
                        return true;
                    }

                    if (classRecord.TypeNameMatches(typeof(ObjectId)))
                    {
                        deserialized = DecodeObjectId(classRecord);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Warn("Exception occurred", ex);
                return false;
            }

            // Reached for class records of other types and for root records that are neither
            // primitive nor class records.
            return false;
        }

        /// <summary>
        /// Expects an id member whose guid member is the serialized Guid's class record, and a
        /// typeCode member whose own typeCode field is a UInt64 cast to TypeCode; if guid is not a
        /// class record, the cast throws and the caller's catch turns it into false.
        /// </summary>
        private static ObjectId DecodeObjectId(ClassRecord objectIdRecord)
        {
            var id = objectIdRecord.GetClassRecord("id"); // decode
            var guid = (ClassRecord)id.GetRawValue("guid");
            var decodedGuid = DecodeGuid(guid);
            var typeCodeRecord = objectIdRecord.GetClassRecord("typeCode");
            var typeCodeValue = typeCodeRecord.GetUInt64("typeCode");
            var objectId = new ObjectId(decodedGuid, (TypeCode)typeCodeValue);
            return objectId;
        }

        /// <summary>
        /// Reads Guid's serialized fields _a to _k (one int, two shorts and eight bytes) in the
        /// order the matching Guid constructor takes them.
        /// </summary>
        private static Guid DecodeGuid(ClassRecord guidRecord)
        {
            return new Guid(
                guidRecord.GetInt32("_a"),
                guidRecord.GetInt16("_b"),
                guidRecord.GetInt16("_c"),
                guidRecord.GetByte("_d"),
                guidRecord.GetByte("_e"),
                guidRecord.GetByte("_f"),
                guidRecord.GetByte("_g"),
                guidRecord.GetByte("_h"),
                guidRecord.GetByte("_i"),
                guidRecord.GetByte("_j"),
                guidRecord.GetByte("_k"));
        }

        /// <summary>
        /// Bit values compared with the serialized Color state member; only StateValueMask exposes
        /// the ARGB flag to the decoder.
        /// </summary>
        private static class ColorConstants
        {
            /// <summary>
            ///   A flag indicating the value component of this structure has been set.
            /// </summary>
            private const short StateArgbValueValid = 0x0002;

            /// <summary>
            ///   A flag indicating the known component of this structure has been set.
            /// </summary>
            internal const short StateKnownValid = 0x0001;

            internal const short StateValueMask = StateArgbValueValid;

            /// <summary>
            ///   A flag indicating the name component of this structure has been set.
            /// </summary>
            internal const short StateNameValid = 0x0008;
        }
    }
}
