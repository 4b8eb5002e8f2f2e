/*
 * Ends the process with exit code 0 whatever the exception is.
 */
using System;

namespace Ixdalin.Vms.Core.ServiceWiring.Handlers
{
    internal class ExitAction : IExceptionHandler
    {
        public void HandleException(Exception ex)
        {
            Environment.Exit(0);
        }
    }
}
