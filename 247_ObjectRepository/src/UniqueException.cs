/*
 * Reports a unique violation and carries the offending element in the element set inherited from
 * ValidationException. Element returns the first element of that set, or null when the set is
 * empty.
 */
using System;
using System.Runtime.Serialization;

using ObjectRepository.Elements;

namespace ObjectRepository
{
	/// <summary>
	/// Thrown if the unique constraint is violated. 
	/// </summary>
	[Serializable]
	public class UniqueException : ValidationException,ISerializable
	{
        internal UniqueException(IElement element):base("unhandled unique violation!")
        {
            // The base constructor has already created an empty set, so the element can be
            // imported here.
            elementSet.Import(element as Element);
        }

        public IElement Element
        {
            get
            {
                foreach(Element elem in elementSet)
                    return elem;
                return null;
            }
        }

   

        #region Constructors
        public UniqueException(SerializationInfo info, StreamingContext context) : base(info,context)
		{
		}
		#endregion







	}
}
