/*
 * Stores a PointF as 8 bytes, X then Y, each a 4-byte float in machine byte order.
 */
using System;
using System.Drawing;

namespace ObjectRepository.Serialization
{
    internal class PointFSerializer : BaseSerializer<PointF>
    {
        protected internal override Guid Id { get; } = new Guid("753B2F6F-790F-4602-9694-36A20F52519A");

        protected internal override byte[] Serialize(PointF graph)
        {
            var xBytes = BitConverter.GetBytes(graph.X);
            var yBytes = BitConverter.GetBytes(graph.Y);
            var result = new byte[xBytes.Length + yBytes.Length];
            xBytes.CopyTo(result, 0);
            yBytes.CopyTo(result, xBytes.Length);
            return result;
        }

        protected internal override PointF DeSerialize(byte[] data)
        {
            // Null data gives default(PointF), the point (0, 0).
            if (data == null) return default;

            // Offsets match Serialize: X comes from bytes 0 to 3 and Y from bytes 4 to 7; an array
            // shorter than 8 bytes throws.
            var x = BitConverter.ToSingle(data, 0);
            var y = BitConverter.ToSingle(data, 4);
            return new PointF(x, y);
        }

        protected internal override Type ValueType()
        {
            return typeof(PointF);
        }
    }
}
