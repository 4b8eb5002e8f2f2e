using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ObjectRepository.Serialization.Soap
{
    [XmlType(AnonymousType = true, Namespace = "http://schemas.xmlsoap.org/soap/encoding/")]
    [DesignerCategory("code")]
    [Serializable]
    public class SoapHashtableArray
    {
        [XmlElement(ElementName = "item", Namespace = "")]
        public ArrayItem[] Items { get; set; }

        [XmlText]
        public string? Text { get; set; }

        [XmlAttribute(AttributeName = "id", Namespace = "")]
        public string Id { get; set; }

        [XmlAttribute(AttributeName = "arrayType", Form = XmlSchemaForm.Qualified)]
        public string ArrayType { get; set; }

        [XmlAttribute(AttributeName = "type")]
        public string? Type { get; set; }

        public bool Match(KeysReference reference)
        {
            // Hrefs carry a leading '#' while ids do not, so "#ref-3" matches an array whose id is
            // "ref-3". A null reference or href yields false.
            return reference?.Href?.Equals("#" + Id) ?? false;
        }

        public bool Match(ValuesReference reference)
        {
            return reference?.Href?.Equals("#" + Id) ?? false;
        }

        public bool Match(ArrayItem item)
        {
            return item?.Href?.Equals("#" + Id) ?? false;
        }

        /// <summary>
        /// Method provides a list of non null string value items from the underlying item.
        /// </summary>
        /// <returns>The <see cref="IList{String}"/> values collection.</returns>
        public IList<string> ItemsValues()
        {
            // Always returns a list, empty when there are no items, so callers never get null.
            IList<string> itemsList = new List<string>();
            if (Items == null)
                return itemsList;
            foreach (ArrayItem item in Items)
            {
                // Items without a value, such as those that only point to another array by href,
                // are skipped, so indexes may not line up with Items.
                if (item.HasValue)
                    itemsList.Add(item.Value!);
            }
            return itemsList;
        }

        /// <summary>
        /// Method parse the value base64 string.
        /// </summary>
        /// <returns>A <see cref="T:byte[]"/> array.</returns>
        public byte[]? GetValueFromBase64String()
        {
            try
            {
                // Null text gives null without logging; only text that fails base64 decoding is
                // logged, and it also yields null.
                return Text == null ? null : Convert.FromBase64String(Text);
            }
            catch (FormatException ex)
            {
                SoapHashtableEnvelope.Logger.Warn("Error while converting base64 string '" + Text + "' to byte array.", ex);
            }
            return null;
        }

        /// <summary>
        /// Gets a value to determine if the underlying value is a base64 encoded value.
        /// </summary>
        public bool IsBase64Encoded
        {
            // A null Type gives false, since the lifted comparison of null with 0 is false.
            get => Type?.IndexOf("base64", StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
