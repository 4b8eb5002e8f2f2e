/*
 * Default exception handler: it reports every unhandled exception as handled and asks for no
 * further action.
 */
using System;

namespace Ixdalin.Vms.Backend.Shared.WebServiceFramework
{
    public class ExceptionHandler : IExceptionHandler
    {
        #region IExceptionHandler Members

        public bool HandleException(object sender, UnhandledExceptionEventArgs e, out ServiceHostServiceAction finalAction)
        {
            finalAction = ServiceHostServiceAction.DoNothing;
            return true;
        }

        #endregion IExceptionHandler Members
    }
}
