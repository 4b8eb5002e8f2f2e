/*
 * Wraps an underlying exception with a message; the constructor passes both unchanged to the base
 * Exception.
 */
using System;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    internal class AlarmDispatchingException : Exception
    {
        internal AlarmDispatchingException(string msg, Exception innerEx) : base(msg, innerEx)
        {
        }
    }
}
