/*
 * Defines an exception type that carries an optional message and inner exception, using the usual
 * set of .NET exception constructors, including support for serialization.
 */
using System;

namespace Ixdalin.Vms.Config.MultisiteExtensions
{
    [Serializable]
    public class NoLogicalNumberAvailableException : Exception
    {
        public NoLogicalNumberAvailableException() { }
        public NoLogicalNumberAvailableException(string message) : base(message) { }
        public NoLogicalNumberAvailableException(string message, Exception innerException)
            : base(message, innerException) { }
        /// <summary>
        /// The runtime calls this constructor when deserializing; the base class restores the
        /// message and inner exception, which the Serializable attribute relies on.
        /// </summary>
        protected NoLogicalNumberAvailableException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
