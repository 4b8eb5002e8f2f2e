using System;
using System.Runtime.Serialization;

namespace Ixdalin.IoC
{
    /// <summary>
    /// A wiring definition is wrong or the object it describes could not be created; the message
    /// names the object, its type and the definition file.
    /// </summary>
    [Serializable]
    public class ObjectDefinitionException : Exception
    {
        public ObjectDefinitionException(string message) : base(message)
        {
        }

        public ObjectDefinitionException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ObjectDefinitionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// No pushed context defines an object of the requested name.
    /// </summary>
    [Serializable]
    public class NoSuchObjectDefinitionException : ObjectDefinitionException
    {
        public NoSuchObjectDefinitionException(string message) : base(message)
        {
        }

        protected NoSuchObjectDefinitionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
