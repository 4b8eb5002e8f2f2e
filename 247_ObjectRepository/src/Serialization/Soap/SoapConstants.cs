/*
 * Holds the prefixes and namespace URIs used for SOAP-encoded XML. It also builds the namespace
 * declarations that SoapHashtableEnvelope carries in its Xmlns field, so those prefixes are
 * emitted when an envelope is written with XmlSerializer.
 */
using System.Xml.Serialization;

namespace ObjectRepository.Serialization.Soap
{
    public class SoapConstants
    {
        public const string SoapEncodingPrefix = "SOAP-ENC";

        public const string SoapEncodingNamespace11 = "http://schemas.xmlsoap.org/soap/encoding/";

        public const string SoapEncodingNamespace = "http://schemas.xmlsoap.org/soap/encoding/";

        public const string SoapEnvelopePrefix = "SOAP-ENV";

        public const string SoapEnvelopeNamespace11 = "http://schemas.xmlsoap.org/soap/envelope/";

        public const string SoapEnvelopeNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        public const string XsdPrefix = "xsd";

        public const string XsdSchemaNamespace = "http://www.w3.org/2001/XMLSchema";

        public const string XsiPrefix = "xsi";

        public const string XsdInstanceNamespace = "http://www.w3.org/2001/XMLSchema-instance";

        public const string Clr10Namespace = "http://schemas.microsoft.com/soap/encoding/clr/1.0";

        public const string ClrPrefix = "clr";

        public const string CollectionsNamespace = "http://schemas.microsoft.com/clr/ns/System.Collections";

        /// <summary>
        /// The reserved namespace that XML assigns to xmlns declarations themselves.
        /// </summary>
        public const string XmlInstanceNamespace = "http://www.w3.org/2000/xmlns/";

        public const string SoapPrefix = "soap";

        public const string SoapNamespace = "http://schemas.xmlsoap.org/wsdl/soap/";

        public const string EmptyNamespace = "";

        public const string CollectionsPrefix = "a1";

        public const string Base64Encoding = "base64";

        public const string StringEncoding = "string";

        /// <summary>
        /// Registers six prefixes: SOAP-ENC, SOAP-ENV, xsd, xsi, clr and soap; the collections
        /// prefix and namespace and the remaining constants are not added. Each call returns a new
        /// instance, so changes made by one caller don't reach another.
        /// </summary>
        public static XmlSerializerNamespaces GetNamespaces()
        {
            var xmlSerializerNamespaces = new XmlSerializerNamespaces();
            xmlSerializerNamespaces.Add(SoapEncodingPrefix, SoapEncodingNamespace);
            xmlSerializerNamespaces.Add(SoapEnvelopePrefix, SoapEnvelopeNamespace);
            xmlSerializerNamespaces.Add(XsdPrefix, XsdSchemaNamespace);
            xmlSerializerNamespaces.Add(XsiPrefix, XsdInstanceNamespace);
            xmlSerializerNamespaces.Add(ClrPrefix, Clr10Namespace);
            xmlSerializerNamespaces.Add(SoapPrefix, SoapNamespace);
            return xmlSerializerNamespaces;
        }
    }
}
