/*
 * Wraps one stored value as a byte array, an ObjectId and a ValueDataType tag. Implicit operators
 * encode .NET values into fixed layouts: integers, bool, DateTime and TimeSpan as an eight-byte
 * long, float and double as a double, strings as UTF-16, and Guid and coordinates as raw bytes.
 * They also decode those bytes into whatever type the caller casts to, without checking the tag.
 * SetValue and GetValue(Type) pick the matching operator by CLR type, and types without a layout
 * go through BinaryFormatter. CompareTo sorts null content first, then by tag, then by per-tag
 * rules, with strings compared case-insensitively before byte-wise; the case bound helpers build
 * range limits for that order.
 */
using System;
using System.Device.Location;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Text;

using ObjectRepository.Types;
using ObjectRepository.TypeSystem;

namespace ObjectRepository
{
	/// <summary>
	/// ValueAccessor is the most basic object accessor which stores values and supports transparent casts.
	/// </summary>
	/// The Repository manages Data in a number of base types: Strings, Integers, Floating Values, Binaries and Object References.
	/// While Long and Integers and Floats can be up- and downcast without loss, anything else will need a different accessor.
	public class ValueAccessor
	{
		#region Construction

		/// <summary>
		/// The single BinaryFormatter that Serialize and DeSerialize use for every type that has no
		/// fixed byte layout.
		/// </summary>
		private static BinaryFormatter formatter = new BinaryFormatter();
		/// <summary>
		/// UnicodeEncoding with default settings, so GetBytes stores strings as UTF-16
		/// little-endian, two bytes per char, with no byte-order mark; CompareTo's string case
		/// relies on that two-byte step.
		/// </summary>
		private static UnicodeEncoding unicodeConverter = new UnicodeEncoding();
		/// <summary>
		/// Holds the result of each implicit conversion inside SetValue just before its fields are
		/// copied into the receiving instance; every call reuses it.
		/// </summary>
		private static ValueAccessor converter = null;
		/// <summary>
		/// Shared instance returned by Null; it is tagged ValueDataType.Null, unlike new
		/// ValueAccessor(null), which ends up tagged Binary with null content.
		/// </summary>
		private static ValueAccessor nullValue = new ValueAccessor(null, ObjectId.Null, ValueDataType.Null);

		protected ValueAccessor()
		{
		}

		/// <summary>
		/// Takes the storage type from the runtime type of value; a null value passes a null type,
		/// which SetValue stores as Binary with null content.
		/// </summary>
		public ValueAccessor(object value)
			: this(value, (value == null) ? null : value.GetType())
		{
		}

		/// <summary>
		/// Accepts an explicit type so a null or boxed value can be stored under a declared type;
		/// an unsupported type throws NotSupportedException from SetValue.
		/// </summary>
		internal ValueAccessor(object value, Type type)
		{
			SetValue(value, type);
		}

		/// <summary>
		/// Stores the three fields as given, with no conversion or copy; every implicit operator
		/// builds its result here, so an array passed in stays shared with its caller.
		/// </summary>
		internal ValueAccessor(byte[] content, ObjectId refId, ValueDataType valueDataType)
		{
			this.refId = refId;
			this.content = content;
			this.valueDataType = valueDataType;
		}

		#endregion
		#region Value-Casts

		//Basic Operators

		/// <summary>Allows ValueAccessors to be assigned from ObjectIds.</summary>
		/// <param name="refId">The ObjectId value to store.</param>
		/// <returns>ValueAccessor instance which holds the ObjectId value.</returns>
		public static implicit operator ValueAccessor(ObjectId refId)
		{
			// An ObjectId becomes a Reference with null content, so two such accessors fall into
			// CompareTo's null-content branch and are ordered purely by refId.
			return new ValueAccessor(null, refId, ValueDataType.Reference);
		}

		public static implicit operator ObjectId(ValueAccessor v)
		{
			// Returns refId whatever the tag, so a value built by any other operator in this class
			// yields ObjectId.Null.
			return v.refId;
		}


		public static implicit operator ValueAccessor(Guid id)
		{
			// Stores the 16 bytes of Guid.ToByteArray as Binary, so a Guid compares like any other
			// byte array.
			return new ValueAccessor(id.ToByteArray(), ObjectId.Null, ValueDataType.Binary);
		}

		public static implicit operator Guid(ValueAccessor v)
		{
			if(v.content == null)
				return Guid.Empty;

			// Content of any length other than 16 makes the Guid constructor throw
			// ArgumentException.
			return new Guid(v.content);
		}

		public static implicit operator ValueAccessor(GeoCoordinate id)
		{
			// A null coordinate keeps the Binary tag with null content, which the reverse operator
			// turns back into null.
			if(id == null) return new ValueAccessor(null, ObjectId.Null, ValueDataType.Binary);

			double[] tmp = { id.Latitude, id.Longitude };
			byte[] content = new byte[tmp.Length * 8];
			System.Buffer.BlockCopy(tmp, 0, content, 0, content.Length);
			return new ValueAccessor(content, ObjectId.Null, ValueDataType.Binary);
		}

		public static implicit operator GeoCoordinate(ValueAccessor v)
		{
			if(v.content == null)
				return null;

			// Only the 16-byte layout written above is accepted; an eight-byte long stored here is
			// rejected with RepositoryException.
			if(v.content.Length != 16) throw new RepositoryException(string.Format("Unable to transform GeoCoordinate to ValueAccessor ({0} != {1})", v.content.Length, 16));

			double latitude = BitConverter.ToDouble(v.content, 0);
			double longitude = BitConverter.ToDouble(v.content, 8);

			return new GeoCoordinate(latitude, longitude);
		}

		/// <summary>Allows ValueAccessors to be assigned from Strings.</summary>
		/// <param name="s">The String value to store.</param>
		/// <returns>ValueAccessor instance which holds the String value.</returns>
		public static implicit operator ValueAccessor(string s)
		{
			// Example: "ab" becomes four bytes, 'a' then 'b' as little-endian UTF-16 code units; a
			// null string keeps the String tag with null content.
			return new ValueAccessor((s == null) ? null : unicodeConverter.GetBytes(s), ObjectId.Null, ValueDataType.String);
		}

		/// <summary>Allows ValueAccessors to be returned as a simple String value.</summary>
		/// <param name="v">The ValueAccessor that holds the String value.</param>
		/// <returns>The String value stored in the ValueAccessor.</returns>
		public static implicit operator string(ValueAccessor v)
		{
			if(v.content == null)
				return null;

			// Decodes the content as UTF-16 whatever the tag, so calling this on a numeric value
			// yields the characters its eight bytes form.
			return unicodeConverter.GetString(v.content);
		}

		/// <summary>Allows ValueAccessors to be assigned from Integers.</summary>
		/// <param name="i">The Integer value to store.</param>
		/// <returns>ValueAccessor instance which holds the Integer value.</returns>
		public static implicit operator ValueAccessor(int i)
		{
			// Widened to an eight-byte long and tagged SerializedSize, the layout shared by every
			// integer type, bool, DateTime and TimeSpan, so any of them can be read back through
			// another's operator.
			return new ValueAccessor(BitConverter.GetBytes((long)i), ObjectId.Null, ValueDataType.SerializedSize);
		}

		/// <summary>Allows ValueAccessors to be returned as a simple Integer value.</summary>
		/// <param name="v">The ValueAccessor that holds the Integer value.</param>
		/// <returns>The Integer value stored in the ValueAccessor.</returns>
		public static implicit operator int(ValueAccessor v)
		{
			// Null or empty content reads as 0; content shorter than eight bytes makes
			// BitConverter.ToInt64 throw ArgumentException.
			if(v.content == null || v.content.Length == 0)
				return 0;

			// Reads the full long and keeps the low 32 bits: a uint 4000000000 stored as a long
			// reads back here as -294967296 in an unchecked context.
			return (int)BitConverter.ToInt64(v.content, 0);
		}

		/// <summary>Allows ValueAccessors to be assigned from UInteger.</summary>
		/// <param name="i">The UInteger value to store.</param>
		/// <returns>ValueAccessor instance which holds the UInteger value.</returns>
		public static implicit operator ValueAccessor(uint i)
		{
			// A uint fits in a long without loss, so it is held as a positive long.
			return new ValueAccessor(BitConverter.GetBytes((long)i), ObjectId.Null, ValueDataType.SerializedSize);
		}

		/// <summary>Allows ValueAccessors to be returned as a simple UInteger value.</summary>
		/// <param name="v">The ValueAccessor that holds the UInteger value.</param>
		/// <returns>The UInteger value stored in the ValueAccessor.</returns>
		public static implicit operator uint(ValueAccessor v)
		{
			if(v.content == null || v.content.Length == 0)
				return 0;

			// Casting the long back keeps the low 32 bits, so a stored -1 reads as 4294967295.
			return (uint)BitConverter.ToInt64(v.content, 0);
		}

		/// <summary>Allows ValueAccessors to be assigned from Booleans.</summary>
		/// <param name="b">The Boolean value to store.</param>
		/// <returns>ValueAccessor instance which holds the Boolean value.</returns>
		public static implicit operator ValueAccessor(bool b)
		{
			// Convert.ToInt64 maps true to 1 and false to 0.
			return new ValueAccessor(BitConverter.GetBytes(Convert.ToInt64(b)), ObjectId.Null, ValueDataType.SerializedSize);
		}

		/// <summary>Allows ValueAccessors to be returned as a simple Boolean value.</summary>
		/// <param name="v">The ValueAccessor that holds the Boolean value.</param>
		/// <returns>The Boolean value stored in the ValueAccessor.</returns>
		public static implicit operator bool(ValueAccessor v)
		{
			if(v.content == null || v.content.Length == 0)
				return false;

			// Any nonzero long reads as true, not only 1.
			return Convert.ToBoolean(BitConverter.ToInt64(v.content, 0));
		}

		/// <summary>Allows ValueAccessors to be assigned from Longs.</summary>
		/// <param name="i">The Long value to store.</param>
		/// <returns>ValueAccessor instance which holds the Long value.</returns>
		public static implicit operator ValueAccessor(long i)
		{
			return new ValueAccessor(BitConverter.GetBytes(i), ObjectId.Null, ValueDataType.SerializedSize);
		}

		/// <summary>Allows ValueAccessors to be returned as a simple Long value.</summary>
		/// <param name="v">The ValueAccessor that holds the Long value.</param>
		/// <returns>The Long value stored in the ValueAccessor.</returns>
		public static implicit operator long(ValueAccessor v)
		{
			if(v.content == null || v.content.Length == 0)
				return 0;

			return BitConverter.ToInt64(v.content, 0);
		}

		/// <summary>Allows ValueAccessors to be assigned from ULongs.</summary>
		/// <param name="i">The ULong value to store.</param>
		/// <returns>ValueAccessor instance which holds the ULong value.</returns>
		public static implicit operator ValueAccessor(ulong i)
		{
			// The raw bit pattern is kept, so a ulong above long.MaxValue is held like a negative
			// long, and CompareTo, which reads signed longs, orders it below smaller values.
			return new ValueAccessor(BitConverter.GetBytes(i), ObjectId.Null, ValueDataType.SerializedSize);
		}

		/// <summary>Allows ValueAccessors to be returned as a simple ULong value.</summary>
		/// <param name="v">The ValueAccessor that holds the ULong value.</param>
		/// <returns>The ULong value stored in the ValueAccessor.</returns>
		public static implicit operator ulong(ValueAccessor v)
		{
			if(v.content == null || v.content.Length == 0)
				return 0;

			// Reinterpreting the signed long restores the original ulong bit pattern.
			return (ulong)BitConverter.ToInt64(v.content, 0);
		}

		/// <summary>Allows ValueAccessors to be assigned from Shorts.</summary>
		/// <param name="i">The Short value to store.</param>
		/// <returns>ValueAccessor instance which holds the Short value.</returns>
		public static implicit operator ValueAccessor(short i)
		{
			return new ValueAccessor(BitConverter.GetBytes((long)i), ObjectId.Null, ValueDataType.SerializedSize);
		}

		/// <summary>Allows ValueAccessors to be returned as a simple Short value.</summary>
		/// <param name="v">The ValueAccessor that holds the Short value.</param>
		/// <returns>The Short value stored in the ValueAccessor.</returns>
		public static implicit operator short(ValueAccessor v)
		{
			if(v.content == null || v.content.Length == 0)
				return 0;

			// Keeps the low 16 bits of the stored long.
			return (short)BitConverter.ToInt64(v.content, 0);
		}

		/// <summary>Allows ValueAccessors to be assigned from UShort.</summary>
		/// <param name="i">The UShort value to store.</param>
		/// <returns>ValueAccessor instance which holds the UShort value.</returns>
		public static implicit operator ValueAccessor(ushort i)
		{
			return new ValueAccessor(BitConverter.GetBytes((long)i), ObjectId.Null, ValueDataType.SerializedSize);
		}

		/// <summary>Allows ValueAccessors to be returned as a simple UShort value.</summary>
		/// <param name="v">The ValueAccessor that holds the UShort value.</param>
		/// <returns>The UShort value stored in the ValueAccessor.</returns>
		public static implicit operator ushort(ValueAccessor v)
		{
			if(v.content == null || v.content.Length == 0)
				return 0;

			return (ushort)BitConverter.ToInt64(v.content, 0);
		}

		/// <summary>Allows ValueAccessors to be assigned from Double.</summary>
		/// <param name="f">The Double value to store.</param>
		/// <returns>ValueAccessor instance which holds the Double value.</returns>
		public static implicit operator ValueAccessor(double f)
		{
			// Stored as the eight bytes of a double and tagged Float, separate from the integer
			// layout.
			return new ValueAccessor(BitConverter.GetBytes(f), ObjectId.Null, ValueDataType.Float);
		}

		/// <summary>Allows ValueAccessors to be returned as a simple Double value.</summary>
		/// <param name="v">The ValueAccessor that holds the Double value.</param>
		/// <returns>The Double value stored in the ValueAccessor.</returns>
		public static implicit operator double(ValueAccessor v)
		{
			if(v.content == null || v.content.Length == 0)
				return 0.0;

			// Reads eight bytes as a double whatever the tag; an integer value read this way gives
			// its bit pattern reinterpreted, not its numeric value.
			return BitConverter.ToDouble(v.content, 0);
		}

		/// <summary>Allows ValueAccessors to be assigned from Float.</summary>
		/// <param name="f">The Float value to store.</param>
		/// <returns>ValueAccessor instance which holds the Float value.</returns>
		public static implicit operator ValueAccessor(float f)
		{
			// Widened to double, so a float round-trips exactly but shares the tag and layout of
			// double.
			return new ValueAccessor(BitConverter.GetBytes((double)f), ObjectId.Null, ValueDataType.Float);
		}

		/// <summary>Allows ValueAccessors to be returned as a simple Float value.</summary>
		/// <param name="v">The ValueAccessor that holds the Float value.</param>
		/// <returns>The Float value stored in the ValueAccessor.</returns>
		public static implicit operator float(ValueAccessor v)
		{
			if(v.content == null || v.content.Length == 0)
				return 0.0f;

			// Narrowing back to float rounds a double that was stored directly.
			return (float)BitConverter.ToDouble(v.content, 0);
		}

		/// <summary>Allows ValueAccessors to be assigned from Byte-Arrays.</summary>
		/// <param name="bytes">The Byte-Array value to store.</param>
		/// <returns>ValueAccessor instance which holds the Byte-Array value.</returns>
		public static implicit operator ValueAccessor(byte[] bytes)
		{
			// The array is stored by reference, not copied, so later changes to it show through
			// this accessor.
			return new ValueAccessor(bytes, ObjectId.Null, ValueDataType.Binary);
		}

		/// <summary>Allows ValueAccessors to be returned as a simple Byte-Array value.</summary>
		/// <param name="v">The ValueAccessor that holds the Byte-Array value.</param>
		/// <returns>The Byte-Array value stored in the ValueAccessor.</returns>
		public static implicit operator byte[](ValueAccessor v)
		{
			// Returns the internal array itself for any tag, so a caller that modifies it changes
			// the stored value.
			return v.content;
		}

		//Reference Operators

		/// <summary>Allows ValueAccessors to be assigned from Data-Objects.</summary>
		/// <param name="refObject">The Data-Object value to store.</param>
		/// <returns>ValueAccessor instance which holds the Data-Object value.</returns>
		public static implicit operator ValueAccessor(DataObject refObject)
		{
			// Delegates to the conversion that RefAccessor defines from DataObject.
			return (RefAccessor)refObject;
		}

		/// <summary>Allows ValueAccessors to be returned as a simple Data-Object value.</summary>
		/// <param name="v">The ValueAccessor that holds the Data-Object value.</param>
		/// <returns>The Data-Object value stored in the ValueAccessor.</returns>
		public static implicit operator DataObject(ValueAccessor v)
		{
			// Only a RefAccessor yields an object; a plain accessor built from an ObjectId returns
			// null even though it holds a reference id.
			if(v is RefAccessor)
				return (RefAccessor)v;
			else
				return null;
		}

		//ListAccessor Operators

		public static explicit operator ValueList(ValueAccessor v)
		{
			// Only a ListAccessor converts; any other instance yields null whatever its tag.
			if(v is ListAccessor)
				return (ValueList)(ListAccessor)v;
			else
				return null;
		}

		/// <summary>Allows ValueAccessors to be assigned from DateTimes.</summary>
		/// <param name="t">The DateTime value to store.</param>
		/// <returns>ValueAccessor instance which holds the DateTime value.</returns>
		public static implicit operator ValueAccessor(DateTime t)
		{
			// Stores only Ticks, so DateTimeKind is not kept; reading back gives a DateTime of
			// Unspecified kind.
			return new ValueAccessor(BitConverter.GetBytes(t.Ticks), ObjectId.Null, ValueDataType.SerializedSize);
		}

		/// <summary>Allows ValueAccessors to be returned as a simple DateTime value.</summary>
		/// <param name="v">The ValueAccessor that holds the DateTime value.</param>
		/// <returns>The DateTime value stored in the ValueAccessor.</returns>
		public static implicit operator DateTime(ValueAccessor v)
		{
			// Null or empty content reads as zero ticks, the same instant as DateTime.MinValue.
			if(v.content == null || v.content.Length == 0)
				return new DateTime(0);

			return new DateTime(BitConverter.ToInt64(v.content, 0));
		}

		/// <summary>Allows ValueAccessors to be assigned from TimeSpans.</summary>
		/// <param name="t">The TimeSpan value to store.</param>
		/// <returns>ValueAccessor instance which holds the TimeSpan value.</returns>
		public static implicit operator ValueAccessor(TimeSpan t)
		{
			return new ValueAccessor(BitConverter.GetBytes(t.Ticks), ObjectId.Null, ValueDataType.SerializedSize);
		}

		/// <summary>Allows ValueAccessors to be returned as a simple TimeSpan value.</summary>
		/// <param name="v">The ValueAccessor that holds the TimeSpan value.</param>
		/// <returns>The TimeSpan value stored in the ValueAccessor.</returns>
		public static implicit operator TimeSpan(ValueAccessor v)
		{
			if(v.content == null || v.content.Length == 0)
				return new TimeSpan(0);

			return new TimeSpan(BitConverter.ToInt64(v.content, 0));
		}
		/// <summary>Provides access to to the 'null'-value.</summary>
		public static ValueAccessor Null
		{
			get
			{
				// This is the same instance every time, so changing it, for example through
				// CopyFrom or SetValue, would change what every later use of Null sees.
				return nullValue;
			}
		}
		#endregion

		/// <summary>The accessor method of the data member property being executed: the key of the DataObject indexer.</summary>
		public static System.Reflection.MethodInfo CurrentMethodInfo
		{
			// NoInlining keeps this getter in its own stack frame, so frame 1 is the method that
			// read the property; the cast throws InvalidCastException if that caller is a
			// constructor.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return (System.Reflection.MethodInfo)new System.Diagnostics.StackFrame(1).GetMethod(); }
		}

		internal void CopyFrom(ValueAccessor v)
		{
			// Copies the array reference, so both accessors share one content array afterwards.
			content = v.content;
			refId = v.refId;
			valueDataType = v.valueDataType;
		}

		/// <summary>
		/// Obtain the value according to the supplied value type.
		/// </summary>
		/// <param name="valueType">the type to obtain the value with.</param>
		/// <returns>the value of the ValueAccessor</returns>
		public object GetValue(Type valueType)
		{
			// Dispatches on the requested type, not the stored tag, so the same bytes requested as
			// int and as double give unrelated results.
			if(valueType == typeof(string)) return (string)this;
			else if(valueType == typeof(int)) return (int)this;
			else if(valueType == typeof(long)) return (long)this;
			else if(valueType == typeof(short)) return (short)this;
			else if(valueType == typeof(uint)) return (uint)this;
			else if(valueType == typeof(ulong)) return (ulong)this;
			else if(valueType == typeof(ushort)) return (ushort)this;
			else if(valueType == typeof(bool)) return (bool)this;
			else if(valueType == typeof(Single)) return (Single)this;
			else if(valueType == typeof(Double)) return (Double)this;
			else if(valueType == typeof(Byte[])) return (Byte[])this;
			else if(valueType.IsSubclassOf(typeof(DataObject)) || valueType == typeof(DataObject)) return (DataObject)this;
			else if(typeof(IValueList).IsAssignableFrom(valueType)) return (ValueList)this;
			else if(valueType == typeof(DateTime)) return (DateTime)this;
			else if(valueType == typeof(TimeSpan)) return (TimeSpan)this;
			else if(valueType == typeof(Guid)) return (Guid)this;
			else
			{
				// An enum is read as the stored long, so 2 becomes "2" and Enum.Parse returns the
				// member with value 2; if parsing throws, the exception is dropped and the content
				// is deserialized instead.
				if(valueType.IsSubclassOf(typeof(Enum)))
				{
					try
					{
						return Enum.Parse(valueType, ((long)this).ToString());
					}
					catch
					{ }
				}
				// Any other type is taken to be BinaryFormatter output, as is an enum whose parse
				// failed; unreadable content gives null because DeSerialize swallows errors.
				return DeSerialize((Byte[])this);
			}
		}

		internal object GetValue()
		{
			// Uses the stored tag instead of a requested type, so integers come back as long and
			// floats as double whatever type was first stored; tags such as Null or KeyReference
			// return null.
			if(valueDataType == ValueDataType.String) return (string)this;
			else if(valueDataType == ValueDataType.SerializedSize) return (long)this;
			else if(valueDataType == ValueDataType.Float) return (Double)this;
			else if(valueDataType == ValueDataType.Binary) return (byte[])this;
			else if(valueDataType == ValueDataType.Reference) return (DataObject)this;
			else if(valueDataType == ValueDataType.List) return (ValueList)this;
			else if(valueDataType == ValueDataType.Serialized) return DeSerialize((Byte[])this);
			else
				return null;
		}

		/// <summary>
		/// Converts value through the matching implicit operator and copies the result into this
		/// instance. Branches are tested in order, so valueType must match exactly, and a null
		/// value with a value type such as int throws NullReferenceException on unboxing.
		/// </summary>
		internal void SetValue(object value, Type valueType)
		{
			// An accessor is copied field by field and shares its content array, rather than being
			// converted.
			if(value is ValueAccessor)
				CopyFrom(value as ValueAccessor);
			else if(valueType == null && value == null)
			{
				content = null;
				refId = ObjectId.Null;
				valueDataType = ValueDataType.Binary;
			}
			else if(valueType == typeof(string)) CopyFrom(converter = (string)value);
			else if(valueType == typeof(int)) CopyFrom(converter = (int)value);
			else if(valueType == typeof(uint)) CopyFrom(converter = (uint)value);
			else if(valueType == typeof(long)) CopyFrom(converter = (long)value);
			else if(valueType == typeof(ulong)) CopyFrom(converter = (ulong)value);
			else if(valueType == typeof(bool)) CopyFrom(converter = (bool)value);
			else if(valueType == typeof(short)) CopyFrom(converter = (short)value);
			else if(valueType == typeof(ushort)) CopyFrom(converter = (ushort)value);
			else if(valueType == typeof(float)) CopyFrom(converter = (float)value);
			else if(valueType == typeof(double)) CopyFrom(converter = (double)value);
			else if(valueType == typeof(Guid)) CopyFrom(converter = (Guid)value);
			else if(valueType == typeof(byte[])) CopyFrom(converter = (byte[])value);
			else if(valueType == typeof(DateTime)) CopyFrom(converter = (DateTime)value);
			else if(valueType == typeof(TimeSpan)) CopyFrom(converter = (TimeSpan)value);
			else if(valueType.IsSubclassOf(typeof(DataObject)) || valueType == typeof(DataObject))
			{
				// Only the three fields of the converted RefAccessor are copied, so this instance
				// stays a plain ValueAccessor, and casting it to DataObject later returns null.
				CopyFrom(converter = (DataObject)value);
			}
			else if((valueType == typeof(System.Drawing.Color)) ||
			   (valueType == typeof(System.Drawing.PointF)) ||
			   (valueType == typeof(byte)) ||
			   (valueType == typeof(System.Drawing.Bitmap)) ||
			   (valueType == typeof(DateTime)) ||
			   (valueType == typeof(TimeSpan)))
			{
				// These types have no fixed layout and go through BinaryFormatter; a null value
				// serializes to null content.
				CopyFrom(converter = Serialize(value));
				// The byte[] conversion above tags the result Binary, so the tag is overwritten
				// here to make GetValue() deserialize it instead of returning raw bytes.
				valueDataType = ValueDataType.Serialized;
			}
			else
			{
				// Any type not matched above, including enums, is rejected here.
				throw new NotSupportedException("type " + valueType.Name + " is not supported");
			}
		}

		public static int Compare(ValueAccessor a, ValueAccessor b)
		{
			// Delegates to the instance method, so a null first argument throws
			// NullReferenceException.
			return a.CompareTo(b);
		}

		/// <summary>
		/// BinaryFormatter throws SerializationException if the object's type is not serializable;
		/// null yields null content.
		/// </summary>
		public static byte[] Serialize(object o)
		{
			if(o == null)
				return null;

			MemoryStream tmp = new MemoryStream();
			formatter.Serialize(tmp, o);
			return tmp.ToArray();
		}

		public static object DeSerialize(byte[] data)
		{
			if(data == null)
				return null;

			MemoryStream tmp = new MemoryStream(data);
			try
			{
				// Any failure, such as truncated or foreign bytes, is swallowed and returns null,
				// so a null result cannot tell an absent value from unreadable content.
				return formatter.Deserialize(tmp);
			}
			catch
			{
				return null;
			}
		}

		public override string ToString()
		{
			// With no requested type the stored tag picks the conversion, and 32 is the length
			// limit.
			return ToString(null, 32);
		}

		public string ToString(Type valueType, int maxLength)
		{
			switch(valueDataType)
			{
				case ValueDataType.SerializedSize:
				case ValueDataType.Float:
				case ValueDataType.String:
					object loValue;
					// A requested type changes the decoding, for example a SerializedSize value
					// shown as a DateTime instead of as a long.
					if (valueType != null)
						loValue = this.GetValue(valueType);
					else
						loValue = this.GetValue();

					if (loValue == null)
						return "<null>";
					
					// Simple values are quoted by FormatValue, so 42 shows as '42'.
					return FormatValue(loValue.ToString(), maxLength);
				case ValueDataType.Binary:
					return "<binary>";
				case ValueDataType.Serialized:
					object lObject = (valueType != null) ? GetValue(valueType) : GetValue();
					// Serialized objects are shown through their own ToString, without quotes, and
					// shortened by EnsureStringLength.
					if (lObject != null) return EnsureStringLength(lObject.ToString(), maxLength);
					else return "<null>";

				case ValueDataType.Null:
					return "<null>";
	
				case ValueDataType.List:
					if(valueType != null)
						return "<list: " + valueType.Name + ">";
					else
						return "<list>";
				case ValueDataType.Reference:
					// Only refId decides the text here: a null id shows as "<null reference>", and
					// any other id shows its class name, looked up by type code, followed by its
					// Guid bytes in standard Guid format.
					if(refId == ObjectId.Null)
						return "<null reference>";
					Type lClassType =  TypeManager.GetClassType(refId.TypeCode);
					return lClassType.Name + " " + new Guid(refId.Guid).ToString();
				default:
					// Tags not handled above, such as KeyReference, display as an empty string.
					return string.Empty;
			}
		}

		/// <summary>
		/// The single-quote character that FormatValue places around a value.
		/// </summary>
		private static char valueChar = "'"[0];

		/// <summary>
		/// Builds the result as a char array with a quote at each end and the value copied between
		/// them; a value no longer than maxLength + 2 is copied whole, so "hello" with maxLength 32
		/// gives 'hello'.
		/// </summary>
		private string FormatValue(string value, int maxLength)
		{
			int machmal = value.Length;
			if (machmal > maxLength + 2)
				machmal = maxLength - 2;
			char[] chars = new char[machmal + 2];
			chars[0] = valueChar;
			chars[chars.Length - 1] = valueChar;
			value.CopyTo(0, chars, 1, machmal);
			return new String(chars);
		}

		private string EnsureStringLength(string s, int maxLength)
		{
			// Strings shorter than maxLength + 3 are returned unchanged; longer ones keep the
			// first maxLength characters and the last three, and then get "..." appended.
			if (s.Length < maxLength + 3)
				return s;
			else
				return s.Remove(maxLength, s.Length - maxLength - 3) + "...";
		}

		public int CompareTo(ValueAccessor v)
		{
			// Compares the other accessor's fields against this one; a null argument throws
			// NullReferenceException.
			return CompareTo(v.content, v.refId, v.valueDataType);
		}

		internal int CompareTo(byte[] content, ObjectId refId, ValueDataType valueDataType)
		{
			// Null content sorts before any non-null content whatever the tag, and two nulls order
			// by refId; otherwise differing tags order by the enum's numeric value, unless this
			// side is KeyReference.
			if(this.content == null || content == null)
			{
				if(this.content != null) return 1;
				else if(content != null) return -1;
				else
					return this.refId.CompareTo(refId);
			}
			else if(this.valueDataType != valueDataType &&
				!(this.valueDataType == ValueDataType.KeyReference))
				return ((long)this.valueDataType > (long)valueDataType) ? 1 : -1;
			else
			{
				// The switch uses the argument's tag, so a KeyReference on the left is compared by
				// the right side's rules.
				switch(valueDataType)
				{
					case ValueDataType.String:
						// Equal lengths are ordered case-insensitively first, byte-wise second and
						// by refId last, so "abc" and "ABC" differ only in the byte pass, where
						// 'A' (0x41) sorts before 'a' (0x61).
						if(this.content.Length == content.Length)
						{
							//compare first character case insenitive
							if(content.Length >= 2)
							{
								// Steps two bytes per UTF-16 code unit and upper-cases each with
								// char.ToUpper, which uses the current culture.
								for(int i = 0; i < (content.Length - 1); i += 2)
								{
									char l = char.ToUpper(BitConverter.ToChar(this.content, i));
									char r = char.ToUpper(BitConverter.ToChar(content, i));
									if(l != r)
										return (l > r) ? 1 : -1;
								}
							}
							//check whole contet
							for(int i = 0; i < this.content.Length; ++i)
							{
								if(this.content[i] != content[i])
									return (this.content[i] > content[i]) ? 1 : -1;
							}
							// Byte-equal strings are ordered by refId; only a matching refId
							// reaches the final return 0.
							if(refId != this.refId)
								return this.refId.CompareTo(refId);
						}
						else
						{
							// With different lengths, only the shared prefix is compared
							// case-insensitively; if it matches, the longer string is greater, so
							// "ab" < "abc", and the byte and refId passes are skipped.
							int length = (this.content.Length < content.Length) ? this.content.Length : content.Length;
							for(int i = 0; i < (length - 1); i += 2)
							{
								char l = char.ToUpper(BitConverter.ToChar(this.content, i));
								char r = char.ToUpper(BitConverter.ToChar(content, i));
								if(l != r)
									return (l > r) ? 1 : -1;
							}
							return (this.content.Length > content.Length) ? 1 : -1;
						}
						break;

					case ValueDataType.SerializedSize:
						// Both sides are read as signed longs, so this order holds for every
						// integer type, bool, DateTime and TimeSpan stored in this layout.
						long lLeftSize = BitConverter.ToInt64(this.content, 0);
						long lRightSize = BitConverter.ToInt64(content, 0);
						if(lLeftSize != lRightSize)
							return (lLeftSize > lRightSize) ? 1 : -1;
						break;

					case ValueDataType.Float:
						double lLeftValue = BitConverter.ToDouble(this.content, 0);
						double lRightValue = BitConverter.ToDouble(content, 0);
						// NaN is unequal to everything and never greater, so NaN on either side
						// returns -1.
						if(lLeftValue != lRightValue)
							return (lLeftValue > lRightValue) ? 1 : -1;
						break;

					case ValueDataType.Reference:
						{
							// Content is non-null on both sides here, so references order first by
							// content length and bytes, then by refId.
							if(this.content.Length != content.Length)
								return (this.content.Length > content.Length) ? 1 : -1;

							for(int i = 0; i < (this.content.Length - 1); i++)
							{
								if(this.content[i] != content[i])
									return (this.content[i] > content[i]) ? 1 : -1;
							}

							return this.refId.CompareTo(refId);
						}

					case ValueDataType.KeyReference:
						{
							if(this.content.Length != content.Length)
								return (this.content.Length > content.Length) ? 1 : -1;

							for(int i = 0; i < (this.content.Length - 1); i++)
							{
								if(this.content[i] != content[i])
									return (this.content[i] > content[i]) ? 1 : -1;
							}

							// Unlike Reference, matching KeyReference content returns 0 without
							// consulting refId.
							break;
						}

					case ValueDataType.Binary:
					case ValueDataType.Serialized:
						// Binary and serialized content order by length first, then by unsigned
						// byte, so {1,2} < {0,0,0}.
						if(this.content.Length != content.Length)
							return (this.content.Length > content.Length) ? 1 : -1;

						for(int i = 0; i < this.content.Length; ++i)
						{
							if(this.content[i] != content[i])
								return (this.content[i] > content[i]) ? 1 : -1;
						}
						break;
				}
				// Equal values compare as 0, and so do tags with no case above, such as List.
				return 0;
			}
		}

		/// <summary>
		/// Raw encoded bytes; null means no value, and numbers always occupy eight bytes, either a
		/// long or a double.
		/// </summary>
		internal byte[] content;
		/// <summary>
		/// Object id for references; CompareTo also uses it as the tie-breaker for equal content.
		/// </summary>
		internal ObjectId refId;
		/// <summary>
		/// Selects the decoding in GetValue() and ToString, and orders values of different kinds in
		/// CompareTo.
		/// </summary>
		internal ValueDataType valueDataType;

		internal static ValueAccessor UpperCaseBound(string value)
		{
			// For ASCII letters the lowercase form is the largest byte-wise variant among strings
			// that match case-insensitively, and refId ObjectId.MaxValue breaks the tie, giving
			// the upper end of a case-insensitive range over keys of the same length.
			ValueAccessor lAccessor = new ValueAccessor(value.ToLower());
			lAccessor.refId = ObjectId.MaxValue;
			return lAccessor;
		}

		internal static ValueAccessor LowerCaseBound(string value)
		{
			// For ASCII letters the uppercase form is the smallest byte-wise variant, paired with
			// ObjectId.MinValue as tie-breaker, giving the lower end of the same range.
			ValueAccessor lAccessor = new ValueAccessor(value.ToUpper());
			lAccessor.refId = ObjectId.MinValue;
			return lAccessor;
		}

		internal string DebugInfo
		{
			get
			{
				string v;

				try
				{
					// ToString can throw, for example from decoding malformed content or from the
					// type lookup for references, so any failure becomes a fixed placeholder
					// instead of breaking the debug text.
					v = "'" + this.ToString() + "'";
				}
				catch
				{
					v = "<can't optain value>";
				}

				string i = "refId: " + refId.DebugInfo + " value: " + v;
				return i;
			}
		}

		/// <summary>
		/// Gives the tag that the operators would produce for a type, without needing a value; a
		/// null type and every unlisted type, such as byte or enums, map to Serialized.
		/// </summary>
		internal static ValueDataType GetValueDataType(Type valueType)
		{
			ValueDataType lResult;
			if(valueType == typeof(string))
			{
				lResult = ValueDataType.String;
			}
			else if((valueType == typeof(int)) ||
				(valueType == typeof(long)) ||
				(valueType == typeof(short)) ||
				(valueType == typeof(bool)) ||
				(valueType == typeof(uint)) ||
				(valueType == typeof(ulong)) ||
				(valueType == typeof(ushort)) ||
				(valueType == typeof(DateTime)) ||
				(valueType == typeof(TimeSpan)))
			{
				lResult = ValueDataType.SerializedSize;
			}
			else if((valueType == typeof(float)) ||
			   (valueType == typeof(double)))
			{
				lResult = ValueDataType.Float;
			}
			else if((valueType == typeof(DataObject)) ||
				((valueType != null) && valueType.IsSubclassOf(typeof(DataObject))))
			{
				lResult = ValueDataType.Reference;
			}
			else if((valueType == typeof(byte[])) ||
				(valueType == typeof(Guid)))
			{
				lResult = ValueDataType.Binary;
			}
			else
				lResult = ValueDataType.Serialized;
			return lResult;
		}
	}
}
