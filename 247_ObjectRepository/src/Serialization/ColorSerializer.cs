/*
 * Stores a Color as the UTF-8 bytes of the text that the Color TypeConverter produces under the
 * invariant culture, and parses that text back with the same converter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace ObjectRepository.Serialization
{
    internal class ColorSerializer : BaseSerializer<Color>
    {
        private readonly Lazy<TypeConverter> colorConverter = new Lazy<TypeConverter>(() => TypeDescriptor.GetConverter(typeof(Color)));

        protected internal override Guid Id { get; } = new Guid("C234B448-2F5F-4C58-8561-14B3FE8488BF");

        protected internal override byte[] Serialize(Color graph)
        {
            var colorAsStringInvariant = (string)colorConverter.Value.ConvertTo(null, CultureInfo.InvariantCulture, graph, typeof(string));
            return Encoding.UTF8.GetBytes(colorAsStringInvariant);
        }

        protected internal override Color DeSerialize(byte[] data)
        {
            // Null data gives default(Color), which is Color.Empty.
            if (data == null) return default;

            var colorAsStringInvariant = Encoding.UTF8.GetString(data);
            // The invariant culture is used on both sides, so the text doesn't depend on the
            // current thread culture.
            return (Color)colorConverter.Value.ConvertFrom(null, CultureInfo.InvariantCulture, colorAsStringInvariant);
        }

        protected internal override Type ValueType()
        {
            return typeof(Color);
        }
    }
}
