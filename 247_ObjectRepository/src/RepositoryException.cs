/*
 * Base repository exception that keeps its own copy of the message, which Message returns; the
 * parameterless constructor leaves it null. Serialization writes the message under the key
 * "Message", and the serialization constructor reads it back from that key.
 */
using System;
using log4net;


using System.Runtime.Serialization;


namespace ObjectRepository
{
    /// <summary>
    /// The base exception for all RepositoryExceptions.
    /// </summary>
    [Serializable]
    public class RepositoryException : Exception,ISerializable
    {
        private string message;
     
        #region constructors
        public RepositoryException():base()
        {
        }

        public RepositoryException(string message):base(message)
        {
            this.message = message;
        }

        public RepositoryException(string message,Exception innerException):base(message,innerException)
            
        { 
            this.message = message;
        }


        public RepositoryException(SerializationInfo info, StreamingContext context)
        {
            message = info.GetValue("Message", typeof(string)) as string;
        }
        #endregion



        #region ISerializable members
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Message", base.Message);
        }
        #endregion ISerializable members


        /// <summary>
        /// Returns the stored field instead of Exception.Message.
        /// </summary>
        public override string Message
        {
            get { return message; }
        }

     
    }
}
