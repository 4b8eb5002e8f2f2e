using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ObjectRepository.Serialization.Soap
{
    /// <summary>
    /// The Values element of a SOAP hashtable: only an href ("#ref-n") to the array that holds
    /// the values.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "")]
    [DesignerCategory("code")]
    [Serializable]
    public class ValuesReference
    {
        [XmlAttribute(AttributeName = "href", Namespace = "")]
        public string? Href { get; set; }
    }
}
