using System;

namespace ObjectRepository.Serialization
{
	/// <summary>
	/// serializer to serialize and deserialize custom objects
	/// </summary>
	internal interface IValueSerializer
	{
		/// <summary>
		/// returns the id of this serializer
		/// </summary>
		Guid Id { get; }

		/// <summary>
		/// Returns the type of the value this type is able to serialize and deserialize
		/// </summary>
		/// <returns>value type</returns>
		Type ValueType();

		/// <summary>
		/// Serializes the object.
		/// </summary>
		/// <param name="graph"></param>
		/// <returns></returns>
		byte[] SerializeValue(Object graph);

		/// <summary>
		/// Deserializes the data.
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		Object? DeSerializeValue(byte[] data);
	}
}
