using System;
using System.Runtime.Serialization;

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    /// <summary>
    ///     Represents the error that occurs if an invalid synchronization is handled by development client or server.
    /// </summary>
    [Serializable]
    public class InvalidSynchronizationStateException : Exception
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="InvalidSynchronizationStateException" /> class.
        /// </summary>
        public InvalidSynchronizationStateException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="InvalidSynchronizationStateException" /> class with a specified error
        ///     message.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        public InvalidSynchronizationStateException(string message) : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="InvalidSynchronizationStateException" /> class with a specified error
        ///     message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public InvalidSynchronizationStateException(string message, Exception innerException) : base(message,
            innerException)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="InvalidSynchronizationStateException" /> class with serialized data.
        /// </summary>
        /// <param name="info">
        ///     The <see cref="SerializationInfo" /> that holds the serialized object data about the
        ///     exception being thrown.
        /// </param>
        /// <param name="context">
        ///     The <see cref="StreamingContext" /> that contains contextual information about the source or
        ///     destination.
        /// </param>
        protected InvalidSynchronizationStateException(SerializationInfo info, StreamingContext context) : base(info,
            context)
        {
        }
    }
}
