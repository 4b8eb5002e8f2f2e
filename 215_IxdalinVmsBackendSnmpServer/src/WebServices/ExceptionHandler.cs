/*
 * Reports every unhandled exception as handled and asks the host to do nothing further.
 */
using System;

namespace Ixdalin.Vms.Backend.SnmpServer.WebServices
{
    public class ExceptionHandler : IExceptionHandler
    {
        public bool HandleException(object sender, UnhandledExceptionEventArgs e, out ServiceHostServiceAction finalAction)
        {
            finalAction = ServiceHostServiceAction.DoNothing;
            return true;
        }
    }
}
