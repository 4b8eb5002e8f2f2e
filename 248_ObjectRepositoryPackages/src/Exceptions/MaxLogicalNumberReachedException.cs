using System;

namespace ObjectRepository.Packages.Exceptions
{
    /// <summary>
    /// Defines an exception class that can be used for indicating that the maximum logical number is reached.
    /// </summary>
    public class MaxLogicalNumberReachedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaxLogicalNumberReachedException"/> class.
        /// </summary>
        protected MaxLogicalNumberReachedException()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxLogicalNumberReachedException"/> class.
        /// </summary>
        /// <param name="maxLogicalNumber">The maximum logical number.</param>
        public MaxLogicalNumberReachedException(Int32 maxLogicalNumber)
            : base(string.Format("The maximum logical number {0} is reached.", maxLogicalNumber))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxLogicalNumberReachedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public MaxLogicalNumberReachedException(String message)
            : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxLogicalNumberReachedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public MaxLogicalNumberReachedException(String message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
