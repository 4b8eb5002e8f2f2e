/*
 * An ApplicationException subclass whose constructors only pass a message, and optionally a cause,
 * to the base.
 */
using System;

namespace Ixdalin.Vms.Dvs.Dibos
{
    public class DibosConnectionErrorException : ApplicationException
    {
        public DibosConnectionErrorException(string msg) : base(msg)
        {
        }

        /// <summary>
        /// Keeps the underlying exception as InnerException, so its details and stack trace survive
        /// the wrapping.
        /// </summary>
        public DibosConnectionErrorException(string msg, Exception innerException) : base(msg, innerException)
        {
        }
    }
}
