/*
 * Turns UTF-8 SOAP XML that holds a serialized hashtable into a Hashtable. The bytes are decoded
 * and loaded into an XmlDocument, and every xsi:type attribute is replaced by an unqualified type
 * attribute. The edited XML is then re-encoded and handed to XmlSerializer with the
 * SoapHashtableEnvelope mapping, whose TryConvert builds the table. Each failing step is logged
 * and returns false with a null table.
 */
using log4net;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace ObjectRepository.Serialization.Soap
{
    internal class SoapFormatterDeserializer
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SoapFormatterDeserializer));

        public static bool TryDeserializeSoapFormattedHashtable(byte[] byteArray, out Hashtable deserializedHashtable)
        {
            deserializedHashtable = null;

            if(byteArray == null)
                return false;

            // encoding is required for potential japanese characters of windows file paths etc
            string data;
            try
            {
                data = DecodeUtf8(byteArray);
            }
            catch (Exception e)
            {
                Logger.Error("Exception while Utf8 decoding of Byte Array", e);
                return false;
            }

            // we need to replace the xsi:type with type
            var origDataAsXmlDocument = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
            // document.
            origDataAsXmlDocument.XmlResolver = null;
            try
            {
                origDataAsXmlDocument.LoadXml(data);
            }
            catch (XmlException e)
            {
                Logger.Error($"XmlException while loading XML document: {data}", e);
                return false;
            }

            // Runs on the DOM before re-serialization, so XmlSerializer only ever sees the renamed
            // attributes.
            ReplaceXsiTypeAttributes(origDataAsXmlDocument);

            try
            {
                var serializer = new XmlSerializer(typeof(SoapHashtableEnvelope));
                // The edited DOM is written out as a string and re-encoded to a UTF-8 stream,
                // which the using block disposes.
                using (var xmlStringStream = EncodeUtf8ToStream(origDataAsXmlDocument.InnerXml))
                {
                    // this will deserialize only maximum of String and ByteArray SerializedObjects elements as ByteArrays!!
                    object deserialized = serializer.Deserialize(xmlStringStream);
                    // Success needs both the expected root type and a successful TryConvert;
                    // otherwise the whole edited document is logged.
                    if (deserialized is SoapHashtableEnvelope hashtableEnvelope &&
                        hashtableEnvelope.TryConvert(out deserializedHashtable))
                    {
                        return true;
                    }

                    Logger.Error($"Error while deserializing following XML document to SoapHashtableEnvelope: {origDataAsXmlDocument.InnerXml}");
                    return false;
                }
            }
            catch (Exception e)
            {
                Logger.Error($"Exception while deserializing XML document: {origDataAsXmlDocument.InnerXml}", e);
            }

            return false;
        }

        /// <summary>
        /// Matches are gathered first and changed afterwards, because removing and appending
        /// attributes while the attribute collections are being enumerated would invalidate those
        /// enumerators.
        /// </summary>
        private static void ReplaceXsiTypeAttributes(XmlDocument origDataAsXmlDocument)
        {
            // Compares the qualified name case-insensitively, so only attributes written with the
            // literal xsi prefix are caught.
            var isXsiTypeAttribute = new Predicate<XmlAttribute>((attribute) => attribute.Name.Equals("xsi:type", StringComparison.OrdinalIgnoreCase));
            IList<XmlAttribute> xsiTypeAttributes = new List<XmlAttribute>();
            IterateNodesRecursively(origDataAsXmlDocument.ChildNodes, ref xsiTypeAttributes, isXsiTypeAttribute);
            foreach (var attribute in xsiTypeAttributes)
            {
                var document = attribute.OwnerDocument;
                var element = attribute.OwnerElement;
                // The replacement is created with the local name only, so xsi:type becomes type
                // with no namespace and the same value, appended at the end of the element's
                // attributes.
                var newAttribute = document.CreateAttribute(attribute.LocalName);
                newAttribute.InnerXml = attribute.InnerXml;

                element.Attributes.Remove(attribute);
                element.Attributes.Append(newAttribute);
            }
        }

        /// <summary>
        /// Depth-first walk over all descendants; Attributes is null for non-element nodes, which
        /// the null-conditional check skips.
        /// </summary>
        private static void IterateNodesRecursively(XmlNodeList nodes, ref IList<XmlAttribute> xsiTypeAttributes, Predicate<XmlAttribute> isXsiTypeAttribute)
        {
            foreach (XmlNode node in nodes)
            {
                if (node.Attributes?.Count > 0)
                {
                    foreach (XmlAttribute attribute in node.Attributes)
                    {
                        if(isXsiTypeAttribute(attribute))
                        {
                            xsiTypeAttributes.Add(attribute);
                        }
                    }
                }

                if (node.HasChildNodes)
                {
                    IterateNodesRecursively(node.ChildNodes, ref xsiTypeAttributes, isXsiTypeAttribute);
                }
            }
        }

        private static Stream ByteArrayToStream(byte[] byteArray)
        {
            var stream = new MemoryStream();
            stream.Write(byteArray, 0, byteArray.Length);
            // Rewinds to the start so the reader consumes the bytes just written.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        private static byte[] EncodeUtf8(string stringToEncode)
        {
            Encoding encoding = Encoding.UTF8;

            // Build the byte array.
            return encoding.GetBytes(stringToEncode);
        }


        private static string DecodeUtf8(byte[] bytesToDecode)
        {
            return Encoding.UTF8.GetString(bytesToDecode);
        }

        private static Stream EncodeUtf8ToStream(string stringToEncode)
        {
            return ByteArrayToStream(EncodeUtf8(stringToEncode));
        }

    }
}
