/*
 * Writes and reads simple values as length-prefixed blocks, each holding a 4-byte length from
 * BitConverter followed by the value's bytes. SerializationHelper picks a serializer by the
 * generic type argument from a table filled once in its static constructor. Only string, Guid, int
 * and byte[] are supported; any other type throws KeyNotFoundException on lookup. A block records
 * only its length, not its type, so the reader must ask for the same types in the same order they
 * were written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Ixdalin.Vms.Shared.Alarms.AlarmObjects.DataAccess
{
    interface ITypeSerializer<T>
    {
        void Serialize(T obj, Stream s);
        T Deserialize(Stream s);
    }

    internal class ByteArraySerializer : ITypeSerializer<byte[]>
    {
        private const int MaxBufferSize = 104857600;//100 mb

        public void Serialize(byte[] obj, Stream s)
        {
            // The length prefix is written in the machine's byte order by BitConverter, so the
            // writer and the reader must share endianness.
            s.Write(BitConverter.GetBytes(obj.Length), 0, 4);
            s.Write(obj, 0, obj.Length);
        }

        public byte[] Deserialize(Stream s)
        {
            var sizeData = new byte[4];
            s.Read(sizeData, 0, sizeData.Length);

            var length = BitConverter.ToInt32(sizeData, 0);
            // Lengths above the limit are rejected before the array is allocated, e.g. a prefix of
            // 200000000 throws InternalBufferOverflowException.
            if (length > MaxBufferSize)
            {
                throw new InternalBufferOverflowException($"Reading a byte stream with size {length} is not supported (max. is {MaxBufferSize})");
            }

            var data = new byte[length];
            s.Read(data, 0, data.Length);

            return data;
        }
    }

    internal class StringSerializer : ITypeSerializer<string>
    {
        public void Serialize(string obj, Stream s)
        {
            var byteSerializer = new ByteArraySerializer();
            var bytes = Encoding.UTF8.GetBytes(obj);
            byteSerializer.Serialize(bytes, s);
        }

        public string Deserialize(Stream s)
        {
            var byteSerializer = new ByteArraySerializer();
            var data = byteSerializer.Deserialize(s);

            return Encoding.UTF8.GetString(data);
        }
    }

    internal class GuidSerializer : ITypeSerializer<Guid>
    {
        public Guid Deserialize(Stream s)
        {
            var byteSerializer = new ByteArraySerializer();
            // Guid's byte-array constructor needs exactly 16 bytes, the count ToByteArray writes.
            return new Guid(byteSerializer.Deserialize(s));
        }

        public void Serialize(Guid obj, Stream s)
        {
            var byteSerializer = new ByteArraySerializer();
            var data = obj.ToByteArray();
            byteSerializer.Serialize(data, s);
        }
    }

    internal class Int32Serializer : ITypeSerializer<int>
    {
        public void Serialize(int obj, Stream s)
        {
            var byteSerializer = new ByteArraySerializer();
            var data = BitConverter.GetBytes(obj);
            byteSerializer.Serialize(data, s);
        }

        public int Deserialize(Stream s)
        {
            var byteSerializer = new ByteArraySerializer();

            // An int takes eight bytes on the stream: a length prefix of 4, then the four value
            // bytes.
            return BitConverter.ToInt32(byteSerializer.Deserialize(s), 0);
        }
    }

    static class SerializationHelper
    {
        /// <summary>
        /// Values are typed dynamic and cast back to ITypeSerializer&lt;T&gt; on each call; the
        /// table is only filled in the static constructor.
        /// </summary>
        static readonly Dictionary<Type, dynamic> registeredSerializers;

        static SerializationHelper()
        {
            registeredSerializers = new Dictionary<Type, dynamic>();
            registeredSerializers.Add(typeof(string), new StringSerializer());
            registeredSerializers.Add(typeof(Guid), new GuidSerializer());
            registeredSerializers.Add(typeof(int), new Int32Serializer());
            registeredSerializers.Add(typeof(byte[]), new ByteArraySerializer());
        }

        public static void Serialize<T>(T obj, Stream s)
        {
            ((ITypeSerializer<T>)registeredSerializers[typeof(T)]).Serialize(obj, s);
        }

        public static T Deserialize<T>(Stream s)
        {
            return ((ITypeSerializer<T>)registeredSerializers[typeof(T)]).Deserialize(s);
        }
    }
}
