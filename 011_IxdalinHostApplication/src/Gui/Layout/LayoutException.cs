using System;
using System.Runtime.Serialization;

namespace Ixdalin.HostApplication.Gui.Layout
{
    /// <summary>
    /// Thrown if the layout handling fails.
    /// </summary>
    public class LayoutException : Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public LayoutException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public LayoutException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public LayoutException()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public LayoutException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
