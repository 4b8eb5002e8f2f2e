using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ObjectRepository.Serialization.Soap
{
    /// <summary>
    /// One item of a SOAP array: either an inline value (text, with an id and a type) or an href
    /// ("#ref-n") to another array element of the body that holds the value.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "")]
    [DesignerCategory("code")]
    [Serializable]
    public class ArrayItem
    {
        [XmlAttribute(AttributeName = "id", Namespace = "")]
        public string? Id { get; set; }

        [XmlAttribute(AttributeName = "href", Namespace = "")]
        public string? Href { get; set; }

        /// <summary>
        /// The xsi:type attribute, which the deserializer renames to a plain "type" attribute
        /// before reading.
        /// </summary>
        [XmlAttribute(AttributeName = "type", Namespace = "")]
        public string? Type { get; set; }

        [XmlText]
        public string? Value { get; set; }

        /// <summary>
        /// An item that only points to another element by href carries no value.
        /// </summary>
        [XmlIgnore]
        public bool HasValue
        {
            get { return Value != null; }
        }
    }
}
