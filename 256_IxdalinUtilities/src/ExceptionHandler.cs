using System;
using System.Threading;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Decides which exceptions must never be swallowed. Callers catch everything else, log it and go
    /// on, and rethrow (or let pass) the critical ones.
    /// </summary>
    public static class ExceptionHandler
    {
        /// <summary>
        /// True for runtime failures after which the process state cannot be trusted: out of memory,
        /// an unloaded application domain, a bad image, an invalid program and a thread abort. Any other
        /// exception, and null, is not critical.
        /// </summary>
        /// <param name="exception">The exception to check.</param>
        public static bool IsCritical(this Exception exception)
        {
            return exception is OutOfMemoryException
                   || exception is AppDomainUnloadedException
                   || exception is BadImageFormatException
                   || exception is InvalidProgramException
                   || exception is ThreadAbortException;
        }
    }
}
