using System;

namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    ///     Represents exception to indicate wrong destination version supplied to
    ///     upgrade from the current application version.
    /// </summary>
    public class SpecialHandlingErrorVersionException : System.Exception
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="SpecialHandlingErrorVersionException" />
        ///     class.
        /// </summary>
        /// <param name="message">The message.</param>
        public SpecialHandlingErrorVersionException(string message)
            : base(message)
        {
        }
    }
}
