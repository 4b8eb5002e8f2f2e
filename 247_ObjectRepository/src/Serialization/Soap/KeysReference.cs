using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ObjectRepository.Serialization.Soap
{
    /// <summary>
    /// The Keys element of a SOAP hashtable: no content of its own, only an href ("#ref-n") to the
    /// array that holds the keys.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "")]
    [DesignerCategory("code")]
    [Serializable]
    public class KeysReference
    {
        [XmlAttribute(AttributeName = "href", Namespace = "")]
        public string? Href { get; set; }
    }
}
