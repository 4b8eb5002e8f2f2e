/*
 * Stores a Bitmap as the byte array produced by the TypeConverter registered for Bitmap, and
 * rebuilds it through the same converter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace ObjectRepository.Serialization
{
    internal class BitmapSerializer : BaseSerializer<Bitmap>
    {
        /// <summary>
        /// Lazy defers the TypeDescriptor lookup until the first conversion and then reuses the
        /// converter for this instance.
        /// </summary>
        private readonly Lazy<TypeConverter> imageConverter = new Lazy<TypeConverter>(() => TypeDescriptor.GetConverter(typeof(Bitmap)));

        protected internal override Guid Id { get; } = new Guid("6EFBCC66-6508-44BB-889A-06FF1CA48370");

        protected internal override byte[] Serialize(Bitmap graph)
        {
            if (graph == null)
            {
                return null;
            }

            // A new Bitmap copied from graph is converted and then disposed; the caller's graph is
            // not disposed here.
            using (var b = new Bitmap(graph))
            {
                return (byte[])imageConverter.Value.ConvertTo(null, CultureInfo.InvariantCulture, b, typeof(byte[]));
            }
        }

        protected internal override Bitmap DeSerialize(byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            return (Bitmap)imageConverter.Value.ConvertFrom(null, CultureInfo.InvariantCulture, data);
        }

        protected internal override Type ValueType()
        {
            return typeof(Bitmap);
        }
    }
}
