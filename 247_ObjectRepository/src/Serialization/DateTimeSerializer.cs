/*
 * Stores a DateTime as its Ticks in 8 bytes in machine byte order; Kind is not written, so values
 * read back have DateTimeKind.Unspecified, and null data makes BitConverter throw.
 */
using System;

namespace ObjectRepository.Serialization
{
    internal class DateTimeSerializer : BaseSerializer<DateTime>
    {
        protected internal override Guid Id { get; } = new Guid("E25B0FDB-4746-46D5-B3CC-A8A047D123FE");

        protected internal override byte[] Serialize(DateTime graph)
        {
            return BitConverter.GetBytes(graph.Ticks);
        }

        protected internal override DateTime DeSerialize(byte[] data)
        {
            return new DateTime(BitConverter.ToInt64(data, 0));
        }

        protected internal override Type ValueType()
        {
            return typeof(DateTime);
        }
    }
}
