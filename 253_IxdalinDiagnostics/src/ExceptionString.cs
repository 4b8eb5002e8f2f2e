using System;

namespace Ixdalin.Diagnostics
{
    public static class ExceptionString
    {
        /// <summary>
        /// The full text of an exception for logs and error dialogs: type, message and stack trace
        /// of the exception and of each inner exception. Null gives an empty string.
        /// </summary>
        public static string GetExceptionString(Exception exception)
        {
            if (exception == null)
            {
                return string.Empty;
            }
            return exception.ToString();
        }
    }
}
