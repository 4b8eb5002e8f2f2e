/*
 * Maps a SOAP-ENV Envelope element for XmlSerializer and turns its body into a Hashtable.
 * TryConvert uses the hashtable element's references to find the keys array and the values array.
 * It resolves each value item to another array element and takes either its base64-decoded value
 * or its text. Keys and values are then paired by position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

using log4net;

namespace ObjectRepository.Serialization.Soap
{
    [Serializable]
    [XmlType(TypeName = "Envelope", AnonymousType = true, Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
    [XmlRoot(ElementName = "Envelope", Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
    public class SoapHashtableEnvelope
    {
        internal static readonly ILog Logger = LogManager.GetLogger(typeof(SoapHashtableEnvelope));

        [XmlAttribute(AttributeName = "encodingStyle", Form = XmlSchemaForm.Qualified, Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
        public string EncodingStyle { get; set; }

        [XmlElement(ElementName = "Body", Form = XmlSchemaForm.Qualified, Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
        public SoapHashtableBody HashtableBody { get; set; }

        /// <summary>
        /// Initialized with the shared prefixes, so a serialized envelope declares them on its root
        /// element.
        /// </summary>
        [XmlNamespaceDeclarations]
        public XmlSerializerNamespaces Xmlns = SoapConstants.GetNamespaces();

        public bool TryConvert(out Hashtable hashtable)
        {
            hashtable = null;

            IList<string> keys = null;
            IList<object> values = null;

            // Both the hashtable element and its arrays are required; without either, no lookup is
            // possible.
            if (HashtableBody?.Hashtable == null || HashtableBody?.HashtableArrays == null)
                return false;

            // save keys
            if (HashtableBody?.Hashtable?.KeysReference != null)
            {
                // SingleOrDefault throws if more than one array matches the reference; that
                // exception leaves TryConvert and is caught in SoapFormatterDeserializer.
                keys = HashtableBody.HashtableArrays.SingleOrDefault(array => array.Match(HashtableBody?.Hashtable?.KeysReference))?.ItemsValues();
            }

            // save values
            if (HashtableBody?.Hashtable?.ValuesReference != null)
            {
                var values_array = HashtableBody.HashtableArrays.SingleOrDefault(array => array.Match(HashtableBody?.Hashtable?.ValuesReference));
                if (values_array?.Items != null)
                {
                    // Each item is a reference to another array element; items that resolve to
                    // nothing, to a null base64 value or to an element with neither base64 nor
                    // text are skipped, so values can end up shorter than keys.
                    foreach (var referenceItem in values_array.Items)
                    {
                        var array_item = HashtableBody.HashtableArrays.SingleOrDefault(array => array.Match(referenceItem));

                        if (array_item?.IsBase64Encoded ?? false)
                        {
                            var value = array_item.GetValueFromBase64String();
                            if (value != null)
                            {
                                if (values == null)
                                    values = new List<object>();

                                values.Add(value);
                            }
                        }
                        else if (array_item?.Text != null)
                        {
                            if (values == null)
                                values = new List<object>();

                            values.Add(array_item.Text);
                        }
                    }
                }
            }

            // restore hashtable only if keys are present
            if (keys?.Any() == true &&
                keys.Count == values?.Count)
            {
                for (int index = 0; index < keys.Count; index++)
                {
                    if (hashtable == null)
                        hashtable = new Hashtable();

                    hashtable[keys[index]] = values[index];
                }

                return true;
            }

            if (keys?.Any() == false &&
                keys.Count == values?.Count)
            {
                if (hashtable == null)
                    hashtable = new Hashtable();

                return true;
            }

            // Also reached when the keys array is missing or the counts differ.
            return false;
        }
    }
}
