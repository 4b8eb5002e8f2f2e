/*
 * Represents the SOAP Body, which holds the Hashtable element next to its sibling encoding Array
 * elements.
 */
using System;
using System.Xml.Serialization;

namespace ObjectRepository.Serialization.Soap
{
    [XmlType(AnonymousType = true, Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
    [Serializable]
    public class SoapHashtableBody
    {
        [XmlElement(ElementName = "Hashtable", Form = System.Xml.Schema.XmlSchemaForm.Qualified, Namespace = "http://schemas.microsoft.com/clr/ns/System.Collections")]
        public SoapHashtable Hashtable { get; set; }

        /// <summary>
        /// Every Array element in the body binds here, and a Keys or Values href selects one of
        /// them by id.
        /// </summary>
        [XmlElement(ElementName = "Array", Namespace = "http://schemas.xmlsoap.org/soap/encoding/")]
        public SoapHashtableArray[] HashtableArrays { get; set; }
    }
}
