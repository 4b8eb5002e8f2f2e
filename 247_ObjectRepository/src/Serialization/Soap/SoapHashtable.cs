/*
 * Binds the Hashtable element of a SOAP-encoded body for XmlSerializer; the scalar settings map to
 * plain child elements, while the keys and values are not inline but are referenced by href to
 * separate Array elements.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ObjectRepository.Serialization.Soap
{
    [XmlType(AnonymousType = true, Namespace = "http://schemas.microsoft.com/clr/ns/System.Collections")]
    [DesignerCategory("code")]
    [Serializable]
    public class SoapHashtable
    {
        [XmlAttribute(AttributeName = "id", Namespace = "")]
        public string Id { get; set; }

        [XmlElement(ElementName = "Comparer", Type = typeof(string), Namespace = "")]
        public string? Comparer { get; set; }

        [XmlElement(ElementName = "HashCodeProvider", Type = typeof(string), Namespace = "")]
        public string? HashCodeProvider { get; set; }
        
        [XmlElement(ElementName = "LoadFactor", Namespace = "")]
        public decimal LoadFactor { get; set; }
        
        [XmlElement(ElementName = "Version", Namespace = "")]
        public byte Version { get; set; }
        
        [XmlElement(ElementName = "HashSize", Namespace = "")]
        public byte HashSize { get; set; }
        
        /// <summary>
        /// Holds only a reference: SoapHashtableArray.Match compares its Href with "#" plus an
        /// array's Id to find the key array.
        /// </summary>
        [XmlElement(ElementName = "Keys", Namespace = "")]
        public KeysReference KeysReference { get; set; }
        
        /// <summary>
        /// Resolved to an array the same way as Keys.
        /// </summary>
        [XmlElement(ElementName = "Values", Namespace = "")]
        public ValuesReference ValuesReference { get; set; }
    }
}
