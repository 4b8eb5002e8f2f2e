/*
 * Adapts the untyped IValueSerializer calls to typed Serialize and DeSerialize overrides, so each
 * subclass handles only its own value type T and its own id.
 */
using System;

using log4net;

namespace ObjectRepository.Serialization
{
    internal abstract class BaseSerializer<T> : IValueSerializer
    {
        Guid IValueSerializer.Id => Id;

        Type IValueSerializer.ValueType()
            => ValueType();

        byte[] IValueSerializer.SerializeValue(object graph)
        {
            // A null graph yields null without calling Serialize; any other object that is not a T
            // throws InvalidCastException here.
            return graph == null ? null : Serialize((T)graph);
        }

        object IValueSerializer.DeSerializeValue(byte[] data)
        {
            return DeSerialize(data);
        }

        protected internal abstract byte[] Serialize(T graph);
        protected internal abstract T DeSerialize(byte[] data);

        protected internal abstract Guid Id { get; }
        protected internal abstract Type ValueType();
    }
}
