using System;
using ObjectRepository.Elements;
using System.Runtime.Serialization;


namespace ObjectRepository
{
	/// <summary>
	/// Thrown if concurrent transactions have conflicting modifications. It is thrown during Transaction.Commit() or Transaction.Save()
	/// </summary>
	[Serializable]
	public class ConcurrencyException : ValidationException
	{
		/// <summary>
		/// Keeps the given element set itself as the conflicting elements, not a copy.
		/// </summary>
		internal ConcurrencyException(ElementSet elementSet)
			: base("Unhandled concurrency condition!",elementSet)
		{
		}

		public ConcurrencyException()
		{
		}

		public ConcurrencyException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
    
	}
}
