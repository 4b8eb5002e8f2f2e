/*
 * Stores a TimeSpan as its Ticks in 8 bytes in machine byte order and rebuilds it from those
 * ticks; null or shorter data makes BitConverter throw.
 */
using System;

namespace ObjectRepository.Serialization
{
    internal class TimeSpanSerializer : BaseSerializer<TimeSpan>
    {
        protected internal override Guid Id { get; } = new Guid("01C8A742-81C2-4E5C-A193-8F480C3B73AE");

        protected internal override byte[] Serialize(TimeSpan graph)
        {
            return BitConverter.GetBytes(graph.Ticks);
        }

        protected internal override TimeSpan DeSerialize(byte[] data)
        {
            return new TimeSpan(BitConverter.ToInt64(data, 0));
        }

        protected internal override Type ValueType()
        {
            return typeof(TimeSpan);
        }
    }
}
