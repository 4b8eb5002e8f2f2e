/*
 * Terminates the process at once with a null message, skipping cleanup code.
 */
using System;

namespace Ixdalin.Vms.Core.ServiceWiring.Handlers
{
    internal class FailFastAction : IExceptionHandler
    {
        public void HandleException(Exception ex)
        {
            Environment.FailFast(null);
        }
    }
}
