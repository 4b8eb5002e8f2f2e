/*
 * Exception for validation failures that carries the elements involved in an ElementSet, exposed
 * as ElementData. For serialization, the set is written in its own binary format into a byte array
 * stored under "ValidationDataStream". The serialization constructor rebuilds the set from that
 * array. The parameterless constructor leaves the set null.
 */
using System;
using System.Runtime.Serialization;

using ObjectRepository.Elements;

namespace ObjectRepository
{
	/// <summary>
	/// Base class for ConcurrencyException and UniqueException
	/// </summary>
	[Serializable]
    public class ValidationException : DataErrorException, ISerializable
	{
        internal ElementSet elementSet;

        public ValidationException(string text,params IElement[] elements) : base(text)
        {
            // A new set is created even when no elements are passed, so derived classes can import
            // into it afterwards.
            elementSet = new ElementSet(null,true,new object());

            foreach(IElement elem in elements)
                elementSet.Import(elem as Element);
        }

        public ValidationException() : base()
        {
            
        }


        /// <summary>
        /// Uses the given set itself rather than a new one.
        /// </summary>
        internal ValidationException(string text,ElementSet elementSet) : base(text)
        {
            this.elementSet = elementSet;
        }


        #region constructors

        public IElementData ElementData
        {
            get { return elementSet; }
        }
    
		public ValidationException(SerializationInfo info, StreamingContext context) : base(info,context)
		{
			byte[] buffer = (byte[])info.GetValue("ValidationDataStream",typeof(byte[]));
			System.IO.MemoryStream memStream = new System.IO.MemoryStream(buffer);
			System.IO.BinaryReader reader = new System.IO.BinaryReader(memStream);
			DeSerialize(reader);
		}
        #endregion 

        #region ISerializable members

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is written first, then the element set bytes.
            base.GetObjectData(info, context);


			System.IO.MemoryStream memStream = new System.IO.MemoryStream();
			System.IO.BinaryWriter writer = new  System.IO.BinaryWriter(memStream);
			Serialize(writer);
			info.AddValue("ValidationDataStream",memStream.ToArray());
        }

        #endregion ISerializable members


		private void DeSerialize(System.IO.BinaryReader reader)
		{
			elementSet = new ElementSet(reader,new object());
		}


		private void Serialize(System.IO.BinaryWriter writer)
		{		
			elementSet.GetObjectData(writer);
		}
	}
}
