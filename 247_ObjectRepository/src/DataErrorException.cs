/*
 * Base exception for data errors. Constructing it with a message also logs that message as a
 * warning through log4net, while the parameterless and serialization constructors log nothing.
 */
using System;
using ObjectRepository.Elements;
using System.Runtime.Serialization;
using log4net;

namespace ObjectRepository
{
    /// <summary>
    /// Base Exception for all faults that are caused by data errors
    /// </summary>
    [Serializable]
    public class DataErrorException : RepositoryException, ISerializable
    {
        protected ILog logger = LogManager.GetLogger(typeof(ValidationException));
        

        #region constructors
        public DataErrorException(string message) : base(message)
        {
            logger.Warn(message);
        }

        public DataErrorException() : base()
        {

        }

        public DataErrorException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }
        #endregion


        /// <summary>
        /// Serialization is handed to the base class's GetObjectData unchanged.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
