/*
 * Wraps a reference value: holds the referenced DataObject next to its ObjectId, converts
 * implicitly to and from DataObject, and sends GetValue and SetValue for DataObject types through
 * those conversions while other types go to the base accessor. Key packs another accessor into
 * content as its bytes plus a trailing data-type tag, or for a reference as a 16-byte guid and
 * 8-byte type code plus the tag, and unpacks it again.
 */
using ObjectRepository.TypeSystem;
using System;
using ObjectRepository.Types;

namespace ObjectRepository
{
	class RefAccessor : ValueAccessor
	{
		DataObject refObject;

		static RefAccessor refConverter;
		static readonly byte[] nullBytes;

		internal RefAccessor(byte[] content, ObjectRepository.Types.ObjectId refId, DataObject refObject) : base(content, refId, ValueDataType.Reference)
		{
			this.refObject = refObject;
		}

		internal RefAccessor(ObjectRepository.Types.ObjectId refId) : base(nullBytes, refId, ValueDataType.Reference) { }

		internal RefAccessor(ValueAccessor v, ValueDataType valueDataType) : base(null, ObjectRepository.Types.ObjectId.Null, valueDataType)
		{
			Key = v;
		}

		public static implicit operator RefAccessor(DataObject refObject)
		{
			// A null object yields an accessor with a Null id and no content, so converting it
			// back gives null.
			if (refObject != null) {
				return new RefAccessor(nullBytes, refObject.Id, refObject);
			}
			else return new RefAccessor(null, ObjectRepository.Types.ObjectId.Null, null);
		}

		public static implicit operator DataObject(RefAccessor v)
		{
			return v.refObject;
		}

		public object GetValue(System.Type valueType)
		{
			if (valueType.IsSubclassOf(typeof(DataObject)) || valueType == typeof(DataObject)) return (DataObject)this;
			else return base.GetValue(valueType);
		}

		public void SetValue(object value, System.Type valueType)
		{
			if (valueType.IsSubclassOf(typeof(DataObject)) || valueType == typeof(DataObject)) CopyFrom(refConverter = (RefAccessor)(DataObject)value);
			else base.SetValue(value, valueType);
		}

		internal void CopyFrom(RefAccessor v)
		{
			base.CopyFrom(v);
			this.refObject = v.refObject;
		}

		internal ValueAccessor Key
		{
			get
			{
				if (content == null) return null;
				else
				{
					// The tag is always the last byte; for example a 4-byte value is stored in 5
					// bytes with its type at index 4.
					ValueDataType t = (ValueDataType)content[content.Length - 1];
					if (t == ValueDataType.Reference)
					{
						// Reference layout: guid in bytes 0–15, type code in 16–23, tag at 24.
						ObjectId i = new ObjectId(content, 0, new ObjectRepository.Types.TypeCode(content, 16));
						return new RefAccessor(i);
					}
					else
					{
						byte[] c = new byte[content.Length - 1];
						System.Array.Copy(content, c, c.Length);
						return new ValueAccessor(c, ObjectId.Null, t);
					}
				}
			}
			set
			{
				if (value.refId != ObjectRepository.Types.ObjectId.Null)
				{
					content = new byte[16 + 8 + 1];
					System.Array.Copy(value.refId.Guid, 0, content, 0, 16);
					System.Array.Copy(value.refId.TypeCode.Bytes, 0, content, 16, 8);
					// The tag marks the reference layout, whatever this accessor's data type is.
					content[16 + 8] = (byte)ValueDataType.Reference;
				}
				else
				{
					// A non-reference key with null content clears content, so the getter later
					// returns null rather than a typed value.
					if (value.content == null) { content = null; }
					else
					{
						content = new byte[value.content.Length + 1];
						System.Array.Copy(value.content, content, value.content.Length);
						content[content.Length - 1] = (byte)value.valueDataType;
					}
				}
			}
		}
	}
}
